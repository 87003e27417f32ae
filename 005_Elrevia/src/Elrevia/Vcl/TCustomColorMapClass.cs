using System;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{ 
   /// <summary>
   /// The class name differs from the file name; the alias targets nested type ColorMapFactoryBase.
   /// </summary>
   [TClassRef(typeof(TCustomActionBarColorMap))]
   [TAlias(typeof(TCustomActionBarColorMap.ColorMapFactoryBase))]
   public class TCustomColorMapClass : TAliasTypeBase
   {
      public Type GetOriginalType()
      {
         Type typeOfT = typeof(TCustomActionBarColorMap.ColorMapFactoryBase);
         return typeOfT;
      }
   }
}
