using System;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    /// <summary>
    /// The alias maps this class reference to nested type wl, and GetOriginalType returns the same
    /// type.
    /// </summary>
    [TClassRef(typeof(Elrevia.Vcl.TActionClientItem))]
    [TAlias(typeof(Elrevia.Vcl.TActionClientItem.wl))]
    public class TActionClientItemClass : TAliasTypeBase
    {
        public Type GetOriginalType()
        {
            Type typeOfT = typeof(Elrevia.Vcl.TActionClientItem.wl);
            return typeOfT;
        }
    }
}
