using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Elrevia.Delphi;

namespace CAD
{
    [StructLayout(LayoutKind.Auto)]
    [TUnitName("CAD")]
    public partial struct TSavedShape
    {
        public TMyShape SavedShape;
        public string SavedAction;
        public int SavedUndoRedoId;
        public ShapeNameBuffer SavedShapeName;

        /// <summary>
        /// The saved shape's name: at most 255 bytes, zero-padded, in the 256-byte Data buffer
        /// that __Initialize__ creates.
        /// </summary>
        public struct ShapeNameBuffer
        {
            public byte[] Data;
        }

        static TSavedShape()
        {
            RuntimeHelpers.RunClassConstructor(typeof(CAD.Units.CAD).TypeHandle);
        }

        public void __Initialize__()
        {
            // Every value must call this before use. A default struct has no buffer, so CopyNameBuffer would
            // fail on it. The buffer is 256 bytes.
            SavedShapeName.Data = new byte[256];
        }

        public void CopyNameBuffer()
        {
            // Gives this copy its own name buffer. Without it, copies of the struct would share
            // and modify the same array.
            SavedShapeName.Data = (byte[])(SavedShapeName.Data.Clone());
        }
    }
}
