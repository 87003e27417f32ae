using System;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    /// <summary>
    /// The alias maps this class reference to the nested type ActionBarItemFactory, and GetOriginalType returns that
    /// same type.
    /// </summary>
    [TAlias(typeof(Elrevia.Vcl.TActionBarItem.ActionBarItemFactory))]
    [TClassRef(typeof(Elrevia.Vcl.TActionBarItem))]
    public class TActionBarItemClass : TAliasTypeBase
    {
        public Type GetOriginalType()
        {
            Type typeOfT = typeof(Elrevia.Vcl.TActionBarItem.ActionBarItemFactory);
            return typeOfT;
        }
    }
}
