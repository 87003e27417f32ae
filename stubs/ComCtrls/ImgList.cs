// Stand-in for the missing VCL.NET ImgList unit (and the TImageList of Controls): TCustomImageList,
// TImageList and TChangeLink. An image list keeps its images as 32-bit pictures of Width x Height
// pixels (a wider bitmap is cut into several images, and the mask's white pixels or, without a
// mask, nothing becomes transparent), draws them on canvases, and keeps a WinForms ImageList in
// step for the WinForms list and tree views that show them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using Elrevia.Delphi;
using WinForms = System.Windows.Forms;

namespace Elrevia.Vcl
{
    /// <summary>Tells its owner when the image list it is registered with changes.</summary>
    [TUnitName("Elrevia.Vcl.ImgList")]
    public partial class TChangeLink : IDisposable
    {
        internal TCustomImageList FSender;
        internal TNotifyEvent FOnChange;

        public TNotifyEvent get_OnChange() { return FOnChange; }
        public void set_OnChange(TNotifyEvent Value) { FOnChange = Value; }

        public virtual void Change()
        {
            if (FOnChange != null) FOnChange(FSender);
        }

        public virtual void Dispose()
        {
            if (FSender != null) FSender.UnRegisterChanges(this);
        }
    }

    [TUnitName("Elrevia.Vcl.ImgList")]
    public partial class TCustomImageList : TActionsComponent
    {
        static int NextHandle;

        internal readonly List<Bitmap> FImages = new List<Bitmap>();
        internal readonly List<TChangeLink> FClients = new List<TChangeLink>();
        internal int FWidth = 16, FHeight = 16;
        internal int FHandle;
        internal WinForms.ImageList FWinImages;

        public TCustomImageList(Component AOwner) : base(AOwner) { }

        /// <summary>The list's HIMAGELIST: a number unique to the list.</summary>
        public int Handle
        {
            get
            {
                if (FHandle == 0) FHandle = System.Threading.Interlocked.Increment(ref NextHandle);
                return FHandle;
            }
        }

        /// <summary>Changing the size empties the list.</summary>
        public int Width { get { return FWidth; } set { SetSize(value, FHeight); } }
        public int Height { get { return FHeight; } set { SetSize(FWidth, value); } }
        public int Count { get { return FImages.Count; } }

        internal void SetSize(int AWidth, int AHeight)
        {
            if (AWidth == FWidth && AHeight == FHeight) return;
            FWidth = Math.Max(1, AWidth);
            FHeight = Math.Max(1, AHeight);
            ClearImages();
            Change();
        }

        void ClearImages()
        {
            foreach (Bitmap b in FImages) b.Dispose();
            FImages.Clear();
        }

        /// <summary>Adds the bitmap's images (one per Width pixels of it, at least one); white
        /// pixels of the mask are left transparent. Returns the first new image's index, or -1
        /// for an empty bitmap.</summary>
        public int Add(TBitmap Image, TBitmap Mask)
        {
            if (Image == null || Image.Image == null) return -1;
            int Result = FImages.Count;
            Bitmap Source = Image.Image;
            Bitmap MaskBits = Mask == null ? null : Mask.Image;
            int Parts = Math.Max(1, Source.Width / FWidth);
            for (int p = 0; p < Parts; p++)
            {
                Bitmap Cell = new Bitmap(FWidth, FHeight, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(Cell))
                    g.DrawImage(Source, new Rectangle(0, 0, FWidth, FHeight), new Rectangle(p * FWidth, 0, FWidth, Math.Min(FHeight, Source.Height)), GraphicsUnit.Pixel);
                if (MaskBits != null)
                    for (int y = 0; y < FHeight && y < MaskBits.Height; y++)
                        for (int x = 0; x < FWidth && p * FWidth + x < MaskBits.Width; x++)
                        {
                            Color m = MaskBits.GetPixel(p * FWidth + x, y);
                            if (m.R + m.G + m.B >= 3 * 128) Cell.SetPixel(x, y, Color.Transparent);
                        }
                FImages.Add(Cell);
            }
            Change();
            return Result;
        }

        public void Clear()
        {
            ClearImages();
            Change();
        }

        /// <summary>Copies another image list's size and images.</summary>
        public override void Assign(MarshalByRefObject Source)
        {
            TCustomImageList Src = Source as TCustomImageList;
            if (Src == null) { base.Assign(Source); return; }
            ClearImages();
            FWidth = Src.FWidth;
            FHeight = Src.FHeight;
            foreach (Bitmap b in Src.FImages) FImages.Add(new Bitmap(b));
            Change();
        }

