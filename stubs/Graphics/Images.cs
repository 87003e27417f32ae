// Stand-in for the missing VCL pictures (Graphics.TGraphic, TBitmap, TIcon, TMetafile, TPicture;
// Jpeg.TJPEGImage): each holds its picture as a System.Drawing bitmap. Bitmaps read any format
// System.Drawing reads and write Windows BMP; JPEG images write JPEG through System.Drawing;
// metafiles keep what a TMetafileCanvas drew and write it as a Windows metafile (one
// STRETCHDIB record), which they also read back (other metafiles go through System.Drawing).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    public abstract partial class TGraphic : MarshalByRefObject
    {
        bool FTransparent;

        public abstract bool Empty { get; }
        public abstract int Width { get; set; }
        public abstract int Height { get; set; }
        public virtual bool Transparent { get { return FTransparent; } set { FTransparent = value; } }

        /// <summary>Draws the picture stretched into the rectangle of the canvas.</summary>
        protected internal abstract void Draw(TCanvas ACanvas, TRect Rect);

        /// <summary>Takes the picture from the bytes of a file in the class's format.</summary>
        internal abstract void Load(byte[] data);
        internal abstract byte[] Save();

        public abstract void Assign(MarshalByRefObject Source);

        public void LoadFromFile(string FileName) { Load(File.ReadAllBytes(FileName)); }
        public void SaveToFile(string FileName) { File.WriteAllBytes(FileName, Save()); }
        public void LoadFromStream(TStream Stream) { Load(StreamBytes.ReadRest(Stream)); }
        public void SaveToStream(TStream Stream) { StreamBytes.Write(Stream, Save()); }

        /// <summary>
        /// Free does nothing here, unlike the VCL's Free, which destroys the object; a graphic
        /// class that needs to release something overrides it.
        /// </summary>
        public virtual void Free() { }

        /// <summary>A new 32-bit picture filled with one colour.</summary>
        internal static Bitmap NewSurface(int w, int h, Color c)
        {
            Bitmap b = new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(b)) g.Clear(c);
            return b;
        }

        /// <summary>An opaque copy of an image (transparent parts on white).</summary>
        internal static Bitmap Opaque(Image image)
        {
            Bitmap b = NewSurface(image.Width, image.Height, Color.White);
            using (Graphics g = Graphics.FromImage(b))
                g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
            return b;
        }

        [CLSCompliant(false)]
        public class GraphicFactory : ClassReference
        {
            public static readonly GraphicFactory Instance = new GraphicFactory();
            public GraphicFactory() { FInstanceTypeHandle = typeof(TGraphic).TypeHandle; }
        }
    }

    public partial class TBitmap : TGraphic
    {
        Bitmap FImage;
        int FWidth, FHeight;
        GdiBitmap FGdi;
        uint FGdiHandle;
        TBitmapCanvas FCanvas;
        TPixelFormat FPixelFormat = TPixelFormat.pfDevice;
        TBitmapHandleType FHandleType = TBitmapHandleType.bmDIB;
        TColor FTransparentColor = TColor.clDefault;
        TTransparentMode FTransparentMode = TTransparentMode.tmAuto;

        /// <summary>The pixels (null while the bitmap is empty).</summary>
        internal Bitmap Image { get { return FImage; } }

        public TCanvas Canvas { get { return FCanvas ?? (FCanvas = new TBitmapCanvas(this)); } }

        public override bool Empty { get { return FImage == null; } }
        public override int Width { get { return FWidth; } set { SetSize(value, FHeight); } }
        public override int Height { get { return FHeight; } set { SetSize(FWidth, value); } }

        /// <summary>New pixels are white; those inside both sizes are kept.</summary>
        public void SetSize(int AWidth, int AHeight)
        {
            if (AWidth < 0) AWidth = 0;
            if (AHeight < 0) AHeight = 0;
            if (AWidth == FWidth && AHeight == FHeight) return;
            FWidth = AWidth;
            FHeight = AHeight;
            Bitmap b = null;
            if (AWidth > 0 && AHeight > 0)
            {
                b = NewSurface(AWidth, AHeight, Color.White);
                if (FImage != null)
                    using (Graphics g = Graphics.FromImage(b)) g.DrawImageUnscaled(FImage, 0, 0);
            }
            SetImage(b);
        }

        // Replaces the pixels. The canvas lets go of its device context on the old picture and
        // makes a new one when it next draws; the old picture is left to the collector.
        void SetImage(Bitmap b)
        {
            FImage = b;
            FWidth = b == null ? FWidth : b.Width;
            FHeight = b == null ? FHeight : b.Height;
            if (FGdi != null) FGdi.Bitmap = b;
            if (FCanvas != null) FCanvas.FreeHandle();
        }

        /// <summary>
        /// Setting PixelFormat only stores the value, which later picks 32 or 24 bits per pixel
        /// when the bitmap is saved. The VCL's TBitmap converts its pixels to the new format
        /// instead, and writes that format when saving.
        /// </summary>
        public TPixelFormat PixelFormat { get { return FPixelFormat; } set { FPixelFormat = value; } }
        /// <summary>
        /// HandleType is only stored here, unlike the VCL, which converts the bitmap between a DIB
        /// and a device-dependent bitmap when this is set.
        /// </summary>
        public TBitmapHandleType HandleType { get { return FHandleType; } set { FHandleType = value; } }

        /// <summary>The GDI bitmap (HBITMAP) over the pixels.</summary>
        [HBITMAP]
        public uint Handle
        {
            get
            {
                if (FGdi == null) FGdiHandle = GdiHandles.Add(FGdi = new GdiBitmap { Bitmap = FImage });
                return FGdiHandle;
            }
        }

        /// <summary>No palette: the pixels are true colour.</summary>
        [HPALETTE]
        public uint Palette { get { return 0; } }

        public TTransparentMode TransparentMode { get { return FTransparentMode; } set { FTransparentMode = value; } }

        /// <summary>The colour left out when drawn transparent: set, or (tmAuto) the bottom-left pixel.</summary>
        public TColor TransparentColor
        {
            get
            {
                if (FTransparentMode == TTransparentMode.tmFixed && FTransparentColor != TColor.clDefault) return FTransparentColor;
                if (FImage == null) return TColor.clDefault;
                return (TColor)GdiHandles.ToColorRef(FImage.GetPixel(0, FImage.Height - 1));
            }
            set
            {
                FTransparentColor = value;
                FTransparentMode = value == TColor.clDefault ? TTransparentMode.tmAuto : TTransparentMode.tmFixed;
            }
        }

        protected internal override void Draw(TCanvas ACanvas, TRect Rect)
        {
            if (FImage == null) return;
            Color? key = null;
            if (Transparent) key = GdiHandles.ToColor((int)TransparentColor);
            ACanvas.DrawImage(FImage, Rect, key);
        }

        public override void Assign(MarshalByRefObject Source)
        {
            if (Source == null) { SetImage(null); FWidth = FHeight = 0; return; }
            TBitmap src = Source as TBitmap;
            if (src != null)
            {
                if (src == this) return;
                SetImage(src.FImage == null ? null : (Bitmap)src.FImage.Clone());
                FWidth = src.FWidth;
                FHeight = src.FHeight;
                FPixelFormat = src.FPixelFormat;
                Transparent = src.Transparent;
                FTransparentColor = src.FTransparentColor;
                FTransparentMode = src.FTransparentMode;
                return;
            }
            TGraphic g = Source as TGraphic;
            if (g == null) throw new InvalidCastException("Cannot assign a " + Source.GetType().Name + " to a TBitmap");
            SetImage(null);
            SetSize(g.Width, g.Height);
            if (FImage != null)
            {
                using (Graphics gr = Graphics.FromImage(FImage)) gr.Clear(Color.White);
                Canvas.Draw(0, 0, g);
            }
        }

        internal override void Load(byte[] data)
        {
            // Any format System.Drawing reads is accepted here, and the picture is flattened onto
            // white by Opaque, so any alpha channel is lost. The VCL's TBitmap reads only BMP data
            // and raises an error on anything else.
            using (MemoryStream m = new MemoryStream(data))
            using (Image image = System.Drawing.Image.FromStream(m))
                SetImage(Opaque(image));
        }

        /// <summary>A Windows BMP: 32 bits a pixel for pf32bit, 24 otherwise.</summary>
        internal override byte[] Save() { return FImage == null ? new byte[0] : Dib.File(FImage, FPixelFormat == TPixelFormat.pf32bit ? 32 : 24); }

        /// <summary>Loads a bitmap resource: the named entry of the assembly's resources (the
        /// BaseName resource set, or a manifest resource whose name ends in ResName). When the
        /// assembly has none the bitmap stays as it is.</summary>
        public void LoadFromResourceName(string ResName, string BaseName, System.Reflection.Assembly ResourceAssembly, System.Globalization.CultureInfo Culture)
        {
            object found = null;
            try { found = new System.Resources.ResourceManager(BaseName, ResourceAssembly).GetObject(ResName, Culture); }
            catch (System.Resources.MissingManifestResourceException) { }
            if (found is Image) { SetImage(Opaque((Image)found)); return; }
            foreach (string name in ResourceAssembly.GetManifestResourceNames())
                if (name.EndsWith(ResName, StringComparison.OrdinalIgnoreCase) || name.EndsWith(ResName + ".bmp", StringComparison.OrdinalIgnoreCase))
                    using (Stream s = ResourceAssembly.GetManifestResourceStream(name))
                    using (Image image = System.Drawing.Image.FromStream(s))
                    {
                        SetImage(Opaque(image));
                        return;
                    }
        }

        public override void Free()
        {
            if (FCanvas != null) FCanvas.Free();
            if (FGdi != null) GdiHandles.Remove(FGdiHandle);
            FGdi = null;
            FImage = null;
        }
    }

    /// <summary>A bitmap's canvas: a memory DC with the bitmap selected into it.</summary>
    public partial class TBitmapCanvas : TCanvas
    {
        readonly TBitmap FBitmap;

        public TBitmapCanvas(TBitmap ABitmap) { FBitmap = ABitmap; }

        /// <summary>A DC on the bitmap's pixels; an empty bitmap draws on a throwaway pixel.</summary>
        protected internal override void CreateHandle()
        {
            SetOwnHandle(GdiHandles.CreateBitmapDC(FBitmap.Image ?? NewSurfaceFor()));
        }

        static Bitmap NewSurfaceFor() { return TGraphic.NewSurface(1, 1, Color.White); }
    }

    public partial class TIcon : TGraphic
    {
        Bitmap FImage;

        /// <summary>Assigning an HICON (LoadIcon's, say) takes its picture.</summary>
        [HICON]
        public uint Handle
        {
            set
            {
                GdiIcon i = GdiHandles.Get<GdiIcon>(value);
                FImage = i == null ? null : i.Icon.ToBitmap();
            }
        }

        public override bool Empty { get { return FImage == null; } }
        /// <summary>
        /// Setting Width or Height is ignored here. The VCL's TIcon does not ignore it: it records
        /// the requested size for an empty icon and raises an error for one that holds a picture.
        /// </summary>
        public override int Width { get { return FImage == null ? 0 : FImage.Width; } set { } }
        public override int Height { get { return FImage == null ? 0 : FImage.Height; } set { } }

        protected internal override void Draw(TCanvas ACanvas, TRect Rect)
        {
            if (FImage != null) ACanvas.DrawImage(FImage, Rect, null);
        }

        internal override void Load(byte[] data)
        {
            using (MemoryStream m = new MemoryStream(data))
            using (Icon icon = new Icon(m))
                FImage = icon.ToBitmap();
        }

        internal override byte[] Save()
        {
            if (FImage == null) return new byte[0];
            using (MemoryStream m = new MemoryStream())
            {
                using (Icon icon = System.Drawing.Icon.FromHandle(FImage.GetHicon())) icon.Save(m);
                return m.ToArray();
            }
        }

        public override void Assign(MarshalByRefObject Source)
        {
            TIcon i = Source as TIcon;
            if (Source != null && i == null) throw new InvalidCastException("Cannot assign a " + Source.GetType().Name + " to a TIcon");
            FImage = i == null || i.FImage == null ? null : (Bitmap)i.FImage.Clone();
        }
    }

    public partial class TMetafile : TGraphic
    {
        Bitmap FPicture;
        int FWidth, FHeight;

        public override bool Empty { get { return FPicture == null; } }
        public override int Width { get { return FWidth; } set { FWidth = value; } }
        public override int Height { get { return FHeight; } set { FHeight = value; } }

        /// <summary>What a TMetafileCanvas drew becomes the metafile's picture.</summary>
        internal void SetPicture(Bitmap picture)
        {
            FPicture = picture;
            FWidth = picture.Width;
            FHeight = picture.Height;
        }

        protected internal override void Draw(TCanvas ACanvas, TRect Rect)
        {
            if (FPicture != null) ACanvas.DrawImage(FPicture, Rect, null);
        }

        public override void Assign(MarshalByRefObject Source)
        {
            TMetafile m = Source as TMetafile;
            if (Source != null && m == null) throw new InvalidCastException("Cannot assign a " + Source.GetType().Name + " to a TMetafile");
            FPicture = m == null || m.FPicture == null ? null : (Bitmap)m.FPicture.Clone();
            FWidth = m == null ? 0 : m.FWidth;
            FHeight = m == null ? 0 : m.FHeight;
        }

        /// <summary>A placeable Windows metafile, 96 units an inch: the window's origin and extent,
        /// then the picture as one STRETCHDIB record.</summary>
        internal override byte[] Save()
        {
            if (FPicture == null) SetPicture(NewSurface(Math.Max(FWidth, 1), Math.Max(FHeight, 1), Color.White));
            int w = FPicture.Width, h = FPicture.Height;
            byte[] dib = Dib.Packed(FPicture, 24);
            using (MemoryStream m = new MemoryStream())
            using (BinaryWriter o = new BinaryWriter(m))
            {
                short[] key = { unchecked((short)0xCDD7), unchecked((short)0x9AC6), 0, 0, 0, (short)w, (short)h, 96, 0, 0 };
                short sum = 0;
                foreach (short k in key) { o.Write(k); sum ^= k; }
                o.Write(sum);
                int stretch = 14 + dib.Length / 2;
                int words = 9 + 5 + 5 + stretch + 3;
                o.Write((short)1); o.Write((short)9); o.Write((short)0x0300); o.Write(words);
                o.Write((short)0); o.Write(stretch); o.Write((short)0);
                o.Write(5); o.Write((short)0x020B); o.Write((short)0); o.Write((short)0);          // SETWINDOWORG
                o.Write(5); o.Write((short)0x020C); o.Write((short)h); o.Write((short)w);          // SETWINDOWEXT
                o.Write(stretch); o.Write((short)0x0F43); o.Write(Units.Windows.SRCCOPY);          // STRETCHDIB
                o.Write((short)0); o.Write((short)h); o.Write((short)w); o.Write((short)0); o.Write((short)0);
                o.Write((short)h); o.Write((short)w); o.Write((short)0); o.Write((short)0);
                o.Write(dib);
                o.Write(3); o.Write((short)0);                                                      // EOF
                return m.ToArray();
            }
        }

        /// <summary>Reads the pictures of a metafile's STRETCHDIB and DIBSTRETCHBLT records; a
        /// metafile drawn otherwise is played through System.Drawing.</summary>
        internal override void Load(byte[] data)
        {
            Bitmap picture = null;
            int at = BitConverter.ToUInt32(data, 0) == 0x9AC6CDD7 ? 22 : 0;
            if (data.Length > at + 18 && BitConverter.ToInt16(data, at) == 1)
            {
                int p = at + BitConverter.ToInt16(data, at + 2) * 2;
                while (p + 6 <= data.Length)
                {
                    int size = BitConverter.ToInt32(data, p) * 2;
                    int fn = BitConverter.ToUInt16(data, p + 4);
                    if (fn == 0 || size < 6) break;
                    if (fn == 0x0F43 || fn == 0x0B41)
                    {
                        int dib = p + (fn == 0x0F43 ? 28 : 26);
                        int dw = BitConverter.ToInt16(data, dib - 6), dh = BitConverter.ToInt16(data, dib - 8);
                        int dx = BitConverter.ToInt16(data, dib - 2), dy = BitConverter.ToInt16(data, dib - 4);
                        Bitmap part = Dib.Read(data, dib);
                        if (picture == null) picture = NewSurface(dx + dw, dy + dh, Color.White);
                        using (Graphics g = Graphics.FromImage(picture))
                        {
                            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
                            g.DrawImage(part, new Rectangle(dx, dy, dw, dh), 0, 0, part.Width, part.Height, GraphicsUnit.Pixel);
                        }
                    }
                    p += size;
                }
            }
            if (picture == null)
                using (MemoryStream m = new MemoryStream(data))
                using (Metafile mf = new Metafile(m))
                {
                    MetafileHeader mh = mf.GetMetafileHeader();
                    int w = (int)Math.Round(mh.Bounds.Width * 96.0 / mh.DpiX), h = (int)Math.Round(mh.Bounds.Height * 96.0 / mh.DpiY);
                    picture = NewSurface(Math.Max(w, 1), Math.Max(h, 1), Color.White);
                    using (Graphics g = Graphics.FromImage(picture)) g.DrawImage(mf, 0, 0, picture.Width, picture.Height);
                }
            SetPicture(picture);
        }
    }

    /// <summary>A canvas that records drawing for a metafile: it draws on a white picture of
    /// the metafile's size, which becomes the metafile's picture when the canvas is freed.</summary>
    public partial class TMetafileCanvas : TCanvas
    {
        readonly TMetafile FMetafile;
        readonly Bitmap FPicture;

        public TMetafileCanvas(TMetafile AMetafile, [HDC] uint ReferenceDevice)
        {
            FMetafile = AMetafile;
            FPicture = NewSurface(Math.Max(AMetafile.Width, 1), Math.Max(AMetafile.Height, 1), Color.White);
        }

        protected internal override void CreateHandle()
        {
            SetOwnHandle(GdiHandles.CreateBitmapDC(FPicture));
        }

        public override void Free()
        {
            base.Free();
            FMetafile.SetPicture(FPicture);
        }

        static Bitmap NewSurface(int w, int h, Color c) { return TGraphic.NewSurface(w, h, c); }
    }

    /// <summary>A JPEG picture: reads any picture System.Drawing reads, writes JPEG at CompressionQuality.</summary>
    public partial class TJPEGImage : TGraphic
    {
        Bitmap FImage;
        int FQuality = 90;

        public override bool Empty { get { return FImage == null; } }
        /// <summary>
        /// Setting Width or Height is ignored here, unlike the VCL's TJPEGImage, which raises an
        /// error because a JPEG image's size cannot be changed.
        /// </summary>
        public override int Width { get { return FImage == null ? 0 : FImage.Width; } set { } }
        public override int Height { get { return FImage == null ? 0 : FImage.Height; } set { } }

        /// <summary>1 (smallest file) to 100 (best picture).</summary>
        public int CompressionQuality { get { return FQuality; } set { FQuality = Math.Max(1, Math.Min(100, value)); } }

        protected internal override void Draw(TCanvas ACanvas, TRect Rect)
        {
            if (FImage != null) ACanvas.DrawImage(FImage, Rect, null);
        }

        public override void Assign(MarshalByRefObject Source)
        {
            if (Source == null) { FImage = null; return; }
            TJPEGImage j = Source as TJPEGImage;
            if (j != null) { FImage = j.FImage == null ? null : (Bitmap)j.FImage.Clone(); FQuality = j.FQuality; return; }
            TGraphic g = Source as TGraphic;
            if (g == null) throw new InvalidCastException("Cannot assign a " + Source.GetType().Name + " to a TJPEGImage");
            TBitmap b = new TBitmap();
            b.Assign(g);
            FImage = b.Image == null ? null : (Bitmap)b.Image.Clone();
            b.Free();
        }

        internal override void Load(byte[] data)
        {
            // Any format System.Drawing reads is accepted here and flattened onto white. The VCL's
            // TJPEGImage reads only JPEG data and raises an error on other formats.
            using (MemoryStream m = new MemoryStream(data))
            using (Image image = System.Drawing.Image.FromStream(m))
                FImage = Opaque(image);
        }

        internal override byte[] Save()
        {
            if (FImage == null) return new byte[0];
            ImageCodecInfo codec = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid);
            using (EncoderParameters ps = new EncoderParameters(1))
            using (Bitmap rgb = FImage.Clone(new Rectangle(0, 0, FImage.Width, FImage.Height), System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            using (MemoryStream m = new MemoryStream())
            {
                ps.Param[0] = new EncoderParameter(Encoder.Quality, (long)FQuality);
                rgb.Save(m, codec, ps);
                return m.ToArray();
            }
        }
    }

    /// <summary>Holds one picture of any graphic class, made from a file by its extension.</summary>
    public partial class TPicture : MarshalByRefObject
    {
        TGraphic FGraphic;

        public TGraphic Graphic
        {
            get { return FGraphic; }
            set
            {
                if (value == null) { FGraphic = null; return; }
                TGraphic copy = (TGraphic)Activator.CreateInstance(value.GetType());
                copy.Assign(value);
                FGraphic = copy;
            }
        }

        /// <summary>The picture as a bitmap; a picture of another kind is replaced by an empty bitmap.</summary>
        public TBitmap Bitmap
        {
            get { if (!(FGraphic is TBitmap)) FGraphic = new TBitmap(); return (TBitmap)FGraphic; }
            set { Graphic = value; }
        }

        public TIcon Icon
        {
            get { if (!(FGraphic is TIcon)) FGraphic = new TIcon(); return (TIcon)FGraphic; }
            set { Graphic = value; }
        }

        public int Width { get { return FGraphic == null ? 0 : FGraphic.Width; } }
        public int Height { get { return FGraphic == null ? 0 : FGraphic.Height; } }

        public void LoadFromFile(string Filename)
        {
            string ext = Path.GetExtension(Filename).TrimStart('.').ToLowerInvariant();
            Type kind = Units.Graphics.FileFormats.Find(f => f.Key == ext).Value.Value;
            // An unknown extension raises InvalidOperationException here, where the VCL's TPicture
            // raises EInvalidGraphic.
            if (kind == null) throw new InvalidOperationException("Unknown picture file extension (." + ext + ")");
            TGraphic g = (TGraphic)Activator.CreateInstance(kind);
            g.LoadFromFile(Filename);
            FGraphic = g;
        }

        public void SaveToFile(string Filename)
        {
            if (FGraphic != null) FGraphic.SaveToFile(Filename);
        }

        public void Assign(MarshalByRefObject Source)
        {
            TPicture p = Source as TPicture;
            if (p != null) Graphic = p.FGraphic;
            else if (Source == null || Source is TGraphic) Graphic = (TGraphic)Source;
            else throw new InvalidCastException("Cannot assign a " + Source.GetType().Name + " to a TPicture");
        }

        public void Free()
        {
            if (FGraphic != null) FGraphic.Free();
            FGraphic = null;
        }
    }

    /// <summary>Device-independent bitmaps as Windows stores them: bottom-up rows padded to
    /// four bytes, after a BITMAPINFOHEADER (and, in a .bmp file, a BITMAPFILEHEADER).</summary>
    static class Dib
    {
        public static unsafe byte[] Packed(Bitmap image, int bits)
        {
            int w = image.Width, h = image.Height, bpp = bits / 8, stride = (w * bpp + 3) & ~3;
            byte[] r = new byte[40 + stride * h];
            using (MemoryStream m = new MemoryStream(r))
            using (BinaryWriter o = new BinaryWriter(m))
            {
                o.Write(40); o.Write(w); o.Write(h); o.Write((short)1); o.Write((short)bits);
                o.Write(0); o.Write(stride * h); o.Write(3780); o.Write(3780); o.Write(0); o.Write(0);
            }
            BitmapData d = image.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            try
            {
                for (int y = 0; y < h; y++)
                {
                    byte* row = (byte*)d.Scan0 + (h - 1 - y) * d.Stride;
                    int at = 40 + y * stride;
                    for (int x = 0; x < w; x++, at += bpp)
                    {
                        r[at] = row[x * 4]; r[at + 1] = row[x * 4 + 1]; r[at + 2] = row[x * 4 + 2];
                        if (bpp == 4) r[at + 3] = 0;
                    }
                }
            }
            finally { image.UnlockBits(d); }
            return r;
        }

        public static byte[] File(Bitmap image, int bits)
        {
            byte[] dib = Packed(image, bits);
            byte[] r = new byte[14 + dib.Length];
            r[0] = (byte)'B'; r[1] = (byte)'M';
            BitConverter.GetBytes(r.Length).CopyTo(r, 2);
            BitConverter.GetBytes(54).CopyTo(r, 10);
            dib.CopyTo(r, 14);
            return r;
        }

        /// <summary>Reads a packed DIB (24 or 32 bits, uncompressed) at the offset.</summary>
        public static Bitmap Read(byte[] data, int at)
        {
            int w = BitConverter.ToInt32(data, at + 4), h = BitConverter.ToInt32(data, at + 8);
            int bits = BitConverter.ToInt16(data, at + 14), bpp = bits / 8;
            bool bottomUp = h > 0;
            h = Math.Abs(h);
            int stride = (w * bpp + 3) & ~3, start = at + BitConverter.ToInt32(data, at);
            Bitmap b = TGraphic.NewSurface(w, h, Color.White);
            for (int y = 0; y < h; y++)
            {
                int row = start + (bottomUp ? h - 1 - y : y) * stride;
                for (int x = 0; x < w; x++)
                {
                    int p = row + x * bpp;
                    b.SetPixel(x, y, Color.FromArgb(data[p + 2], data[p + 1], data[p]));
                }
            }
            return b;
        }
    }

    /// <summary>Whole-picture reads and writes on the framework's streams.</summary>
    static class StreamBytes
    {
        public static byte[] ReadRest(TStream Stream)
        {
            byte[] data = new byte[Stream.Length - Stream.Position];
            for (int at = 0, n; at < data.Length; at += n)
                if ((n = Stream.Read(data, at, data.Length - at)) <= 0) throw new EndOfStreamException();
            return data;
        }

        public static void Write(TStream Stream, byte[] data)
        {
            Stream.Write(data, 0, data.Length);
        }
    }
}
