using System;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{ 
   /// <summary>
   /// The alias points at nested type vo, which GetOriginalType also returns.
   /// </summary>
   [TAlias(typeof(TActionClients.vo))]
   [TClassRef(typeof(TActionClients))]
   public class TActionClientsClass : TAliasTypeBase
   {
      public Type GetOriginalType()
      {
         Type typeOfT = typeof(TActionClients.vo);
         return typeOfT;
      }
   }
}
