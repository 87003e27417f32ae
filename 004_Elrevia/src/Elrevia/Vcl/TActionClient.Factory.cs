/*
 * Acts as the class reference a collection uses to make TActionClient items: the shared Instance
 * records TActionClient's type handle and chains to the base item class's Instance, and CreateItem
 * returns a new TActionClient bound to the given collection.
 */
using System;
using System.Runtime.InteropServices;

using Elrevia.Vcl;

using Elrevia.Delphi;
using Elrevia.Delphi.Units;

namespace Elrevia.Vcl
{
    public partial class TActionClient: TCollectionItem
    {
        [CLSCompliant(false)]
        [ComVisible(false)]
        public class ActionClientFactory: TCollectionItem.CollectionItemClass
        {
            public static TActionClient.ActionClientFactory Instance;
            public ActionClientFactory() 
            {
                FInstanceTypeHandle = typeof(TActionClient).TypeHandle;
                FClassParent = TCollectionItem.CollectionItemClass.Instance;
            }
            static ActionClientFactory()
            {
                Instance = new TActionClient.ActionClientFactory();
                // Forces TActionClient's static constructor, which in turn initializes the ActnMan
                // unit.
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TActionClient).TypeHandle);

            }
            public override System.Object CreateItem(TCollection Collection)
            {
                Object __result = new TActionClient(Collection);
                return __result;
            }
        }
    }
}
