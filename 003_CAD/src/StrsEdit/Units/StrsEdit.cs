/*
 * Holds one shared TStringsForm instance in StringsForm and records the TStringsForm type alias.
 * The static constructor runs InitializeUnit before first access.
 */
using Elrevia.Delphi.Units;
using Elrevia.Vcl.Units;
using Elrevia.Delphi;
using Elrevia.Vcl;
using Elrevia.Delphi.System;
using System.Runtime.CompilerServices;

namespace StrsEdit.Units
{
    public sealed class StrsEdit
    {
        public static TStringsForm StringsForm;

        // static constructor
        static StrsEdit()
        {
            InitializeUnit();
        }

        public static void InitializeUnit() {}

        #region TypeAliases
        private class TypeAliases
        {
            private TStringsForm TStringsForm;
        }
        #endregion
    }
}
