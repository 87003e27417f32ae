// Stand-in for the missing parts of the VCL.NET ComCtrls/RichEdit units that the first-commit
// TCustomRichEdit and TRichEdit rest on: the rich edit's line list (RichEditLines, over its
// RichTextBox window: its streams), its text and paragraph attributes, the file conversions, the rich edit
// records (CHARRANGE, FORMATRANGE, PARAFORMAT2).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Wf = System.Windows.Forms;
using Sd = System.Drawing;

namespace Elrevia.Vcl
{
    [StructLayout(LayoutKind.Sequential)]
    public partial struct _charrange
    {
        public int cpMin;
        public int cpMax;
    }

    [StructLayout(LayoutKind.Sequential)]
    public partial struct _formatrange
    {
        public uint hdc;
        public uint hdcTarget;
        public TRect rc;
        public TRect rcPage;
        public _charrange chrg;
    }

    /// <summary>Paragraph format record: the mask says which fields count.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public partial struct PARAFORMAT2
    {
        public uint cbSize;
        public uint dwMask;
        public ushort wNumbering;
        public ushort wEffects;
        public int dxStartIndent;
        public int dxRightIndent;
        public int dxOffset;
        public ushort wAlignment;

        public void __Initialize__() { this = default(PARAFORMAT2); cbSize = (uint)Marshal.SizeOf(typeof(PARAFORMAT2)); }
    }

    [StructLayout(LayoutKind.Sequential)]
    public partial struct GETTEXTLENGTHEX
    {
        public uint flags;
        public uint codepage;
    }

    public enum TAttributeType : byte { atSelected, atDefaultText }

    /// <summary>A file format of the rich edit: which extension reads with which conversion.</summary>
    public partial struct TConversionFormat
    {
        public TConversion.ConversionKind ConversionClass;
        public string Extension;
    }

    /// <summary>What the rich edit's stream callbacks read from or write to.</summary>
    public partial class TRichEditStreamInfo
    {
        public TConversion Converter;
        public TStream Stream;
        public bool PlainText;
        public System.Text.Encoding Encoding;
    }

    /// <summary>A rich edit text conversion (the plain one: text in and out as it is).</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TConversion : MarshalByRefObject
    {
        /// <summary>Reads up to Count bytes of the stream into Buffer; returns how many.</summary>
        public virtual int ConvertReadStream(TStream Stream, byte[] Buffer, int Count) { return Stream.Read(Buffer, 0, Count); }

        /// <summary>Writes Count bytes of Buffer to the stream; returns how many.</summary>
        public virtual int ConvertWriteStream(TStream Stream, byte[] Buffer, int Count) { Stream.Write(Buffer, 0, Count); return Count; }

        [ComVisible(false)]
        [CLSCompliant(false)]
        public class ConversionKind : ClassReference
        {
            public static ConversionKind Instance = new ConversionKind();
            public ConversionKind() { FInstanceTypeHandle = typeof(TConversion).TypeHandle; }
            public virtual object CreateInstance() { return new TConversion(); }
        }
    }

    /// <summary>The rich edit's lines (a memo's lines over its RichTextBox): streams hold RTF
    /// unless PlainText.</summary>
    public partial class RichEditLines
    {
        Wf.RichTextBox Box { get { return (Wf.RichTextBox)RichEdit.Box; } }

        /// <summary>Reads the text: RTF when it is RTF and PlainText is off, else plain text.</summary>
        public override void LoadFromStream(TStream Stream, System.Text.Encoding Encoding)
        {
            TStringList plain = new TStringList();
            plain.LoadFromStream(Stream, Encoding);
            List<string> l = new List<string>();
            for (int i = 0; i < plain.Count; i++) l.Add(plain[i]);
            string text = string.Join("\n", l.ToArray());
            if (!PlainText && text.StartsWith("{\\rtf", StringComparison.Ordinal)) Box.Rtf = text;
            else Box.Text = text;
        }

