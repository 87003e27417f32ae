// Stand-in for the missing Printers unit of the framework (Elrevia.Vcl.Printers): the printer is a
// device whose canvas draws each page on an A4 bitmap at 150 dpi; EndDoc and NewPage write the
// finished page as a PNG file into the folder named by the environment variable
// IXROLOR_PRINT_DIR (the temp folder when it is unset). Written from the code's callers.
using System;
using System.IO;
using Sd = System.Drawing;

namespace Elrevia.Vcl
{
    public partial class TPrinter : MarshalByRefObject
    {
        internal const int Dpi = 150;
        // A4, 210 x 297 mm, at Dpi.
        const int ShortSide = 1240, LongSide = 1754;

        TPrinterOrientation FOrientation = TPrinterOrientation.poPortrait;
        string FTitle = "";
        bool FPrinting;
        int FPageNumber;
        string FFileBase;
        internal Sd.Bitmap FPage;
        TPrinterCanvas FCanvas;

        public TPrinterOrientation Orientation { get { return FOrientation; } set { FOrientation = value; } }
        public string Title { get { return FTitle; } set { FTitle = value ?? ""; } }
        public int PageWidth { get { return FOrientation == TPrinterOrientation.poPortrait ? ShortSide : LongSide; } }
        public int PageHeight { get { return FOrientation == TPrinterOrientation.poPortrait ? LongSide : ShortSide; } }

        /// <summary>The page's canvas (while printing; at other times it measures and draws on a
        /// blank sheet that is not printed).</summary>
        public TCanvas Canvas { get { return FCanvas ?? (FCanvas = new TPrinterCanvas(this)); } }

        /// <summary>The printer's device context: the page's while printing.</summary>
        public uint Handle { get { return Canvas.Handle; } }

        /// <summary>The folder the pages are written to.</summary>
        internal static string Folder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("IXROLOR_PRINT_DIR");
                return string.IsNullOrEmpty(dir) ? Path.GetTempPath() : dir;
            }
        }

        public void BeginDoc()
        {
            if (FPrinting) throw new InvalidOperationException(Elrevia.Vcl.Units.Consts.SPrinting);
            FPrinting = true;
            FPageNumber = 1;
            Directory.CreateDirectory(Folder);
            // The files of one document share a name no earlier document used.
            string title = FTitle.Length == 0 ? "Document" : FTitle;
            foreach (char c in Path.GetInvalidFileNameChars()) title = title.Replace(c, '_');
            int doc = 1;
            while (File.Exists(Path.Combine(Folder, string.Format("{0}-{1}-page1.png", title, doc)))) doc++;
            FFileBase = Path.Combine(Folder, string.Format("{0}-{1}-page", title, doc));
            StartPage();
        }

        public void NewPage()
        {
            if (!FPrinting) throw new InvalidOperationException(Elrevia.Vcl.Units.Consts.SNotPrinting);
            WritePage();
            FPageNumber++;
            StartPage();
        }

        public void EndDoc()
        {
            if (!FPrinting) throw new InvalidOperationException(Elrevia.Vcl.Units.Consts.SNotPrinting);
            WritePage();
            EndPrinting();
        }

        void StartPage()
        {
            Canvas.FreeHandle();
            FPage = TGraphic.NewSurface(PageWidth, PageHeight, Sd.Color.White);
        }

        void WritePage()
        {
            Canvas.FreeHandle();
            FPage.Save(FFileBase + FPageNumber + ".png", Sd.Imaging.ImageFormat.Png);
        }

        void EndPrinting()
        {
            Canvas.FreeHandle();
            if (FPage != null) FPage.Dispose();
            FPage = null;
            FPrinting = false;
        }
    }

    /// <summary>The printer's canvas: a printer DC on the current page (or on a blank sheet
    /// when no document is open), fonts scaled to the printer's resolution.</summary>
    internal sealed class TPrinterCanvas : TCanvas
    {
        readonly TPrinter FPrinter;

        internal TPrinterCanvas(TPrinter APrinter)
        {
            FPrinter = APrinter;
            Font.PixelsPerInch = TPrinter.Dpi;
        }

        protected internal override void CreateHandle()
        {
            Sd.Bitmap page = FPrinter.FPage ?? TGraphic.NewSurface(1, 1, Sd.Color.White);
            uint dc = GdiHandles.CreateBitmapDC(page);
            GdiDC d = GdiHandles.Get<GdiDC>(dc);
            d.Printer = true;
            d.Dpi = TPrinter.Dpi;
            d.DeviceSize = new Sd.Size(FPrinter.PageWidth, FPrinter.PageHeight);
            SetOwnHandle(dc);
        }
    }
}

namespace Elrevia.Vcl.Units
{
    public partial class Printers
    {
        static TPrinter FPrinter;

        /// <summary>The one printer of the program.</summary>
        public static Elrevia.Vcl.TPrinter Printer()
        {
            if (FPrinter == null) FPrinter = new Elrevia.Vcl.TPrinter();
            return FPrinter;
        }
    }
}
