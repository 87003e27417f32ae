using System;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{ 
   /// <summary>
   /// GetOriginalType must match the TAlias target, the nested type vk.
   /// </summary>
   [TAlias(typeof(TCustomActionControl.vk))]
   [TClassRef(typeof(TCustomActionControl))]
   public class TCustomActionControlClass : TAliasTypeBase
   {
      public Type GetOriginalType()
      {
         Type typeOfT = typeof(TCustomActionControl.vk);
         return typeOfT;
      }
   }
}
