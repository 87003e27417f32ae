/*
 * Counts the shape records by walking from the end of the 10-character tag over each name and size
 * header. It also provides the helpers every record walk uses: fixed-length strings read and
 * written one byte per character, a bounds check on a record's size, and ordinal comparison that
 * treats null as empty.
 */
using System;
using System.ComponentModel;
using Elrevia.Vcl;

namespace CAD
{
    public partial class TLibManager
    {

        [Browsable(true)]
        public int cmbShapesCount
        {
            get { return GetcmbShapesCount(); }
        }
        internal int GetcmbShapesCount()
        {
            int Result = 0, TheSize;
            int NowPosition = 0, Size, Count = default;
            if (LibStream.Size != 0)
            {
                LibStream.Position = 0;
                ReadLibTag(ref Count, ref NowPosition);
                for (Size = NowPosition; Size < LibStream.Size; Size = NowPosition)
                {
                    ReadCmbShapeName(NowPosition, ref Count, ref NowPosition);
                    TheSize = ReadCmbShapeSize(NowPosition, ref Count, ref NowPosition);
                    // A negative size, or one running past the stream end, stops the count, so
                    // only the records before it are counted.
                    if (!IsShapeSizeInStream(NowPosition, TheSize))
                        break;
                    NowPosition += TheSize;
                    Result++;
                }
            }
            return Result;
        }

        [Browsable(true)]
        public string LibFileName
        {
            get { return FLibFileName; }
        }

        internal string ReadStrBuffer(TStream Fs, byte CharCount)
        {
            int i;
            char AByte = '\0';
            char[] Buffer = new char[CharCount];
            for (i = 1; i <= CharCount; i++)
            {
                Fs.Read(ref AByte, 1);
                Buffer[i - 1] = AByte;
            }
            string Result = new string(Buffer);
            return Result;
        }

        /// <summary>
        /// Writes the first CharCount characters of AStr, one byte each; AStr must hold at least
        /// that many characters.
        /// </summary>
        internal bool WriteStrBuffer(TStream Fs, string AStr, byte CharCount)
        {
            int i;
            bool Result = true;
            char mychar = '\0';
            for (i = 1; i <= CharCount; i++)
            {
                mychar = AStr[i - 1];
                Fs.WriteBuffer(mychar, 1);
            }
            return Result;
        }

        private bool IsShapeSizeInStream(int FromPosition, int ASize)
        {
            // Example: with a 100-byte stream and a body starting at 60, a size of 40 passes while
            // 41 or -1 fails.
            return ASize >= 0 && ASize <= LibStream.Size - FromPosition;
        }

        private static int CompareStr(string S1, string S2)
        {
            return string.CompareOrdinal(S1 ?? "", S2 ?? "");
        }
    }
}
