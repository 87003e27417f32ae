// Stand-in for the missing Delphi Classes unit component streaming (Elrevia.Vcl.TFiler, TReader,
// TWriter, TStream.ReadComponent/WriteComponent), as far as the code calls it: the binary form
// format's signature, class name and name, and the properties a component defines itself through
// DefineProperties (string and identifier values). Published properties found by RTTI are not
// streamed: nothing in the program reads or writes them through a stream. Written from the callers
// (the action manager's StyleName, the open dialog's FileEditStyle).
using System;
using System.ComponentModel;
using System.Text;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    /// <summary>Delphi's TFiler: what a component's DefineProperties talks to.</summary>
    public abstract partial class TFiler
    {
        protected readonly TStream FStream;

        protected TFiler(TStream Stream) { FStream = Stream; }

        /// <summary>The component this one inherits its stored values from (none here).</summary>
        public object Ancestor { get; set; }

        /// <summary>A property the component stores itself: the reader calls ReadData when it
        /// meets the name; the writer writes the name and calls WriteData when HasData.</summary>
        public abstract void DefineProperty(string Name, TReaderProc ReadData, TWriterProc WriteData, bool HasData);

        protected string ReadShortStr()
        {
            int n = FStream.ReadByte();
            if (n < 0) throw new EReadError("Stream read error");
            return Encoding.Default.GetString(ReadBytes(n));
        }

        protected byte[] ReadBytes(int n)
        {
            byte[] b = new byte[n];
            int r = 0, k;
            while (r < n && (k = FStream.Read(b, r, n - r)) > 0) r += k;
            if (r < n) throw new EReadError("Stream read error");
            return b;
        }

        protected void WriteShortStr(string S)
        {
            byte[] b = Encoding.Default.GetBytes(S ?? "");
            FStream.WriteByte((byte)b.Length);
            FStream.Write(b, 0, b.Length);
        }
    }

    public partial class TReader : TFiler
    {
        string FPropName = "";

        public TReader(TStream Stream) : base(Stream) { }

        public override void DefineProperty(string Name, TReaderProc ReadData, TWriterProc WriteData, bool HasData)
        {
            if (ReadData != null && string.Equals(Name, FPropName, StringComparison.OrdinalIgnoreCase))
            {
                ReadData(this);
                FPropName = "";
            }
        }

        TValueType ReadValue()
        {
            int b = FStream.ReadByte();
            if (b < 0) throw new EReadError("Stream read error");
            return (TValueType)b;
        }

        public string ReadString()
        {
            TValueType t = ReadValue();
            switch (t)
            {
                case TValueType.vaString: return ReadShortStr();
                case TValueType.vaLString: return Encoding.Default.GetString(ReadBytes(ReadInt32()));
                case TValueType.vaUTF8String: return Encoding.UTF8.GetString(ReadBytes(ReadInt32()));
                case TValueType.vaWString: return Encoding.Unicode.GetString(ReadBytes(ReadInt32() * 2));
                default: throw new EReadError("Invalid property value");
            }
        }

        public string ReadIdent()
        {
            TValueType t = ReadValue();
            switch (t)
            {
                case TValueType.vaIdent: return ReadShortStr();
                case TValueType.vaFalse: return "False";
                case TValueType.vaTrue: return "True";
                case TValueType.vaNil: return "nil";
                case TValueType.vaNull: return "Null";
                default: throw new EReadError("Invalid property value");
            }
        }

        int ReadInt32() { return BitConverter.ToInt32(ReadBytes(4), 0); }

        /// <summary>Reads a component written by TStream.WriteComponent into Instance.</summary>
        internal void ReadRootComponent(Component Instance)
        {
            if (Encoding.ASCII.GetString(ReadBytes(4)) != "TPF0") throw new EReadError("Invalid stream format");
            ReadShortStr();
            string name = ReadShortStr();
            if (name.Length > 0) TComponentHelper.SetName(Instance, name);
            IPersistentHelperMembers p = Instance as IPersistentHelperMembers;
            while ((FPropName = ReadShortStr()).Length > 0)
            {
                string prop = FPropName;
                if (p != null) p.DefineProperties(this);
                if (FPropName.Length > 0) throw new EReadError(string.Format("Error reading {0}.{1}: Property {1} does not exist", name, prop));
            }
            ReadShortStr();   // end of the (empty) child list
        }
    }

    public partial class TWriter : TFiler
    {
        public TWriter(TStream Stream) : base(Stream) { }

        public override void DefineProperty(string Name, TReaderProc ReadData, TWriterProc WriteData, bool HasData)
        {
            if (HasData && WriteData != null)
            {
                WriteShortStr(Name);
                WriteData(this);
            }
        }

        /// <summary>A string value: short ANSI strings as vaString, others as vaUTF8String.</summary>
        public void WriteString(string Value)
        {
            Value = Value ?? "";
            bool ascii = true;
            foreach (char c in Value) if (c > 127) { ascii = false; break; }
            if (ascii && Value.Length <= 255)
            {
                FStream.WriteByte((byte)TValueType.vaString);
                WriteShortStr(Value);
                return;
            }
            byte[] b = ascii ? Encoding.ASCII.GetBytes(Value) : Encoding.UTF8.GetBytes(Value);
            FStream.WriteByte((byte)(ascii ? TValueType.vaLString : TValueType.vaUTF8String));
            FStream.Write(BitConverter.GetBytes(b.Length), 0, 4);
            FStream.Write(b, 0, b.Length);
        }

        /// <summary>Writes Instance: signature, class name, name, its own properties, end marks.</summary>
        internal void WriteRootComponent(Component Instance)
        {
            FStream.Write(Encoding.ASCII.GetBytes("TPF0"), 0, 4);
            WriteShortStr(Instance.GetType().Name);
            WriteShortStr(TComponentHelper.GetName(Instance));
            IPersistentHelperMembers p = Instance as IPersistentHelperMembers;
            if (p != null) p.DefineProperties(this);
            FStream.WriteByte(0);   // end of properties
            FStream.WriteByte(0);   // end of children
        }
    }

    public abstract partial class TStream
    {
        public void WriteComponent(Component Instance) { new TWriter(this).WriteRootComponent(Instance); }
        public void ReadComponent(Component Instance) { new TReader(this).ReadRootComponent(Instance); }
    }
}
