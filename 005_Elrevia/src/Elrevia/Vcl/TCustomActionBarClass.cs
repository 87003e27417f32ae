using System;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{ 
   /// <summary>
   /// Keep GetOriginalType returning vl, the type named in the TAlias attribute.
   /// </summary>
   [TClassRef(typeof(TCustomActionBar))]
   [TAlias(typeof(TCustomActionBar.vl))]
   public class TCustomActionBarClass : TAliasTypeBase
   {
      public Type GetOriginalType()
      {
         Type typeOfT = typeof(TCustomActionBar.vl);
         return typeOfT;
      }
   }
}
