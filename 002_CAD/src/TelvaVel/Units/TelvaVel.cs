/*
 * Registers one component class from the drawing canvas on the Pelvivel palette page, after a
 * static constructor has run the class constructors of the System, Classes and CAD units in that
 * order and then called the empty Initialize.
 */
using System;
using System.Runtime.CompilerServices;
using Elrevia.Delphi;
using Elrevia.Delphi.Units;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;

namespace TelvaVel.Units
{
   sealed public class TelvaVel
   {
    static TelvaVel()
      {
       // Units used by "TelvaVel"
       RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Delphi.Units.System).TypeHandle);
       RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Classes).TypeHandle);
       RuntimeHelpers.RunClassConstructor(typeof(CAD.Units.CAD).TypeHandle);
       Initialize();
      }
    public static void Register()
    {
     String strArg2 = "Pelvivel";
     // Exactly one entry, the ShapeEditorFactory class reference.
     global::Elrevia.Delphi.ClassReference[] arr3 = new global::Elrevia.Delphi.ClassReference[1];
     arr3[0] = CAD.DrawingCanvas.ShapeEditorFactory.Instance26;
     Elrevia.Vcl.Units.Classes.RegisterComponents(strArg2, arr3);
    }

    public static void Initialize()
    {
    }
   }
}
