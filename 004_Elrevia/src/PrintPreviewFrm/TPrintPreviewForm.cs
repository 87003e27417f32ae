/*
 * Print preview window for MyCAD1 on the main form. cbZoomChange turns the zoom choice into
 * TheScale and has MyCAD1 render its preview into Image1's bitmap. AdjustPosition then sizes and
 * centres Image1 inside ScrollBox1 and resets the scroll ranges. FormResize repeats the same path
 * so the fit modes follow the window size. The two print buttons send MyCAD1 either an empty layer
 * list or just the current layer's id.
 */
namespace PrintPreviewFrm
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using Elrevia.Delphi;
    using Elrevia.Vcl;

    public class TPrintPreviewForm : Elrevia.Vcl.TForm
    {
        public Elrevia.Vcl.TPanel Panel1;
        public Elrevia.Vcl.TScrollBox ScrollBox1;
        public Elrevia.Vcl.TImage Image1;
        public Elrevia.Vcl.TComboBox cbZoom;
        public Elrevia.Vcl.TBitBtn bbPrintCurrentLayer;
        public Elrevia.Vcl.TBitBtn bbPrint;
        /// <summary>
        /// Holds the scale last chosen in cbZoomChange; a zoom index outside 0 to 6 leaves it
        /// unchanged.
        /// </summary>
        public double TheScale;

        public TPrintPreviewForm(Component AOwner) : base(AOwner)
        {
        }

        [TIdentifier("CreateNew")]
        public TPrintPreviewForm(Component AOwner, int Dummy = 0, Elrevia.Vcl.WriterFlags flags = default(Elrevia.Vcl.WriterFlags))
            : base(AOwner, Dummy, flags)
        {
        }

        public void bbPrintClick(object Sender)
        {
            // Passes an empty layer list, unlike bbPrintCurrentLayerClick, which lists only
            // CurrentLayerId.
            MainFrm.Units.MainFrm.MainForm.MyCAD1.Print(new int[] { }, 1);
        }

        public void bbPrintCurrentLayerClick(object Sender)
        {
            MainFrm.Units.MainFrm.MainForm.MyCAD1.Print(new int[] { MainFrm.Units.MainFrm.MainForm.MyCAD1.CurrentLayerId }, 1);
        }

        public void FormResize(object Sender)
        {
            cbZoomChange(Sender);
        }

        public void cbZoomChange(object Sender)
        {
            TComboBox theCb = this.cbZoom;

            switch (theCb.ItemIndex)
            {
                case 0: // 50%
                    TheScale = 0.5;
                    break;
                case 1: // 100%
                    TheScale = 1;
                    break;
                case 2: // 150%
                    TheScale = 1.5;
                    break;
                case 3: // 200%
                    TheScale = 2;
                    break;
                // Scales so MyCAD1's width fills the scroll box; a 600-pixel box and an 800-pixel
                // drawing give 0.75.
                case 4: // Fit to width
                    TheScale = (double)ScrollBox1.Width / (double)MainFrm.Units.MainFrm.MainForm.MyCAD1.Width;
                    break;
                case 5: // Full Page
                    double scaleByWidth = (double)ScrollBox1.Width / (double)MainFrm.Units.MainFrm.MainForm.MyCAD1.Width;
                    double scaleByHeight = (double)ScrollBox1.Height / (double)MainFrm.Units.MainFrm.MainForm.MyCAD1.Height;
                    // The smaller of the two ratios wins so the whole page fits both ways. With a
                    // width ratio of 0.75 and a height ratio of 400 / 500 = 0.8, the scale is
                    // 0.75.
                    if (scaleByWidth <= scaleByHeight)
                        TheScale = scaleByWidth;
                    else
                        TheScale = scaleByHeight;
                    break;
                case 6: // Actual size
                    TheScale = 1;
                    break;
            }

            // The preview is always drawn at nine tenths of the chosen scale, so 100% renders at
            // 0.9 and the fit modes leave a margin.
            MainFrm.Units.MainFrm.MainForm.MyCAD1.PrintPreview(new int[] { }, Image1.Picture.Bitmap, TheScale * 0.9);
            AdjustPosition();
        }

        public void AdjustPosition()
        {
            // Scroll positions go back to zero before Image1 is placed, so Left and Top below are
            // measured from the unscrolled origin.
            ScrollBox1.HorzScrollBar.Position = 0;
            ScrollBox1.VertScrollBar.Position = 0;
            // Image1 is sized to the bitmap that PrintPreview just drew, through the unit-level
            // PrintPreviewForm instance.
            PrintPreviewFrm.Units.PrintPreviewFrm.PrintPreviewForm.Image1.Width
                = PrintPreviewFrm.Units.PrintPreviewFrm.PrintPreviewForm.Image1.Picture.Bitmap.Width;
            PrintPreviewFrm.Units.PrintPreviewFrm.PrintPreviewForm.Image1.Height
                = PrintPreviewFrm.Units.PrintPreviewFrm.PrintPreviewForm.Image1.Picture.Bitmap.Height;

            // A smaller image is centred: a 400-pixel image in a 600-pixel box gets Left 100. A
            // larger image starts at 0 and is reached by scrolling.
            if (Image1.Width < ScrollBox1.Width)
                Image1.Left = (ScrollBox1.Width - Image1.Width) / 2;
            else
                Image1.Left = 0;
            if (Image1.Height < ScrollBox1.Height)
                Image1.Top = (ScrollBox1.Height - Image1.Height) / 2;
            else
                Image1.Top = 0;
            int ImageWidth = Image1.Width;
            int ScrollBoxWidth = ScrollBox1.Width;
            int Max1 = Math.Max(ImageWidth, ScrollBoxWidth);
            // Each scroll range is the larger of the image size and the box size, so the bars
            // cover the whole image.
            ScrollBox1.HorzScrollBar.Range = Max1;
            int ImageHeight = Image1.Height;
            int ScrollBoxHeight = ScrollBox1.Height;
            int Max2 = Math.Max(ImageHeight, ScrollBoxHeight);
            ScrollBox1.VertScrollBar.Range = Max2;
            ScrollBox1.ScrollInView(Image1);
        }

        public class PrintPreviewFormFactory : Elrevia.Vcl.TForm.FormClassFactory
        {
            public static TPrintPreviewForm.PrintPreviewFormFactory Instance = new TPrintPreviewForm.PrintPreviewFormFactory();

            public PrintPreviewFormFactory()
            {
                FInstanceTypeHandle = typeof(TPrintPreviewForm).TypeHandle;
                FClassParent = Elrevia.Vcl.TForm.FormClassFactory.Instance;
            }

            public override object CreateInstance(Component AOwner)
            {
                return new TPrintPreviewForm(AOwner);
            }

            public override object CreateInstance(Component AOwner, int Dummy = 0, Elrevia.Vcl.WriterFlags flags = default(Elrevia.Vcl.WriterFlags))
            {
                return new TPrintPreviewForm(AOwner, Dummy, flags);
            }
        }
    }
}
