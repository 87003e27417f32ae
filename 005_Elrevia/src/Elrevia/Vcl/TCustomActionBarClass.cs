using System;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{ 
   /// <summary>
   /// Keep GetOriginalType returning ActionBarClass, the type named in the TAlias attribute.
   /// </summary>
   [TClassRef(typeof(TCustomActionBar))]
   [TAlias(typeof(TCustomActionBar.ActionBarClass))]
   public class TCustomActionBarClass : TAliasTypeBase
   {
      public Type GetOriginalType()
      {
         Type typeOfT = typeof(TCustomActionBar.ActionBarClass);
         return typeOfT;
      }
   }
}
