// Stand-in for the missing Delphi Classes unit streams (Elrevia.Vcl.TStream, TFileStream,
// TMemoryStream) and their errors. TStream is a System.IO.Stream over an inner .NET stream (a
// FileStream or a MemoryStream), so it can also be handed to .NET APIs; the Delphi members the code
// calls (ReadBuffer/WriteBuffer of a value with a byte count, Read, ReadExtended, CopyFrom, Size,
// SetSize, LoadFromFile/SaveToFile, Clear) work on top of it. Written from the callers.
using System;
using System.IO;
using System.Text;

namespace Elrevia.Vcl
{
    public partial class EStreamError : Exception { public EStreamError(string message) : base(message) { } }
    public partial class EFilerError : EStreamError { public EFilerError(string message) : base(message) { } }
    public partial class EReadError : EFilerError { public EReadError(string message) : base(message) { } }
    public partial class EWriteError : EFilerError { public EWriteError(string message) : base(message) { } }
    public partial class EFCreateError : EStreamError { public EFCreateError(string message) : base(message) { } }
    public partial class EFOpenError : EStreamError { public EFOpenError(string message) : base(message) { } }

    /// <summary>Delphi's TStream: a byte stream with typed buffer reads and writes.</summary>
    public abstract partial class TStream : Stream
    {
        /// <summary>The .NET stream that holds the bytes.</summary>
        protected Stream FStream;

        protected TStream(Stream inner) { FStream = inner; }

        // ---- System.IO.Stream ----
        public override bool CanRead { get { return FStream.CanRead; } }
        public override bool CanSeek { get { return FStream.CanSeek; } }
        public override bool CanWrite { get { return FStream.CanWrite; } }
        public override long Length { get { return FStream.Length; } }
        public override long Position { get { return FStream.Position; } set { FStream.Position = value; } }
        public override void Flush() { FStream.Flush(); }
        public override int Read(byte[] buffer, int offset, int count) { return FStream.Read(buffer, offset, count); }
        public override void Write(byte[] buffer, int offset, int count) { FStream.Write(buffer, offset, count); }
        public override long Seek(long offset, SeekOrigin origin) { return FStream.Seek(offset, origin); }
        public override void SetLength(long value) { FStream.SetLength(value); }
        protected override void Dispose(bool disposing)
        {
            if (disposing) FStream.Dispose();
            base.Dispose(disposing);
        }

        // ---- Delphi members ----

        public long Size { get { return FStream.Length; } set { SetSize(value); } }

        /// <summary>Sets the stream's size; the position is kept inside it.</summary>
        public virtual void SetSize(long NewSize)
        {
            FStream.SetLength(NewSize);
            if (FStream.Position > NewSize) FStream.Position = NewSize;
        }


        int ReadBytes(byte[] b, int count)
        {
            int n = 0, r;
            while (n < count && (r = FStream.Read(b, n, count - n)) > 0) n += r;
            return n;
        }

        /// <summary>Reads Count bytes into the value's memory, low byte first; bytes of the value
        /// beyond Count are left as they were. A 10-byte read into a float or double is an 80-bit
        /// extended. Returns the number of bytes read.</summary>
        /// <summary>Reads up to Count bytes into the array from its start.</summary>
        public int Read(ref byte[] Buffer, int Count) { return Count <= 0 ? 0 : ReadBytes(Buffer, Count); }

        public unsafe int Read<T>(ref T Buffer, int Count) where T : unmanaged
        {
            if (Count <= 0) return 0;
            byte[] b = new byte[Count];
            int n = ReadBytes(b, Count);
            if (Count == 10 && n == 10 && (typeof(T) == typeof(double) || typeof(T) == typeof(float)))
            {
                double d = ExtendedToDouble(b);
                if (typeof(T) == typeof(double)) fixed (T* p = &Buffer) *(double*)p = d;
                else fixed (T* p = &Buffer) *(float*)p = (float)d;
                return n;
            }
            fixed (T* p = &Buffer)
            {
                byte* dst = (byte*)p;
                for (int i = 0; i < n && i < sizeof(T); i++) dst[i] = b[i];
            }
            return n;
        }

        public void ReadBuffer<T>(ref T Buffer, int Count) where T : unmanaged
        {
            if (Count != 0 && Read(ref Buffer, Count) != Count) throw new EReadError("Stream read error");
        }

        /// <summary>Reads a 10-byte 80-bit extended into a double.</summary>
        public void ReadExtended(ref double Buffer, int Count) { ReadBuffer(ref Buffer, Count); }