        public override void SaveToStream(TStream Stream, System.Text.Encoding Encoding)
        {
            TStringList plain = new TStringList();
            if (PlainText) { for (int i = 0; i < Count; i++) plain.Add(Get(i)); }
            else plain.Add(Box.Rtf);
            plain.SaveToStream(Stream, Encoding);
        }
    }

    /// <summary>Character attributes of the rich edit's selection or of its whole text.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TTextAttributes : MarshalByRefObject
    {
        readonly TCustomRichEdit FRichEdit;
        readonly TAttributeType FType;

        public TTextAttributes(TCustomRichEdit AOwner, TAttributeType AttributeType) { FRichEdit = AOwner; FType = AttributeType; }

        // Attributes are set only on a window that exists (a window made later takes the
        // control's font); reading them makes the window.
        Wf.RichTextBox Box { get { return FRichEdit.HandleAllocated() ? FRichEdit.Box as Wf.RichTextBox : null; } }

        Sd.Font ReadFont { get { FRichEdit.HandleNeeded(); return CurrentFont; } }

        Sd.Font CurrentFont
        {
            get
            {
                Wf.RichTextBox b = Box;
                if (b == null) return null;
                return FType == TAttributeType.atSelected ? (b.SelectionFont ?? b.Font) : b.Font;
            }
        }

        void SetFont(Sd.Font f)
        {
            Wf.RichTextBox b = Box;
            if (b == null || f == null) return;
            if (FType == TAttributeType.atSelected) b.SelectionFont = f;
            else { b.Font = f; int s = b.SelectionStart, l = b.SelectionLength; b.SelectAll(); b.SelectionFont = f; b.Select(s, l); }
        }

        void SetColor(Sd.Color c)
        {
            Wf.RichTextBox b = Box;
            if (b == null) return;
            if (FType == TAttributeType.atSelected) b.SelectionColor = c;
            else { b.ForeColor = c; int s = b.SelectionStart, l = b.SelectionLength; b.SelectAll(); b.SelectionColor = c; b.Select(s, l); }
        }

        public string Name
        {
            get { Sd.Font f = ReadFont; return f == null ? "" : f.Name; }
            set { Sd.Font f = CurrentFont; if (f != null) SetFont(new Sd.Font(value, f.Size, f.Style)); }
        }

        public int Size
        {
            get { Sd.Font f = ReadFont; return f == null ? 0 : (int)Math.Round(f.SizeInPoints); }
            set { Sd.Font f = CurrentFont; if (f != null && value > 0) SetFont(new Sd.Font(f.FontFamily, value, f.Style)); }
        }

        public TFontStyles Style
        {
            get
            {
                Sd.Font f = ReadFont;
                TFontStyles s = 0;
                if (f == null) return s;
                if (f.Bold) s |= TFontStyles.fsBold;
                if (f.Italic) s |= TFontStyles.fsItalic;
                if (f.Underline) s |= TFontStyles.fsUnderline;
                if (f.Strikeout) s |= TFontStyles.fsStrikeOut;
                return s;
            }
            set
            {
                Sd.Font f = CurrentFont;
                if (f == null) return;
                Sd.FontStyle s = Sd.FontStyle.Regular;
                if ((value & TFontStyles.fsBold) != 0) s |= Sd.FontStyle.Bold;
                if ((value & TFontStyles.fsItalic) != 0) s |= Sd.FontStyle.Italic;
                if ((value & TFontStyles.fsUnderline) != 0) s |= Sd.FontStyle.Underline;
                if ((value & TFontStyles.fsStrikeOut) != 0) s |= Sd.FontStyle.Strikeout;
                SetFont(new Sd.Font(f.FontFamily, f.Size, s));
            }
        }

        public TColor Color
        {
            get
            {
                FRichEdit.HandleNeeded();
                Wf.RichTextBox b = Box;
                if (b == null) return TColor.clWindowText;
                Sd.Color c = FType == TAttributeType.atSelected ? b.SelectionColor : b.ForeColor;
                return (TColor)(c.R | (c.G << 8) | (c.B << 16));
            }
            set { SetColor(Elrevia.Vcl.Units.Controls.ToColor(value)); }
        }

        /// <summary>Takes a font's or another attribute set's look.</summary>
        public void Assign(MarshalByRefObject Source)
        {
            TFont font = Source as TFont;
            if (font != null)
            {
                SetFont(Elrevia.Vcl.Units.Controls.ToFont(font));
                SetColor(Elrevia.Vcl.Units.Controls.ToColor(font.Color));
                return;
            }
            TTextAttributes a = Source as TTextAttributes;
            if (a != null) { SetFont(a.CurrentFont); Color = a.Color; }
        }

        public void Free() { }
    }

