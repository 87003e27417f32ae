using System;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{ 
   /// <summary>
   /// The class name differs from the file name; the alias targets nested type wf.
   /// </summary>
   [TClassRef(typeof(TCustomActionBarColorMap))]
   [TAlias(typeof(TCustomActionBarColorMap.wf))]
   public class TCustomColorMapClass : TAliasTypeBase
   {
      public Type GetOriginalType()
      {
         Type typeOfT = typeof(TCustomActionBarColorMap.wf);
         return typeOfT;
      }
   }
}
