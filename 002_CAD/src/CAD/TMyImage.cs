/*
 * Represents a rectangle shape that holds a bitmap plus display settings: transparency, border,
 * grayscale, brightness and contrast. Assigning a bitmap resizes the shape's four corner points to
 * the bitmap's pixel size, keeping point 0 fixed. Drawing works on a copy of the bitmap: it
 * applies the filters, flips and rotates the copy to the zoomed size, and clips it to the shape's
 * polygon. When there is no bitmap, a gray crossed box is drawn instead. Saving appends the bitmap
 * and its settings after the base shape data. A nested factory builds instances for the shape
 * system.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Delphi.Units;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using CAD.Units;

namespace CAD
{
    [TUnitNameAttribute("CAD")]
    public partial class TMyImage : TMyRectangle
    {
        /// <summary>
        /// Forces the incoming bitmap to 24-bit, which changes the caller's object, then copies it.
        /// The corners are laid out axis-aligned from point 0. For example, point 0 at (10,20) with
        /// a 100x50 bitmap gives (110,20), (110,70) and (10,70).
        /// </summary>
        internal void SetBitmap([In] TBitmap Value)
        {
            if (Value != null)
            {
                Value.PixelFormat = TPixelFormat.pf24bit;
            }
            FBitmap.Assign(Value);
            ThePoints[1].X = (float)((double)ThePoints[0].X + (double)FBitmap.Width);
            ThePoints[1].Y = ThePoints[0].Y;
            ThePoints[2].X = (float)((double)ThePoints[0].X + (double)FBitmap.Width);
            ThePoints[2].Y = (float)((double)ThePoints[0].Y + (double)FBitmap.Height);
            ThePoints[3].X = ThePoints[0].X;
            ThePoints[3].Y = (float)((double)ThePoints[0].Y + (double)FBitmap.Height);
        }

        internal void SetBorder(bool Value)
        {
            FBorder = Value;
        }

        /// <summary>
        /// Values outside -255..255 are ignored without error and the previous value is kept, so
        /// setting 300 changes nothing.
        /// </summary>
        internal void SetBrightness(int Value)
        {
            if (Value >= -255 && Value <= 255)
            {
                FBrightness = Value;
            }
        }

        /// <summary>
        /// Uses the same -255..255 range as brightness; out-of-range values are dropped.
        /// </summary>
        internal void SetContrast(int Value)
        {
            if (Value >= -255 && Value <= 255)
            {
                FContrast = Value;
            }
        }

        internal void SetGrayScale(bool Value)
        {
            FGrayScale = Value;
        }

        /// <summary>
        /// Mirrors the flag onto the stored bitmap. Turning it off does not reset TransparentMode.
        /// </summary>
        internal void SetTransparent([In] bool Value)
        {
            FTransparent = Value;
            FBitmap.Transparent = Value;
            if (Value)
            {
                FBitmap.TransparentMode = TTransparentMode.tmAuto;
            }
        }

        /// <summary>
        /// Only defers to the rectangle behaviour; the bitmap is not rescaled here, but Draw
        /// stretches it to the current size.
        /// </summary>
        internal override void SizeChangeValue(TMyPoint FromP, TMyPoint ToP)
        {
            base.SizeChangeValue(FromP, ToP);
        }

        public TMyImage(TMyCAD AOwner)
          : base(AOwner)
        {
            FBitmap = new TBitmap();
            FTransparent = false;
            FBorder = false;
            FGrayScale = false;
            FBrightness = 0;
            FContrast = 0;
        }

        /// <summary>
        /// The Disposed_ guard makes repeated calls do nothing. The owned bitmap is freed before
        /// base cleanup.
        /// </summary>
        public override void Dispose()
        {
            if (!Disposed_)
            {
                if (FBitmap != null)
                {
                    FBitmap.Free();
                }
                base.Dispose();
                Disposed_ = true;
            }
        }

        public override void AssignAShape(TMyShape Source)
        {
            base.AssignAShape(Source);
            // Matches the exact runtime type name, so a class derived from TMyImage does not get
            // its image settings copied. Assign gives this shape its own bitmap copy.
            if (string.CompareOrdinal(Source.GetType().Name, "TMyImage") == 0)
            {
                FBitmap.Assign(((TMyImage)Source).FBitmap);
                FTransparent = ((TMyImage)Source).Transparent;
                FBorder = ((TMyImage)Source).FBorder;
                FBrightness = ((TMyImage)Source).FBrightness;
                FContrast = ((TMyImage)Source).Contrast;
                FGrayScale = ((TMyImage)Source).FGrayScale;
            }
        }

        public override void Draw(TCanvas MyCanvas)
        {
            int count = GetPointsCount();
            // A negative count is clamped to an empty array; the corners are rounded to integer
            // canvas coordinates.
            TPoint[] Points = new TPoint[count < 0 ? 0 : count];
            for (int index = 0; index < count; index++)
            {
                Points[index].X = (int)Math.Round(GetPointInZoom(index).X);
                Points[index].Y = (int)Math.Round(GetPointInZoom(index).Y);
            }
            CAD.Units.CAD.SetDrawShapeMode(this, MyCanvas);
            // The placeholder draws the outline through corners 0-1-2-3 and then both diagonals,
            // so it needs at least four points.
            if (FBitmap.Empty)
            {
                MyCanvas.Pen.Color = Graphics.clGray;
                MyCanvas.Pen.Width = 1;
                MyCanvas.MoveTo(Points[0].X, Points[0].Y);
                MyCanvas.LineTo(Points[1].X, Points[1].Y);
                MyCanvas.LineTo(Points[2].X, Points[2].Y);
                MyCanvas.LineTo(Points[3].X, Points[3].Y);
                MyCanvas.LineTo(Points[0].X, Points[0].Y);
                MyCanvas.MoveTo(Points[0].X, Points[0].Y);
                MyCanvas.LineTo(Points[2].X, Points[2].Y);
                MyCanvas.MoveTo(Points[1].X, Points[1].Y);
                MyCanvas.LineTo(Points[3].X, Points[3].Y);
            }
            else
            {
                // The filters run on a temporary copy so the stored bitmap is never altered. They
                // apply in order: grayscale, contrast, brightness, flip, then rotation to the
                // zoomed width and height.
                TBitmap Img = new TBitmap();
                Img.Assign(FBitmap);
                CAD.Units.CAD.GrayScaleBitmap(ref Img, FGrayScale);
                CAD.Units.CAD.AdjustContrastBitmap(ref Img, FContrast);
                CAD.Units.CAD.AdjustBrightBitmap(ref Img, FBrightness);
                CAD.Units.CAD.FlipReverseCopyRect(ref Img, FIsFlipHorz, FIsFlipVert);
                MyRotatedBitmap = CAD.Units.CAD.RotImage(Img, FAngle, (int)Math.Round(GetMyWidth() * ((TMyCAD)Owner).Zoom), (int)Math.Round(GetMyHeight() * ((TMyCAD)Owner).Zoom));
                // Clipping to the zoomed corner polygon keeps the rotated image's bounding box
                // from painting outside the shape.
                uint Region = Windows.CreatePolygonRgn(Points, GetPointsCount(), 2);
                Windows.SelectClipRgn(MyCanvas.Handle, Region);
                if (MyRotatedBitmap != null)
                {
                    TMyPoint LeftTop = ZoomedValuePt(GetLeftTop());
                    MyCanvas.Draw((int)Math.Round(LeftTop.X), (int)Math.Round(LeftTop.Y), MyRotatedBitmap);
                }
                // The region is deleted and the clip is cleared with 0, so later drawing on the
                // same canvas is not clipped.
                Windows.DeleteObject(Region);
                Windows.SelectClipRgn(MyCanvas.Handle, 0U);
                // Both temporary bitmaps are created and freed on every draw.
                Img.Free();
                MyRotatedBitmap.Free();
                // The border comes from the base rectangle and is drawn after the image, so it
                // sits on top.
                if (FBorder)
                {
                    base.Draw(MyCanvas);
                }
            }
            // Info is drawn whether or not a bitmap is present.
            DrawInfo(MyCanvas);
        }

        public override void SaveToStream(TStream AStream)
        {
            // Loading must read fields in this order: base data, bitmap, three one-byte flags,
            // then brightness and contrast as four bytes each, which is 11 bytes after the bitmap.
            base.SaveToStream(AStream);
            ((TMyCAD)Owner).WriteBitmapBuffer(AStream, FBitmap);
            AStream.WriteBuffer((byte)(FTransparent ? 1 : 0), 1);
            AStream.WriteBuffer((byte)(FBorder ? 1 : 0), 1);
            AStream.WriteBuffer((byte)(FGrayScale ? 1 : 0), 1);
            AStream.WriteBuffer(FBrightness, 4);
            AStream.WriteBuffer(FContrast, 4);
        }

        [Browsable(true)]
        public TBitmap Bitmap
        {
            get
            {
                return FBitmap;
            }
            // The setter goes through SetBitmap so the corners follow the new bitmap's size.
            [param: In] set
            {
                SetBitmap(value);
            }
        }

        [DefaultValue((short)0)]
        [Browsable(true)]
        public bool Border
        {
            get
            {
                return FBorder;
            }
            set
            {
                SetBorder(value);
            }
        }

        [Browsable(true)]
        public int Brightness
        {
            get
            {
                return FBrightness;
            }
            // Out-of-range values are silently discarded by SetBrightness.
            set
            {
                SetBrightness(value);
            }
        }

        [Browsable(true)]
        public int Contrast
        {
            get
            {
                return FContrast;
            }
            set
            {
                SetContrast(value);
            }
        }

        [Browsable(true)]
        public bool GrayScale
        {
            get
            {
                return FGrayScale;
            }
            set
            {
                SetGrayScale(value);
            }
        }

        [Browsable(true)]
        public bool Transparent
        {
            get
            {
                return FTransparent;
            }
            [param: In] set
            {
                SetTransparent(value);
            }
        }

        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class MyImageFactory : TMyRectangle.ClassFactory
        {
            /// <summary>
            /// Records TMyImage as the produced type and links the rectangle factory as its parent.
            /// </summary>
            public MyImageFactory()
            {
                FInstanceTypeHandle = typeof(TMyImage).TypeHandle;
                FClassParent = TMyRectangle.ClassFactory.Instance;
            }

            /// <summary>
            /// Creates the shared Instance once, when the class is first used.
            /// </summary>
            static MyImageFactory()
            {
                Instance = new MyImageFactory();
            }

            /// <summary>
            /// Each call returns a new image owned by the given CAD.
            /// </summary>
            public override object CreateShape(TMyCAD AOwner)
            {
                return new TMyImage(AOwner);
            }
        }
    }
}