        public void Draw(TCanvas Canvas, int X, int Y, int Index, bool Enabled = true)
        {
            Draw(Canvas, X, Y, Index, TDrawingStyle.dsNormal, TImageType.itImage, Enabled);
        }

        /// <summary>Draws image Index at (X, Y): the picture (greyed when not Enabled), or for
        /// itMask its mask (black where the picture is, white where it is transparent).</summary>
        public void Draw(TCanvas Canvas, int X, int Y, int Index, TDrawingStyle ADrawingStyle, TImageType ImageType, bool Enabled = true)
        {
            if (Index < 0 || Index >= FImages.Count) return;
            Bitmap Picture = FImages[Index];
            Bitmap Shown = ImageType == TImageType.itMask ? MaskOf(Picture) : Enabled ? Picture : Disabled(Picture);
            try
            {
                Canvas.DrawImage(Shown, Elrevia.Vcl.Units.Types.Rect(X, Y, X + FWidth, Y + FHeight), null);
            }
            finally
            {
                if (Shown != Picture) Shown.Dispose();
            }
        }

        static Bitmap MaskOf(Bitmap Picture)
        {
            Bitmap Result = new Bitmap(Picture.Width, Picture.Height, PixelFormat.Format32bppArgb);
            for (int y = 0; y < Picture.Height; y++)
                for (int x = 0; x < Picture.Width; x++)
                    Result.SetPixel(x, y, Picture.GetPixel(x, y).A < 128 ? Color.White : Color.Black);
            return Result;
        }

        /// <summary>A grey, half-faded copy of the picture.</summary>
        static Bitmap Disabled(Bitmap Picture)
        {
            Bitmap Result = new Bitmap(Picture.Width, Picture.Height, PixelFormat.Format32bppArgb);
            for (int y = 0; y < Picture.Height; y++)
                for (int x = 0; x < Picture.Width; x++)
                {
                    Color c = Picture.GetPixel(x, y);
                    int Grey = (c.R * 30 + c.G * 59 + c.B * 11) / 100;
                    Result.SetPixel(x, y, Color.FromArgb(c.A / 2, Grey, Grey, Grey));
                }
            return Result;
        }

        /// <summary>Puts image Index into Image (sized to the list, on white). False for an
        /// index outside the list.</summary>
        public bool GetBitmap(int Index, TBitmap Image)
        {
            if (Image == null || Index < 0 || Index >= FImages.Count) return false;
            Image.SetSize(FWidth, FHeight);
            using (Graphics g = Graphics.FromImage(Image.Image))
            {
                g.Clear(Color.White);
                g.DrawImageUnscaled(FImages[Index], 0, 0);
            }
            return true;
        }

        public void RegisterChanges(TChangeLink Value)
        {
            Value.FSender = this;
            if (!FClients.Contains(Value)) FClients.Add(Value);
        }

        public void UnRegisterChanges(TChangeLink Value)
        {
            if (FClients.Remove(Value)) Value.FSender = null;
        }

        /// <summary>Brings the WinForms list in step and tells the registered links.</summary>
        protected internal virtual void Change()
        {
            if (FWinImages != null) FillWinImages();
            foreach (TChangeLink Link in FClients.ToArray()) Link.Change();
        }

        /// <summary>The WinForms image list showing these images (for WinForms controls).</summary>
        internal WinForms.ImageList WinImages
        {
            get
            {
                if (FWinImages == null)
                {
                    FWinImages = new WinForms.ImageList();
                    FWinImages.ColorDepth = WinForms.ColorDepth.Depth32Bit;
                    FillWinImages();
                }
                return FWinImages;
            }
        }

        void FillWinImages()
        {
            FWinImages.Images.Clear();
            FWinImages.ImageSize = new Size(Math.Min(256, FWidth), Math.Min(256, FHeight));
            foreach (Bitmap b in FImages) FWinImages.Images.Add(b);
        }

        public override void Dispose()
        {
            if (Disposed_) return;
            foreach (TChangeLink Link in FClients.ToArray()) UnRegisterChanges(Link);
            ClearImages();
            if (FWinImages != null) FWinImages.Dispose();
            base.Dispose();
        }
    }

    [TUnitName("Elrevia.Vcl.Controls")]
    public partial class TImageList : TCustomImageList
    {
        public TImageList(Component AOwner) : base(AOwner) { }
    }
}

namespace Elrevia.Vcl.Units
{
    /// <summary>The ImgList unit (its static setup is run by ComCtrls).</summary>
    public sealed partial class ImgList { }
}
