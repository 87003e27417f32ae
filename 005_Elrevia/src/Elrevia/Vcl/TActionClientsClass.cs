using System;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{ 
   /// <summary>
   /// The alias points at nested type ActionClientsClassRef, which GetOriginalType also returns.
   /// </summary>
   [TAlias(typeof(TActionClients.ActionClientsClassRef))]
   [TClassRef(typeof(TActionClients))]
   public class TActionClientsClass : TAliasTypeBase
   {
      public Type GetOriginalType()
      {
         Type typeOfT = typeof(TActionClients.ActionClientsClassRef);
         return typeOfT;
      }
   }
}
