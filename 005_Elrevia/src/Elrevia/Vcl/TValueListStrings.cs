/*
 * Holds the rows of a key/value editor as a string list, where each row's key is the part
 * ExtractName returns. A parallel FItemProps array stores optional per-row TItemProp editing
 * settings. Each overridden list operation (insert, delete, exchange, sort, clear) keeps
 * FItemProps aligned index for index with the rows. Changing and Changed notify the owning
 * TValueListEditor only when no update batch is open. A slot stays null until a TItemProp is
 * requested with Create true, which allocates one bound to the editor. Keys are checked on insert
 * and put: an equals sign is always rejected, and with keyUnique a duplicate key raises.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
	[TUnitName("Elrevia.Vcl.ValEdit")]
	public class TValueListStrings: TStringList
	{
		/// <summary>
		/// FItemProps[i] belongs to row i; a null slot means that row has no custom settings yet.
		/// </summary>
		internal TItemProp[] FItemProps;
		internal TValueListEditor FEditor;

		/// <summary>
		/// Calls FindItemProp with Create true, so reading an existing row allocates its TItemProp
		/// if the slot is empty; null comes back only when the list is empty or FItemProps is null.
		/// </summary>
		internal TItemProp GetItemProp([In] [Variant] Object KeyOrIndex)
		{
			TItemProp Result = FindItemProp(KeyOrIndex, true);
			return Result;
		}

		/// <summary>
		/// Copies Value's settings into the row's own TItemProp through Assign; the list never
		/// keeps a reference to Value itself.
		/// </summary>
		internal void PutItemProp([In] [Variant] Object KeyOrIndex, [In] TItemProp Value)
		{
			FindItemProp(KeyOrIndex, true).Assign(Value);
		}

		protected internal override void Changed()
		{
			base.Changed();
			// Refresh is skipped while UpdateCount is above zero.
			if (UpdateCount == 0 && (Object) FEditor != null)
				FEditor.Refresh();
		}

		protected internal override void Changing()
		{
			base.Changing();
			// The extra FEditUpdate test also suppresses the notification while the editor is
			// itself updating the strings.
			if (UpdateCount == 0 && (Object) FEditor != null && FEditor.FEditUpdate == 0)
				FEditor.StringsChanging();
		}

		/// <summary>
		/// An ordinal KeyOrIndex is used directly as a row index; any other value is converted to
		/// text and looked up with IndexOfName. With Create false, an empty slot returns null.
		/// </summary>
		protected internal TItemProp FindItemProp([In] [Variant] Object KeyOrIndex, [DefaultParameterValue(false)] Boolean Create)
		{
			TItemProp Result;
			if (Count > 0 && FItemProps != null)
			{
				Int32 I;
				if (Elrevia.Vcl.Units.Variants.VarIsOrdinal(KeyOrIndex))
					I = Convert.ToInt32(KeyOrIndex);
				else
				{
					I = IndexOfName(Elrevia.Vcl.Units.Variants.VarToStr(KeyOrIndex));
					// A missing key raises SKeyNotFound only when Create is true.
					if (Create && (I == -1))
						throw ExceptionHelper.CreateFmt(Elrevia.Delphi.Units.System.ClassOf(typeof(Exception).TypeHandle), Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SKeyNotFound"), new Object[] { KeyOrIndex });
				}
				Result = FItemProps[I];
				if (Create && (Object) Result == null)
				{
					Result = new TItemProp(FEditor);
					FItemProps[I] = Result;
				}
			}
			else
				Result = null;
			return Result;
		}

		/// <summary>
		/// Clamps ACount to the range from zero to the length of Source, then copies that many
		/// leading entries into a new array. For example, with Source of length 3 and ACount 5 the
		/// result has 3 entries, and a null Source gives an empty array. The copy is shallow: both
		/// arrays point to the same TItemProp objects.
		/// </summary>
		internal static TItemProp[] CopyItemProps(TItemProp[] Source, Int32 ACount)
		{
			Int32 Len = Source != null ? Source.Length : 0;
			if (ACount > Len)
				ACount = Len;
			if (ACount < 0)
				ACount = 0;
			TItemProp[] Result = new TItemProp[ACount];
			if (ACount > 0)
				Array.Copy(Source, Result, ACount);
			return Result;
		}

		protected internal override void InsertItem(Int32 Index, [In] String S, Object AObject)
		{
			// The key is checked before Changing runs, so a rejected key raises before any
			// notification is sent or the list is touched.
			KeyIsValid(ExtractName(S), true);
			Changing();
			Int32 OldCount = Count;
			base.InsertItem(Index, S, AObject);
			// After the resize, the loop moves entries up by one slot. For example, inserting at 1
			// into 3 rows copies 2→3, then 1→2.
			Array.Resize(ref FItemProps, Count);
			if (Index < OldCount)
			{
				for (Int32 I = OldCount - 1; I >= Index; I--)
					FItemProps[I + 1] = FItemProps[I];
			}
			// The new row starts with no settings. When appending (Index equals OldCount) the
			// shift loop is skipped and only this assignment applies.
			FItemProps[Index] = null;
			Changed();
		}

		/// <summary>
		/// RaiseError is false when IndexOfName finds this same row, so rewriting a row that keeps
		/// its own key passes the check. A key that belongs to another row raises, and an equals
		/// sign always raises.
		/// </summary>
		protected internal override void Put(Int32 Index, [In] String S)
		{
			String IStr = ExtractName(S);
			KeyIsValid(IStr, (IndexOfName(IStr) != Index));
			base.Put(Index, S);
		}

		protected internal new Int32 UpdateCount
		{
			get
			{
				Int32 Result = base.UpdateCount;
				return Result;
			}
		}

		public TValueListStrings(TValueListEditor AEditor): base()
		{
			FEditor = AEditor;
		}

		/// <summary>
		/// After the base copies the strings, settings are copied only for source rows with a
		/// non-null slot. The assignment this[I] = IP goes through PutItemProp, which creates this
		/// list's own TItemProp and copies the values into it.
		/// </summary>
		public override void Assign(MarshalByRefObject Source)
		{
			base.Assign(Source);
			if ((Object) Source is TValueListStrings)
			{
				TValueListStrings VLStr = (Source as TValueListStrings);
				for (Int32 I = 0, _for1 = Count - 1; I <= _for1; I++)
				{
					TItemProp IP = VLStr.FindItemProp(I, false);
					if ((Object) IP != null)
						this[I] = IP;
				}
			}
		}

		/// <summary>
		/// An equals sign in the key raises no matter what RaiseError says. The duplicate test runs
		/// only when the editor has keyUnique and the key is non-empty; RaiseError then decides
		/// between raising SKeyConflict and returning false.
		/// </summary>
		public Boolean KeyIsValid([In] String Key, [DefaultParameterValue(true)] Boolean RaiseError)
		{
			Boolean Result = true;
			if (Elrevia.Delphi.Units.System.Pos("=", Key) != 0)
				throw new Exception(Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SNoEqualsInKey"));
			if ((Object) FEditor != null && ((FEditor.KeyOptions & TKeyOptions.keyUnique) != 0) && !String.IsNullOrEmpty(Key))
			{
				Int32 I = IndexOfName(Key);
				Result = I == -1;
				if (!Result & RaiseError)
					throw ExceptionHelper.CreateFmt(Elrevia.Delphi.Units.System.ClassOf(typeof(Exception).TypeHandle), Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SKeyConflict"), new Object[] { Key });
			}
			return Result;
		}

		/// <summary>
		/// After the base clears the rows, every non-null TItemProp is freed and the array is
		/// replaced with an empty one, so no slot still points to a freed object.
		/// </summary>
		public override void Clear()
		{
			base.Clear();
			TItemProp[] _temp1 = FItemProps;
			for (Int32 I = 0, _for1 = (_temp1 != null ? _temp1.Length : 0) - 1; I <= _for1; I++)
				if ((Object) FItemProps[I] != null)
					FItemProps[I].Free();
			FItemProps = new TItemProp[0];
		}

		/// <summary>
		/// Before sorting, Item2 records each row's string at its old position and TempProps copies
		/// the settings array. After sorting, each row's string is found again in Item2 and the
		/// settings are taken from that old position. For example, rows b,a with settings P,Q sort
		/// to a,b; a was at index 1, so slot 0 gets Q and slot 1 gets P.
		/// </summary>
		public override void CustomSort(TStringListSortCompare Compare)
		{
			TList Item2 = new TList();
			try
			{
				Item2.Count = Count;
				TItemProp[] TempProps = CopyItemProps(FItemProps, Count);
				for (Int32 I = 0, _for1 = Count - 1; I <= _for1; I++)
				{
					Item2[I] = Get(I);
				}
				base.CustomSort(Compare);
				for (Int32 I = 0, _for2 = Count - 1; I <= _for2; I++)
				{
					Int32 Index = Item2.IndexOf(Get(I));
					FItemProps[I] = TempProps[Index];
				}
			}
			finally
			{
				Item2.Free();
			}
			// Runs after the finally block, so the editor is not invalidated if the sort raises.
			FEditor.InvalidateEditor();
		}

		/// <summary>
		/// base.Delete has already lowered Count by one, so the loop shifts the later slots down
		/// before the array is trimmed. For example, deleting row 1 of 4 frees slot 1, copies 2→1
		/// and 3→2, then resizes the array to 3.
		/// </summary>
		public override void Delete(Int32 Index)
		{
			Changing();
			base.Delete(Index);
			if ((Object) FItemProps[Index] != null)
				FItemProps[Index].Free();
			if (Index < Count)
			{
				for (Int32 I = Index, _for1 = Count - 1; I <= _for1; I++)
					FItemProps[I] = FItemProps[I + 1];
			}
			Array.Resize(ref FItemProps, Count);
			Changed();
		}

		/// <summary>
		/// The settings slots are swapped along with the rows, so each row keeps its own TItemProp.
		/// </summary>
		public override void Exchange(Int32 Index1, Int32 Index2)
		{
			Changing();
			base.Exchange(Index1, Index2);
			TItemProp IProps = FItemProps[Index1];
			FItemProps[Index1] = FItemProps[Index2];
			FItemProps[Index2] = IProps;
			Changed();
		}

		/// <summary>
		/// Indexer named ItemProps. It accepts either a row index or a key string, resolved by
		/// FindItemProp; both get and set create the row's TItemProp on demand.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("ItemProps")]
		[Browsable(false)]
		public TItemProp this[[In] [Variant] Object KeyOrIndex]
		{
			get
			{
				TItemProp Result = GetItemProp(KeyOrIndex);
				return Result;
			}
			[param: In]
			set
			{
				PutItemProp(KeyOrIndex, value);
			}
		}
		static TValueListStrings()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ValEdit).TypeHandle);
		}

		[ComVisible(false)]
		[CLSCompliant(false)]
		public new class Meta: TStringList.Meta
		{
			public new static TValueListStrings.Meta Instance;
			public Meta()
			{
				FInstanceTypeHandle = typeof(TValueListStrings).TypeHandle;
				// FClassParent links this class reference to the string list's, so class-parent
				// queries climb from here to TStringList.
				FClassParent = TStringList.Meta.Instance;
			}
			static Meta()
			{
				Instance = new TValueListStrings.Meta();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TValueListStrings).TypeHandle);
			}
			public virtual Object CreateInstance(TValueListEditor AEditor)
			{
				Object Result = new TValueListStrings(AEditor);
				return Result;
			}
		}
	}

	/// <summary>
	/// Editing settings for one row. Every setter except SetKeyDesc stores its value and then calls
	/// UpdateEdit, so an open editor picks up the change.
	/// </summary>
	[TUnitName("Elrevia.Vcl.ValEdit")]
	public class TItemProp: MarshalByRefObject, IDisposable, IPersistentInternal
	{
		internal TValueListEditor FEditor;
		internal String FEditMask;
		internal TEditStyle FEditStyle;
		internal TStrings FPickList;
		internal Int32 FMaxLength;
		internal Boolean FReadOnly;

		/// <summary>
		/// Created lazily on first read, with OnChange wired to PickListChange, so PickList never
		/// returns null. HasPickList reads FPickList directly and therefore never creates a list.
		/// </summary>
		internal TStrings GetPickList()
		{
			if ((Object) FPickList == null)
			{
				FPickList = new TStringList();
				((Object) FPickList as TStringList).OnChange = new TNotifyEvent(this.PickListChange);
			}
			TStrings Result = FPickList;
			return Result;
		}

		/// <summary>
		/// Keeps EditStyle in step with the list contents: the first item turns a simple row into a
		/// pick-list row, and emptying the list turns a pick-list row back to simple. Any other
		/// style is left alone. The change goes through SetEditStyle and so also calls UpdateEdit.
		/// </summary>
		internal void PickListChange(Object Sender)
		{
			if (EditStyle == TEditStyle.esSimple && PickList.Count > 0)
				EditStyle = TEditStyle.esPickList;
			else if (EditStyle == TEditStyle.esPickList && PickList.Count == 0)
				EditStyle = TEditStyle.esSimple;
		}

		internal void SetEditMask([In] String Value)
		{
			FEditMask = Value;
			UpdateEdit();
		}

		internal void SetMaxLength([In] Int32 Value)
		{
			FMaxLength = Value;
			UpdateEdit();
		}

		internal void SetReadOnly([In] Boolean Value)
		{
			FReadOnly = Value;
			UpdateEdit();
		}

		internal void SetEditStyle([In] TEditStyle Value)
		{
			FEditStyle = Value;
			UpdateEdit();
		}

		/// <summary>
		/// Copies Value's contents into this item's own list instead of storing Value.
		/// </summary>
		internal void SetPickList([In] TStrings Value)
		{
			GetPickList().Assign(Value);
			UpdateEdit();
		}

		protected internal bool Disposed_;
		internal String FKeyDesc;

		/// <summary>
		/// Unlike the other setters, this does not call UpdateEdit, so changing the description
		/// leaves an open editor as it is.
		/// </summary>
		internal void SetKeyDesc([In] String Value)
		{
			FKeyDesc = Value;
		}

		/// <summary>
		/// Copies through the target's public properties, so each value runs that target's setter
		/// and UpdateEdit, and PickList is copied into the target's own list. Any other destination
		/// type falls back to TPersistentHelper.
		/// </summary>
		protected internal virtual void AssignTo(MarshalByRefObject Dest)
		{
			if ((Object) Dest is TItemProp)
			{
				TItemProp IP = (TItemProp) Dest;
				IP.EditMask = EditMask;
				IP.EditStyle = EditStyle;
				IP.PickList.Assign(PickList);
				IP.MaxLength = MaxLength;
				IP.ReadOnly = ReadOnly;
				IP.KeyDesc = KeyDesc;
			}
			else
				TPersistentHelper.AssignTo(this, Dest);
		}

		void IPersistentInternal.AssignTo(MarshalByRefObject Dest)
		{
			AssignTo(Dest);
		}

		/// <summary>
		/// The editor is invalidated only while it is in editor mode and its string list has no
		/// open update, so changes made inside a batch do not invalidate it.
		/// </summary>
		protected internal void UpdateEdit()
		{
			if ((Object) FEditor != null && FEditor.EditorMode && FEditor.FStrings.UpdateCount == 0)
				FEditor.InvalidateEditor();
		}

		public TItemProp(TValueListEditor AEditor)
		{
			TPersistentHelper.Create(this);
			FEditor = AEditor;
		}

		/// <summary>
		/// Disposed_ makes repeat calls do nothing. FreeAndNil leaves FPickList null, so a later
		/// PickList read would create a new list.
		/// </summary>
		public virtual void Dispose()
		{
			if (!Disposed_)
			{
				Object TempObj = FPickList;
				Elrevia.Vcl.Units.SysUtils.FreeAndNil(ref TempObj);
				FPickList = TempObj as TStrings;
				Disposed_ = true;
			}
		}

		public Boolean HasPickList()
		{
			Boolean Result = ((Object) FPickList != null && FPickList.Count > 0);
			return Result;
		}

		[Browsable(true)]
		public String EditMask
		{
			get
			{
				String Result = FEditMask;
				return Result;
			}
			[param: In]
			set
			{
				SetEditMask(value);
			}
		}

		[Browsable(true)]
		public TEditStyle EditStyle
		{
			get
			{
				TEditStyle Result = FEditStyle;
				return Result;
			}
			[param: In]
			set
			{
				SetEditStyle(value);
			}
		}

		[Browsable(true)]
		public String KeyDesc
		{
			get
			{
				String Result = FKeyDesc;
				return Result;
			}
			[param: In]
			set
			{
				SetKeyDesc(value);
			}
		}

		[Browsable(true)]
		public TStrings PickList
		{
			get
			{
				TStrings Result = GetPickList();
				return Result;
			}
			[param: In]
			set
			{
				SetPickList(value);
			}
		}

		[Browsable(true)]
		public Int32 MaxLength
		{
			get
			{
				Int32 Result = FMaxLength;
				return Result;
			}
			[param: In]
			set
			{
				SetMaxLength(value);
			}
		}

		[Browsable(true)]
		public Boolean ReadOnly
		{
			get
			{
				Boolean Result = FReadOnly;
				return Result;
			}
			[param: In]
			set
			{
				SetReadOnly(value);
			}
		}

		protected internal virtual void DefineProperties(TFiler Filer)
		{
			TPersistentHelper.DefineProperties(this, Filer);
		}

		void IPersistentInternal.DefineProperties(TFiler Filer)
		{
			DefineProperties(Filer);
		}

		protected internal virtual MarshalByRefObject GetOwner()
		{
			MarshalByRefObject Result = TPersistentHelper.GetOwner(this);
			return Result;
		}

		MarshalByRefObject IPersistentInternal.GetOwner()
		{
			return GetOwner();
		}

		public virtual void Assign(MarshalByRefObject Source)
		{
			TPersistentHelper.Assign(this, Source);
		}

		public virtual System.String GetNamePath()
		{
			return TPersistentHelper.GetNamePath(this);
		}

		public virtual IDesignerNotify GetRootDesigner()
		{
			return TPersistentHelper.GetRootDesigner(this);
		}

		public void Free()
		{
			TObjectHelper.Free(this);
		}

		[return: TAliasType(typeof(TClass))]
		public TClass ClassType()
		{
			return TObjectHelper.ClassType(this);
		}

		[TMethod(4u)]
		public static String ClassName(TItemProp.Meta Self)
		{
			return TObjectHelper.ClassName(Self);
		}

		[TMethod(4u)]
		public static Boolean ClassNameIs(TItemProp.Meta Self, [In] String Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}

		[TMethod(4u)]
		[return: TAliasType(typeof(TClass))]
		public static TClass ClassParent(TItemProp.Meta Self)
		{
			return TObjectHelper.ClassParent(Self);
		}

		[TMethod(4u)]
		public static Type ClassInfo(TItemProp.Meta Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}

		[TMethod(4u)]
		public static Boolean InheritsFrom(TItemProp.Meta Self, TClass AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}

		[TMethod(4u)]
		public static System.Reflection.MemberInfo MethodAddress(TItemProp.Meta Self, [In] String AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}

		[TMethod(4u)]
		public static String MethodName(TItemProp.Meta Self, System.Reflection.MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}

		public Object FieldAddress([In] String AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch(ref Object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}
		static TItemProp()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ValEdit).TypeHandle);
		}

		[ComVisible(false)]
		[CLSCompliant(false)]
		public class Meta: ClassReference
		{
			public static TItemProp.Meta Instance;
			public Meta()
			{
				FInstanceTypeHandle = typeof(TItemProp).TypeHandle;
			}
			static Meta()
			{
				Instance = new TItemProp.Meta();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TItemProp).TypeHandle);
			}
			/// <summary>
			/// Builds a TItemProp for the given editor, matching the constructor's single
			/// parameter.
			/// </summary>
			public virtual Object CreateInstance(TValueListEditor AEditor)
			{
				Object Result = new TItemProp(AEditor);
				return Result;
			}
		}
	}
}