        /// <summary>Writes the value's first Count bytes, low byte first (zeros past its size).</summary>
        public unsafe void WriteBuffer<T>(T Buffer, int Count) where T : unmanaged
        {
            if (Count <= 0) return;
            byte[] b = new byte[Count];
            byte* src = (byte*)&Buffer;
            for (int i = 0; i < Count && i < sizeof(T); i++) b[i] = src[i];
            FStream.Write(b, 0, Count);
        }

        /// <summary>Copies Count bytes from Source's position; a Count of 0 copies all of Source
        /// from its start.</summary>
        public long CopyFrom(TStream Source, long Count)
        {
            if (Count == 0)
            {
                Source.Position = 0;
                Count = Source.Size;
            }
            byte[] buf = new byte[Math.Min(Count, 0xF000L)];
            long left = Count;
            while (left > 0)
            {
                int n = (int)Math.Min(left, buf.Length);
                if (Source.ReadBytes(buf, n) != n) throw new EReadError("Stream read error");
                FStream.Write(buf, 0, n);
                left -= n;
            }
            return Count;
        }

        static double ExtendedToDouble(byte[] b)
        {
            ulong mantissa = BitConverter.ToUInt64(b, 0);
            int se = b[8] | (b[9] << 8);
            int exp = se & 0x7FFF;
            if (exp == 0 && mantissa == 0) return (se & 0x8000) != 0 ? -0.0 : 0.0;
            if (exp == 0x7FFF) return (mantissa << 1) == 0 ? ((se & 0x8000) != 0 ? double.NegativeInfinity : double.PositiveInfinity) : double.NaN;
            double v = mantissa * Math.Pow(2, exp - 16383 - 63);
            return (se & 0x8000) != 0 ? -v : v;
        }
    }

    /// <summary>Delphi's THandleStream/TFileStream: a file opened with Delphi's fmXXX mode word.</summary>
    public partial class TFileStream : TStream
    {
        public TFileStream(string FileName, ushort Mode) : base(Open(FileName, Mode)) { }

        static Stream Open(string FileName, ushort Mode)
        {
            if (Mode == Elrevia.Vcl.Units.Classes.fmCreate)
            {
                try { return new FileStream(FileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read); }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
                { throw new EFCreateError(string.Format("Cannot create file \"{0}\". {1}", FileName, e.Message)); }
            }
            FileAccess access = (Mode & 3) == 1 ? FileAccess.Write : (Mode & 3) == 2 ? FileAccess.ReadWrite : FileAccess.Read;
            FileShare share;
            switch (Mode & 0xF0)
            {
                case 0x10: share = FileShare.None; break;        // fmShareExclusive
                case 0x30: share = FileShare.Write; break;       // fmShareDenyRead
                case 0x40: share = FileShare.ReadWrite; break;   // fmShareDenyNone
                default: share = FileShare.Read; break;          // fmShareCompat, fmShareDenyWrite
            }
            try { return new FileStream(FileName, FileMode.Open, access, share); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            { throw new EFOpenError(string.Format("Cannot open file \"{0}\". {1}", FileName, e.Message)); }
        }
    }

    /// <summary>Delphi's TMemoryStream: a stream held in memory.</summary>
    public partial class TMemoryStream : TStream
    {
        public TMemoryStream() : base(new MemoryStream()) { }

        public void Clear() { FStream.SetLength(0); }

        public void LoadFromStream(TStream Stream)
        {
            Stream.Position = 0;
            FStream.SetLength(0);
            Stream.CopyTo(FStream);
            FStream.Position = 0;
        }

        public void LoadFromFile(string FileName)
        {
            using (TFileStream f = new TFileStream(FileName, Elrevia.Vcl.Units.Classes.fmOpenRead | Elrevia.Vcl.Units.Classes.fmShareDenyWrite))
                LoadFromStream(f);
        }

        public void SaveToFile(string FileName)
        {
            long p = FStream.Position;
            FStream.Position = 0;
            using (TFileStream f = new TFileStream(FileName, Elrevia.Vcl.Units.Classes.fmCreate))
                FStream.CopyTo(f);
            FStream.Position = p;
        }
    }
}

namespace Elrevia.Vcl
{
    /// <summary>Delphi's TObject.Free for the runtime classes here: nothing happens on nil.</summary>
    public static partial class FreeExtensions
    {
        public static void Free(this System.IDisposable Self) { if (Self != null) Self.Dispose(); }
    }
}
