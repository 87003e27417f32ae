/*
 * A collection that stores the object passed in as its owner and returns it from GetOwner. Its
 * nested class reference can also create instances through CreateInstance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Elrevia.Delphi;




namespace Elrevia.Vcl 
{
	
	
	[TUnitName("Elrevia.Vcl.Classes")] 
	public class TOwnedCollection : TCollection {

		[ComVisible(false),CLSCompliant(false)]
		public class OwnedCollectionClass : TCollection.CollectionClass {

			/// <summary>
			/// Shared class reference for this type. TActionClientsCollection's class reference
			/// names it as its parent.
			/// </summary>
			public static OwnedCollectionClass Instance = new OwnedCollectionClass();

			/// <summary>
			/// Records the type to build and its parent class reference.
			/// </summary>
			public OwnedCollectionClass() {
				FInstanceTypeHandle = typeof(TOwnedCollection).TypeHandle;
				FClassParent = TCollection.CollectionClass.Instance;
			}

			static OwnedCollectionClass() 
			{
				RuntimeHelpers.RunClassConstructor(typeof(TOwnedCollection).TypeHandle);
			}


			#region _Methods
			public override object CreateInstance(MarshalByRefObject AOwner,[TAliasType(typeof(TCollectionItem.CollectionItemClass))] TCollectionItem.CollectionItemClass ItemClass) {
				TOwnedCollection Result;
				Result = new TOwnedCollection(AOwner,ItemClass);
				return Result;
			}
			#endregion _Methods
		}

		/// <summary>
		/// Set only by the constructor.
		/// </summary>
		internal MarshalByRefObject FOwner;
		
		
		#region Getter / setters
		
		/// <summary>
		/// Returns the owner given at construction, which may be null.
		/// </summary>
		protected internal override MarshalByRefObject GetOwner()
		{
			MarshalByRefObject Result;
			Result = FOwner;
			return Result;
		}
		
		#endregion Getter / setters
		
		public TOwnedCollection(MarshalByRefObject AOwner,[TAliasType(typeof(TCollectionItem.CollectionItemClass))] TCollectionItem.CollectionItemClass ItemClass) : base(ItemClass) {
			// The owner is stored as given.
			FOwner = AOwner;
		} 
		
		static TOwnedCollection() 
		{
			// Runs the Classes unit's class constructor before this type is used.
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Classes).TypeHandle);
		}

    }

}
