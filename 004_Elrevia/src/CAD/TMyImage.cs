/*
 * Represents a drawing shape that shows a bitmap inside a four-corner rectangle on a
 * DrawingCanvas. Setting the bitmap resizes the corners to the bitmap's pixel size. Draw renders a
 * filtered, flipped and rotated copy clipped to the zoomed corners, or a gray crossed box when no
 * bitmap is loaded. SaveToStream and LoadFromStream keep the image fields in one fixed order after
 * the base shape data, and ImageFactory creates instances for a canvas.
 */
using Elrevia.Delphi;
using Elrevia.Vcl;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CAD
{
	[Elrevia.Delphi.TUnitName("CAD")]
	public class TMyImage : TMyRectangle
	{
		internal TBitmap FBitmap;

		internal bool FBorder;

		internal int FBrightness;

		internal int FContrast;

		internal bool FGrayScale;

		internal bool FTransparent;

		internal TBitmap MyRotatedBitmap;

		/// <summary>
		/// Converts the incoming bitmap to 24-bit, copies it, then moves corners 1 to 3 so the
		/// shape matches the bitmap's size measured from corner 0. For example, corner 0 at (10,20)
		/// with a 100x50 bitmap gives (110,20), (110,70) and (10,70). A null value is still passed
		/// to Assign, but the corners are left unchanged.
		/// </summary>
		internal void SetBitmap([In] TBitmap Value)
		{
			if (Value != null)
			{
				Value.PixelFormat = TPixelFormat.pf24bit;
			}
			FBitmap.Assign(Value);
			if (Value == null)
			{
				return;
			}
			ThePoints[1].X = (float)((double)ThePoints[0].X + (double)Value.Width);
			ThePoints[1].Y = ThePoints[0].Y;
			ThePoints[2].X = (float)((double)ThePoints[0].X + (double)Value.Width);
			ThePoints[2].Y = (float)((double)ThePoints[0].Y + (double)Value.Height);
			ThePoints[3].X = ThePoints[0].X;
			ThePoints[3].Y = (float)((double)ThePoints[0].Y + (double)Value.Height);
		}

		internal void SetBorder(bool Value)
		{
			FBorder = Value;
		}

		/// <summary>
		/// Values outside -255..255 are ignored and the previous value is kept, so setting 300
		/// leaves FBrightness as it was.
		/// </summary>
		internal void SetBrightness(int Value)
		{
			if ((Value >= -255) ? (Value <= 255) : false)
			{
				FBrightness = Value;
			}
		}

		/// <summary>
		/// Uses the same -255..255 range check as SetBrightness; a value outside it is dropped
		/// without notice.
		/// </summary>
		internal void SetContrast(int Value)
		{
			if ((Value >= -255) ? (Value <= 255) : false)
			{
				FContrast = Value;
			}
		}

		internal void SetGrayScale(bool Value)
		{
			FGrayScale = Value;
		}

		/// <summary>
		/// Auto mode is set only when turning transparency on; turning it off leaves the bitmap's
		/// mode as it was.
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

		internal override void SizeChangeValue(TMyPoint FromP, TMyPoint ToP)
		{
			base.SizeChangeValue(FromP, ToP);
		}

		public TMyImage(DrawingCanvas AOwner) : base(AOwner)
		{
			FBitmap = new TBitmap();
			FTransparent = false;
			FBorder = false;
			FGrayScale = false;
			FBrightness = 0;
			FContrast = 0;
		}

		/// <summary>
		/// Disposed_ guards against freeing the bitmap and disposing the base twice.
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

		/// <summary>
		/// The exact runtime type name is compared, so a source of any type not named TMyImage gets
		/// only the base shape fields copied.
		/// </summary>
		public override void AssignAShape(TMyShape Source)
		{
			base.AssignAShape(Source);
			if (Source != null && Source.GetType().Name == "TMyImage")
			{
				FBitmap.Assign(((TMyImage)Source).FBitmap);
				FTransparent = ((TMyImage)Source).Transparent;
				FBorder = ((TMyImage)Source).FBorder;
				FBrightness = ((TMyImage)Source).FBrightness;
				FContrast = ((TMyImage)Source).Contrast;
				FGrayScale = ((TMyImage)Source).FGrayScale;
			}
		}

		/// <summary>
		/// Converts each corner to rounded, zoomed integer points first, because both the
		/// placeholder lines and the clipping region use them.
		/// </summary>
		public override void Draw(TCanvas MyCanvas)
		{
			int pointsCount = GetPointsCount();
			TPoint[] points = new TPoint[Math.Max(pointsCount, 0)];
			for (int index = 0; index < pointsCount; index++)
			{
				points[index].X = (int)Math.Round((double)GetPointInZoom(index).X);
				points[index].Y = (int)Math.Round((double)GetPointInZoom(index).Y);
			}
			CAD.Units.CAD.SetDrawShapeMode(this, MyCanvas);
			// With no image, draws the outline plus both diagonals as a gray placeholder.
			if (FBitmap.Empty)
			{
				MyCanvas.Pen.Color = TColor.clGray;
				MyCanvas.Pen.Width = 1;
				MyCanvas.MoveTo(points[0].X, points[0].Y);
				MyCanvas.LineTo(points[1].X, points[1].Y);
				MyCanvas.LineTo(points[2].X, points[2].Y);
				MyCanvas.LineTo(points[3].X, points[3].Y);
				MyCanvas.LineTo(points[0].X, points[0].Y);
				MyCanvas.MoveTo(points[0].X, points[0].Y);
				MyCanvas.LineTo(points[2].X, points[2].Y);
				MyCanvas.MoveTo(points[1].X, points[1].Y);
				MyCanvas.LineTo(points[3].X, points[3].Y);
			}
			else
			{
				// Filters a copy so FBitmap stays unchanged; the steps run in order: grayscale,
				// contrast, brightness, then flip, and rotation comes last at the zoomed width and
				// height.
				TBitmap bitmap = new TBitmap();
				bitmap.Assign(FBitmap);
				CAD.Units.CAD.GrayScaleBitmap(ref bitmap, FGrayScale);
				CAD.Units.CAD.AdjustContrastBitmap(ref bitmap, FContrast);
				CAD.Units.CAD.AdjustBrightBitmap(ref bitmap, FBrightness);
				CAD.Units.CAD.FlipReverseCopyRect(ref bitmap, FIsFlipHorz, FIsFlipVert);
				MyRotatedBitmap = CAD.Units.CAD.RotImage(bitmap, FAngle, (int)Math.Round(GetMyWidth() * ((DrawingCanvas)Owner).Zoom), (int)Math.Round(GetMyHeight() * ((DrawingCanvas)Owner).Zoom));
				// The fill mode value 2 is the Win32 winding mode; the region clips the rotated
				// image to the shape's corners.
				uint region = Elrevia.Vcl.Units.Windows.CreatePolygonRgn(points, GetPointsCount(), 2);
				Elrevia.Vcl.Units.Windows.SelectClipRgn(MyCanvas.Handle, region);
				if (MyRotatedBitmap != null)
				{
					MyCanvas.Draw((int)Math.Round((double)ZoomedValuePt(GetLeftTop()).X), (int)Math.Round((double)ZoomedValuePt(GetLeftTop()).Y), MyRotatedBitmap);
				}
				// The region is deleted and clipping is cleared before the border and info are
				// drawn, so those are not clipped.
				Elrevia.Vcl.Units.Windows.DeleteObject(region);
				Elrevia.Vcl.Units.Windows.SelectClipRgn(MyCanvas.Handle, 0u);
				bitmap.Free();
				MyRotatedBitmap.Free();
				// The base rectangle draws the outline over the image only when Border is set.
				if (FBorder)
				{
					base.Draw(MyCanvas);
				}
			}
			DrawInfo(MyCanvas);
		}

		/// <summary>
		/// Reads fields in the same order that SaveToStream writes them: base data, bitmap,
		/// transparent byte, border byte, grayscale byte, then brightness and contrast as 4-byte
		/// integers.
		/// </summary>
		public override void LoadFromStream(TStream AStream)
		{
			base.LoadFromStream(AStream);
			byte value = 0;
			int value2 = 0;
			TBitmap aBitmap = null;
			((DrawingCanvas)Owner).ReadBitmapBuffer(AStream, ref aBitmap);
			if (aBitmap != null)
			{
				FBitmap.Assign(aBitmap);
				aBitmap.Free();
			}
			AStream.ReadBuffer(ref value, 1);
			FTransparent = (value != 0);
			if (FBitmap != null)
			{
				// Any error from applying transparency to the loaded bitmap is ignored.
				try
				{
					FBitmap.Transparent = FTransparent;
				}
				catch (Exception)
				{
				}
			}
			// The border byte is read only for these four file version strings; for other versions
			// FBorder keeps its current value.
			if ((((DrawingCanvas)Owner).DiskFileVersion == "XP.7") || (((DrawingCanvas)Owner).DiskFileVersion == "XP.8") || (((DrawingCanvas)Owner).DiskFileVersion == "XP.9") || (((DrawingCanvas)Owner).DiskFileVersion == "XP.a"))
			{
				AStream.ReadBuffer(ref value, 1);
				FBorder = (value != 0);
			}
			// The grayscale, brightness and contrast fields are read only for the trimmed versions
			// "XP.9" and "XP.a".
			if ((Elrevia.Vcl.Units.SysUtils.Trim(((DrawingCanvas)Owner).FDiskFileVersion) == "XP.9") || (Elrevia.Vcl.Units.SysUtils.Trim(((DrawingCanvas)Owner).FDiskFileVersion) == "XP.a"))
			{
				AStream.ReadBuffer(ref value, 1);
				FGrayScale = (value != 0);
				AStream.ReadBuffer(ref value2, 4);
				FBrightness = value2;
				AStream.ReadBuffer(ref value2, 4);
				FContrast = value2;
			}
		}

		/// <summary>
		/// Writes every image field for each save, with no version check.
		/// </summary>
		public override void SaveToStream(TStream AStream)
		{
			base.SaveToStream(AStream);
			((DrawingCanvas)Owner).WriteBitmapBuffer(AStream, FBitmap);
			byte value = (byte)(FTransparent ? 1 : 0);
			AStream.WriteBuffer(value, 1);
			value = (byte)(FBorder ? 1 : 0);
			AStream.WriteBuffer(value, 1);
			value = (byte)(FGrayScale ? 1 : 0);
			AStream.WriteBuffer(value, 1);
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
			[param: In]
			set
			{
				SetBitmap(value);
			}
		}

		[Browsable(true)]
		[DefaultValue((short)0)]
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
			[param: In]
			set
			{
				SetTransparent(value);
			}
		}

		/// <summary>
		/// Runs the CAD unit's class constructor before TMyImage is used.
		/// </summary>
		static TMyImage()
		{
			RuntimeHelpers.RunClassConstructor(typeof(CAD.Units.CAD).TypeHandle);
		}

		[ComVisible(false)]
		[CLSCompliant(false)]
		public class ImageFactory : TMyRectangle.RectangleFactory
		{
			public static ImageFactory Instance27;

			public ImageFactory()
			{
				FInstanceTypeHandle = typeof(TMyImage).TypeHandle;
				FClassParent = TMyRectangle.RectangleFactory.Instance;
			}

			static ImageFactory()
			{
				Instance27 = new ImageFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TMyImage).TypeHandle);
			}

			/// <summary>
			/// Returns a new TMyImage owned by the given canvas, with no bitmap and all effects
			/// off.
			/// </summary>
			public override object CreateShape(DrawingCanvas AOwner)
			{
				object result = new TMyImage(AOwner);
				return result;
			}
		}
	}
}
