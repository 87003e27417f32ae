// Stand-in for the parts of the missing VCL.NET Buttons unit that the first-commit TBitBtn and
// action controls use: the button kinds, layouts, states and styles, the glyph of a bitmap button
// (its image strip and how glyph and caption are laid out and drawn), and the kind tables. The
// VCL's kind bitmaps are resources of the missing framework: a kind's glyph is an empty bitmap,
// so a kind button shows its caption.
using System;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    public enum TButtonLayout : byte { blGlyphLeft, blGlyphRight, blGlyphTop, blGlyphBottom }
    public enum TButtonState : byte { bsUp, bsDisabled, bsDown, bsExclusive }
    public enum TButtonStyle : byte { bsAutoDetect, bsWin31, bsNew }
    public enum TBitBtnKind : byte { bkCustom, bkOK, bkCancel, bkHelp, bkYes, bkNo, bkClose, bkAbort, bkRetry, bkIgnore, bkAll }

    /// <summary>A bitmap button's glyph: a strip of NumGlyphs images (up, disabled, down,
    /// exclusive) and the drawing of glyph and caption in a button.</summary>
    [TUnitName("Elrevia.Vcl.Buttons")]
    public partial class ButtonGlyph
    {
        internal TBitmap FOriginal = new TBitmap();
        internal TNumGlyphs FNumGlyphs = TNumGlyphs.MinValue;
        internal TNotifyEvent FOnChange;

        public void set_OnChange(TNotifyEvent Value) { FOnChange = Value; }

        void Changed() { if (FOnChange != null) FOnChange(this); }

        public TBitmap Glyph
        {
            get { return FOriginal; }
            set { FOriginal.Assign(value); Changed(); }
        }

        public TNumGlyphs NumGlyphs
        {
            get { return FNumGlyphs; }
            set { if (value != FNumGlyphs && (byte)value > 0) { FNumGlyphs = value; Changed(); } }
        }

        /// <summary>The image of the strip that shows State (the up image when the strip has
        /// no image for it); -1 without a glyph.</summary>
        public int CreateButtonGlyph(TButtonState State)
        {
            if (FOriginal == null || FOriginal.Empty) return -1;
            int index = (int)State;
            if (index == (int)TButtonState.bsExclusive && (byte)FNumGlyphs < 4) index = (int)TButtonState.bsDown;
            return index < (byte)FNumGlyphs ? index : 0;
        }

        /// <summary>Lays out glyph and caption in Client (glyph at Margin from its side, -1
        /// centres them; Spacing between them, -1 spreads them) and draws them; returns the
        /// caption's rectangle.</summary>
        public TRect Draw(TCanvas Canvas, TRect Client, TPoint Offset, string Caption, TButtonLayout Layout,
            int Margin, int Spacing, TButtonState State, bool Transparent, int BiDiFlags)
        {
            int index = CreateButtonGlyph(State);
            int gw = index < 0 ? 0 : FOriginal.Width / (byte)FNumGlyphs;
            int gh = index < 0 ? 0 : FOriginal.Height;
            Caption = Caption ?? "";
            int tw = Caption.Length == 0 ? 0 : Canvas.TextWidth(Units.Menus.StripHotkey(Caption));
            int th = Caption.Length == 0 ? 0 : Canvas.TextHeight(Caption);
            int cw = Client.Right - Client.Left, ch = Client.Bottom - Client.Top;
            bool horz = Layout == TButtonLayout.blGlyphLeft || Layout == TButtonLayout.blGlyphRight;
            int total = horz ? cw : ch;
            int gsize = horz ? gw : gh, tsize = horz ? tw : th;
            if (gsize == 0 || tsize == 0) Spacing = 0;
            if (Margin == -1)
            {
                if (Spacing == -1) { Spacing = (total - gsize - tsize) / 3; Margin = Spacing; }
                else Margin = (total - gsize - tsize - Spacing) / 2;
            }
            else if (Spacing == -1) Spacing = (total - Margin - gsize - tsize) / 2;

            TPoint g = new TPoint(), t = new TPoint();
            if (horz)
            {
                g.Y = (ch - gh) / 2; t.Y = (ch - th) / 2;
                if (Layout == TButtonLayout.blGlyphLeft) { g.X = Margin; t.X = Margin + gw + Spacing; }
                else { g.X = cw - Margin - gw; t.X = g.X - Spacing - tw; }
            }
            else
            {
                g.X = (cw - gw) / 2; t.X = (cw - tw) / 2;
                if (Layout == TButtonLayout.blGlyphTop) { g.Y = Margin; t.Y = Margin + gh + Spacing; }
                else { g.Y = ch - Margin - gh; t.Y = g.Y - Spacing - th; }
            }
            int ox = Client.Left + Offset.X, oy = Client.Top + Offset.Y;

            if (index >= 0)
            {
                TBitmap image = new TBitmap();
                try
                {
                    image.Width = gw;
                    image.Height = gh;
                    image.Canvas.CopyRect(Units.Types.Rect(0, 0, gw, gh), FOriginal.Canvas, Units.Types.Rect(index * gw, 0, (index + 1) * gw, gh));
                    Canvas.Draw(ox + g.X, oy + g.Y, image);
                }
                finally { image.Free(); }
            }

            TRect textRect = Units.Types.Rect(ox + t.X, oy + t.Y, ox + t.X + tw, oy + t.Y + th);
            if (Caption.Length > 0)
            {
                Canvas.Brush.Style = TBrushStyle.bsClear;
                TColor old = Canvas.Font.Color;
                if (State == TButtonState.bsDisabled) Canvas.Font.Color = TColor.clGrayText;
                Canvas.TextOut(textRect.Left, textRect.Top, Units.Menus.StripHotkey(Caption));
                Canvas.Font.Color = old;
            }
            return textRect;
        }

        public void Free()
        {
            if (FOriginal != null) FOriginal.Free();
            FOriginal = null;
        }
    }
}

namespace Elrevia.Vcl.Units
{
    /// <summary>The Buttons unit's kind tables.</summary>
    public sealed partial class Buttons
    {
        /// <summary>The modal result each kind gives its form.</summary>
        public static readonly TModalResult[] BitBtnModalResults =
        {
            TModalResult.mrNone, TModalResult.mrOk, TModalResult.mrCancel, TModalResult.mrNone, TModalResult.mrYes,
            TModalResult.mrNo, TModalResult.mrNone, TModalResult.mrAbort, TModalResult.mrRetry, TModalResult.mrIgnore,
            TModalResult.mrAll
        };

        /// <summary>A kind's glyph strip; the VCL's kind bitmaps are not shipped, so it is empty.</summary>
        public static TBitmap GetBitBtnGlyph(TBitBtnKind Kind) { return new TBitmap(); }
    }
}
