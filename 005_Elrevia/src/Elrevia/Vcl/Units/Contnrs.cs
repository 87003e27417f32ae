/*
 * Static setup forces the static constructors of six other units to run, in a fixed order, and
 * then calls an empty InitializeUnit. A nested private class only declares fields of the list and
 * stack types.
 */
using Elrevia.Vcl.Units;
namespace Elrevia.Vcl.Units {
    public sealed class Contnrs
    {
        static Contnrs()
        {
            // RunClassConstructor runs each type's static constructor at most once, so these units
            // are ready before InitializeUnit.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Delphi.Units.System).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.SysUtils).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Classes).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Math).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.RTLConsts).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Variants).TypeHandle);
            InitializeUnit();
        }
        /// <summary>
        /// Empty, so extra calls change nothing.
        /// </summary>
        public static void InitializeUnit()
        {
        }
        private class TypeReferences
        {
            private TObjectList TObjectList;
            private TOrderedList TOrderedList;
            private TStack TStack;

        }

    }

}
