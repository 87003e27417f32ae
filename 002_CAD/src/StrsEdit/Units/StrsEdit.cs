/*
 * Holds the program's shared TStringsForm reference and makes sure the runtime and VCL units it
 * uses are initialised before it. Its static constructor runs each listed unit's class constructor
 * in a fixed order, from System and Windows through Forms, Dialogs and the control units, and then
 * calls InitializeUnits.
 */
using System.Runtime.CompilerServices;
using Elrevia.Delphi.Units;
using Elrevia.Vcl.Units;
using StrsEdit.Units;

namespace StrsEdit.Units
{
    public sealed class StrsEdit
    {
        /// <summary>
        /// Being static, this field gives every caller the same form reference; this class never
        /// assigns it, so it stays null until it is set.
        /// </summary>
        public static TStringsForm StringsForm;

        static StrsEdit()
        {
            // Runs lower-level units such as System and Windows first, ahead of Forms and the
            // control units listed after them.
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Windows).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Messages).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.SysUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Variants).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Classes).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Graphics).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Controls).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Forms).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Dialogs).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.StdCtrls).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ComCtrls).TypeHandle);
            InitializeUnits();
        }

        public static void InitializeUnits()
        {
        }
        /// <summary>
        /// Names the TStringsForm type through a field of the same name, the same type as the
        /// StringsForm field above.
        /// </summary>
        sealed class StringsFormHolder
        {
            TStringsForm TStringsForm;
        }
    }
}
