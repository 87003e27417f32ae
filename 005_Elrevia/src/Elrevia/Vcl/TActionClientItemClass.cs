using System;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    /// <summary>
    /// The alias maps this class reference to nested type ActionClientItemFactory, and GetOriginalType returns the same
    /// type.
    /// </summary>
    [TClassRef(typeof(Elrevia.Vcl.TActionClientItem))]
    [TAlias(typeof(Elrevia.Vcl.TActionClientItem.ActionClientItemFactory))]
    public class TActionClientItemClass : TAliasTypeBase
    {
        public Type GetOriginalType()
        {
            Type typeOfT = typeof(Elrevia.Vcl.TActionClientItem.ActionClientItemFactory);
            return typeOfT;
        }
    }
}
