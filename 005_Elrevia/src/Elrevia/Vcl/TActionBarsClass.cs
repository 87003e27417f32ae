using System;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{ 
   /// <summary>
   /// GetOriginalType must return the same nested type named in the TAlias attribute, vs.
   /// </summary>
   [TClassRef(typeof(TActionBars))]
   [TAlias(typeof(TActionBars.vs))]
   public class TActionBarsClass : TAliasTypeBase
   {
      public Type GetOriginalType()
      {
         Type typeOfT = typeof(TActionBars.vs);
         return typeOfT;
      }
   }
}