    /// <summary>Paragraph attributes of the rich edit (alignment and indents of the selection).</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TParaAttributes : MarshalByRefObject
    {
        readonly TCustomRichEdit FRichEdit;

        public TParaAttributes(TCustomRichEdit AOwner) { FRichEdit = AOwner; }

        Wf.RichTextBox Box { get { return FRichEdit.Box as Wf.RichTextBox; } }

        /// <summary>Fills the record from the selection (alignment 1 left, 2 right, 3 centre).</summary>
        public void GetAttributes(ref PARAFORMAT2 Paragraph)
        {
            Wf.RichTextBox b = Box;
            if (b == null) return;
            Paragraph.wAlignment = (ushort)(b.SelectionAlignment == Wf.HorizontalAlignment.Right ? 2 : b.SelectionAlignment == Wf.HorizontalAlignment.Center ? 3 : 1);
            Paragraph.dxStartIndent = b.SelectionIndent;
            Paragraph.dxRightIndent = b.SelectionRightIndent;
            Paragraph.dxOffset = b.SelectionHangingIndent;
        }

        /// <summary>Sets the fields the mask names (PFM_ALIGNMENT 8, PFM_STARTINDENT 1,
        /// PFM_RIGHTINDENT 2, PFM_OFFSET 4) on the whole text.</summary>
        public void SetAttributes(ref PARAFORMAT2 Paragraph)
        {
            Wf.RichTextBox b = Box;
            if (b == null) return;
            int s = b.SelectionStart, l = b.SelectionLength;
            b.SelectAll();
            if ((Paragraph.dwMask & 8) != 0)
                b.SelectionAlignment = Paragraph.wAlignment == 2 ? Wf.HorizontalAlignment.Right
                    : Paragraph.wAlignment == 3 ? Wf.HorizontalAlignment.Center : Wf.HorizontalAlignment.Left;
            if ((Paragraph.dwMask & 1) != 0) b.SelectionIndent = Paragraph.dxStartIndent;
            if ((Paragraph.dwMask & 2) != 0) b.SelectionRightIndent = Paragraph.dxRightIndent;
            if ((Paragraph.dwMask & 4) != 0) b.SelectionHangingIndent = Paragraph.dxOffset;
            b.Select(s, l);
        }

        public TAlignment Alignment
        {
            get { PARAFORMAT2 p = default(PARAFORMAT2); GetAttributes(ref p); return p.wAlignment == 2 ? TAlignment.taRightJustify : p.wAlignment == 3 ? TAlignment.taCenter : TAlignment.taLeftJustify; }
            set { PARAFORMAT2 p = default(PARAFORMAT2); p.dwMask = 8; p.wAlignment = (ushort)(value + 1); SetAttributes(ref p); }
        }

        public void Free() { }
    }

}

namespace Elrevia.Vcl.Units
{
    /// <summary>The RichEdit unit (the rich edit records above); it has nothing to set up.</summary>
    [TUnitName("Elrevia.Vcl.RichEdit")]
    public partial class RichEdit
    {
        static RichEdit() { }
    }
}
