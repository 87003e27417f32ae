using System;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{ 
   /// <summary>
   /// GetOriginalType must return the same nested type named in the TAlias attribute, ActionBarsFactory.
   /// </summary>
   [TClassRef(typeof(TActionBars))]
   [TAlias(typeof(TActionBars.ActionBarsFactory))]
   public class TActionBarsClass : TAliasTypeBase
   {
      public Type GetOriginalType()
      {
         Type typeOfT = typeof(TActionBars.ActionBarsFactory);
         return typeOfT;
      }
   }
}
