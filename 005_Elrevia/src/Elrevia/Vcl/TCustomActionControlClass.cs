using System;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{ 
   /// <summary>
   /// GetOriginalType must match the TAlias target, the nested type ActionControlFactory.
   /// </summary>
   [TAlias(typeof(TCustomActionControl.ActionControlFactory))]
   [TClassRef(typeof(TCustomActionControl))]
   public class TCustomActionControlClass : TAliasTypeBase
   {
      public Type GetOriginalType()
      {
         Type typeOfT = typeof(TCustomActionControl.ActionControlFactory);
         return typeOfT;
      }
   }
}
