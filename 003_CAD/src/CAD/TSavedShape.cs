using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Elrevia.Delphi;

namespace CAD
{
    [StructLayout(LayoutKind.Auto)]
    [TUnitName("CAD")]
    public partial struct TSavedShape
    {
        static TSavedShape()
        {
            RuntimeHelpers.RunClassConstructor(typeof(CAD.Units.CAD).TypeHandle);
        }

        public void __Initialize__()
        {
            // Every value must call this before use. A default struct has no buffer, so co would
            // fail on it. The buffer is 256 bytes.
            SavedShapeName.Data = new byte[256];
        }

        public void co()
        {
            // Gives this copy its own name buffer. Without it, copies of the struct would share
            // and modify the same array.
            SavedShapeName.Data = (byte[])(SavedShapeName.Data.Clone());
        }
    }
}
