/*
 * Holds a text shape on a four-corner rectangle. Its lines live in a TStringList that the shape
 * creates and frees. The flips reorder the corner points so the rectangle keeps its corner order,
 * and reCaclpoints resizes the rectangle to the measured text while allowing for rotation. The
 * stream holds base data, border and solid flags, the line list, and then the alignments and word
 * wrap. Loading reads that text block only when the owner's DiskFileVersion matches a fixed
 * string.
 */
using System;
using System.Runtime.InteropServices;
using Elrevia.Vcl;
using Elrevia.Delphi;
using Elrevia.Delphi.Units;

namespace CAD
{
	public partial class TMyText : TMyRectangle
	{
		internal void  SetHAlignment(TAlignment Value)
		{
			FHAlignment = Value;
		}
		
		internal void  SetIsBorder([In()] bool Value)
		{
			FIsBorder = Value;
		}
		
		internal void  SetIsSolid(bool Value)
		{
			FIsSolid = Value;
		}
		
		internal void  SetVAlignment(TVAlignment Value)
		{
			FVAlignment = Value;
		}
		
		internal void  SetWordWrap(bool Value)
		{
			FWordWrap = Value;
		}
		
		/// <summary>
		/// Defaults: no border, solid fill, centred both ways, word wrap on, and an empty line
		/// list.
		/// </summary>
		public TMyText(TMyCAD AOwner)
			: base(AOwner)
		{
			
			FIsBorder = false;
			FIsSolid = true;
			FHAlignment = TAlignment.taCenter;
			FVAlignment = TVAlignment.vaMiddle;
			FLines = new TStringList();
			FWordWrap = true;
		}
		
		/// <summary>
		/// Disposed_ guards against freeing FLines twice when Dispose is called more than once.
		/// </summary>
		public override void  Dispose()
		{
			if (!Disposed_)
			{
				FLines.Free();
				
				base.Dispose();
                Disposed_ = true;
			}
		}
		
		/// <summary>
		/// Swaps corners 0↔1 and 2↔3 after the base flip. A nonzero angle gains π, so 0.5 becomes
		/// about 3.6416, while an unrotated text stays at 0.
		/// </summary>
		public override void  FlipHoriz()
		{
			TMyPoint tP;
			
			base.FlipHoriz();
			tP = GetPoint(0);
			SetPoint(0, GetPoint(1));
			SetPoint(1, tP);
			
			tP = GetPoint(2);
			SetPoint(2,GetPoint(3));
			SetPoint(3,tP);
			
			if (FAngle != 0)
			{
				 FAngle = (float) (Math.PI+FAngle);
			}
		}
		
		/// <summary>
		/// Swaps corners 0↔3 and 1↔2. A nonzero angle gains 2π, so 0.5 becomes about 6.7832.
		/// </summary>
		public override void  FlipVert()
		{
			TMyPoint tP;
			
			base.FlipVert();
			
		    tP = GetPoint(0);
			SetPoint(0, GetPoint(3));
			SetPoint(3, tP);
			
			tP = GetPoint(1);
			SetPoint(1, GetPoint(2)) ;
			SetPoint(2, tP);
			
			if (FAngle != 0)
			{
				FAngle = (float) (FAngle + Math.PI*2);
			}
		}

		public override string GetInfo()
		{
			string result = default(string);
			result = Info;
			
			return result;
		}
		
		/// <summary>
		/// Border and solid flags are always read. Lines, alignments and word wrap are read only
		/// for the matching DiskFileVersion; otherwise they keep their current values. Loaded lines
		/// are appended to FLines.
		/// </summary>
		public override void  LoadFromStream(TStream AStream)
		{
			int i, tempFor1;
			uint TextLen = default(uint);
			int LineLen = default(int);
			byte b = default(byte);
			base.LoadFromStream(AStream);
			AStream.ReadBuffer(ref  b, 1);
			FIsBorder = b != 0;
			AStream.ReadBuffer(ref  b, 1);
			FIsSolid = b != 0;
			if (string.CompareOrdinal(((TMyCAD) Owner).DiskFileVersion, "XP.a") == 0)
			{
				AStream.ReadBuffer(ref  TextLen, 4);
				tempFor1 = (int) TextLen - 1;
				for (i = 0; i <= tempFor1; i++)
				{
					AStream.ReadBuffer(ref  LineLen, 4);
					FLines.Add(CAD.Units.CAD.ReadStrBuffer(AStream, LineLen));
				}
				AStream.ReadBuffer(ref  b, 1);
				FVAlignment = (TVAlignment) b;
				AStream.ReadBuffer(ref  b, 1);
				FHAlignment = (TAlignment) b;
				AStream.ReadBuffer(ref  b, 1);
                FWordWrap = b != 0;
			}
		}

		/// <summary>
		/// A rotated text is first turned back about its centre, so the width and height can be
		/// applied along the axes. It is rotated by the same angle afterwards. The width and height
		/// come from measuring Info, not Lines. For example, corner 0 at (10,20) with a size of
		/// 50×12 gives corners (60,20), (60,32) and (10,32).
		/// </summary>
		public void reCaclpoints(TCanvas MyCanvas)
		{
			float ConnerAngle = 0;
			if (FAngle != 0)
			{
				ConnerAngle = FAngle;
				RotateChangeValueByAngle(GetCenterPoint(), -ConnerAngle);
			}
			ThePoints[1].X = checked((float) (ThePoints[0].X + CAD.Units.CAD.GetTextWidthHeight(MyCanvas, Info, FFont, ConnerAngle, 1).X));
			ThePoints[1].Y = ThePoints[0].Y;
			ThePoints[2].X = ThePoints[1].X;
			ThePoints[2].Y = checked((float) (ThePoints[0].Y + CAD.Units.CAD.GetTextWidthHeight(MyCanvas, Info, FFont, ConnerAngle, 1).Y));
			ThePoints[3].X = ThePoints[0].X;
			ThePoints[3].Y = ThePoints[2].Y;
			if (FAngle != 0)
				RotateChangeValueByAngle(GetCenterPoint(), ConnerAngle);
			CenterPoint = ComputeCenterPoint();
		}

		/// <summary>
		/// Each line is stored as a 4-byte length followed by its characters. The count is written
		/// first, so the loader knows how many pairs follow.
		/// </summary>
		public override void  SaveToStream(TStream AStream)
		{
			int i;
			byte b;
			int tempFor1;
			int LineLen;
			base.SaveToStream(AStream);
			b = FIsBorder ? (byte) 1 : (byte) 0;
			AStream.WriteBuffer(b, 1);
			b = FIsSolid ? (byte) 1 : (byte) 0;
			AStream.WriteBuffer(b, 1);
			i = FLines.Count;
			AStream.WriteBuffer(i, 4);
			tempFor1 = FLines.Count - 1;
			for (i = 0; i <= tempFor1; i++)
			{
				// A null line is written with length 0.
				LineLen = FLines[i] == null ? 0 : FLines[i].Length;
				AStream.WriteBuffer(LineLen, 4);
				((TMyCAD) Owner).WriteStrBuffer(AStream, FLines[i], LineLen);
			}
			b = (byte) FVAlignment;
			AStream.WriteBuffer(b, 1);
			b = (byte) FHAlignment;
			AStream.WriteBuffer(b, 1);
			b = FWordWrap ? (byte) 1 : (byte) 0;
			AStream.WriteBuffer(b, 1);
		}
		
		/// <summary>
		/// Assigning a text to itself does nothing. The line contents are copied into the existing
		/// list rather than sharing the source's list.
		/// </summary>
		public override void  AssignAShape(TMyShape Source)
		{
			if (!(this.Equals(Source)))
			{
				base.AssignAShape(Source);
				this.IsBorder = ((TMyText) Source).IsBorder;
				this.IsSolid = ((TMyText) Source).IsSolid;
				this.Lines.Assign(((TMyText) Source).Lines);
				this.FHAlignment = ((TMyText) Source).HAlignment;
				this.FVAlignment = ((TMyText) Source).VAlignment;
			}
		}
		
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DefaultValue((short) 2)]
		public TAlignment HAlignment
		{
			get
			{
                TAlignment result = FHAlignment;
				return result;
			}
			set
			{
				SetHAlignment(value);
			}
		}
		[System.ComponentModel.DefaultValue((short) 0)]
		[System.ComponentModel.Browsable(true)]
		public bool IsBorder
		{
			get
			{
                bool result = FIsBorder;
				return result;
			}
			set
			{
				SetIsBorder(value);
			}
		}
		
		[System.ComponentModel.Browsable(true)]
		public bool IsSolid
		{
			get
			{
                bool result = FIsSolid;
				return result;
			}
			set
			{
				SetIsSolid(value);
			}
		}
		
		/// <summary>
		/// The setter replaces the list reference. Dispose frees whichever list is held at that
		/// time.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public TStrings Lines
		{
			get
			{
                TStrings result = FLines;
				return result;
			}
			set
			{
				FLines = value;
			}
		}
		[System.ComponentModel.DefaultValue((short) 1)]
		[System.ComponentModel.Browsable(true)]
		public TVAlignment VAlignment
		{
			get
			{
                TVAlignment result = FVAlignment;
				return result;
			}
			set
			{
				SetVAlignment(value);
			}
		}
		[System.ComponentModel.DefaultValue((short) (-1))]
		[System.ComponentModel.Browsable(true)]
		public bool WordWrap
		{
			get
			{
                bool result = FWordWrap;
				return result;
			}
			set
			{
				SetWordWrap(value);
			}
		}
		/// <summary>
		/// Class-reference object for TMyText. Its static constructor creates Instance, and
		/// CreateShape returns a new TMyText for the owner.
		/// </summary>
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public class TextClassInfo:TMyRectangle.ClassFactory {
			public static TextClassInfo Instance;

			public TextClassInfo(): base()
			{
				FInstanceTypeHandle = typeof(TMyText).TypeHandle;
				FClassParent = TMyRectangle.ClassFactory.db;
			}
			
			static TextClassInfo()
			{
				Instance = new TMyText.TextClassInfo();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof( TMyText).TypeHandle);
			}
			
			public override object CreateShape(TMyCAD AOwner)
			{
				object result = new TMyText(AOwner);
				return result;
			}
		}
		
		/// <summary>
		/// Forces the CAD unit's static initialisation before TMyText is used.
		/// </summary>
		static TMyText()
		{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof( CAD.Units.CAD).TypeHandle);
		}
	}
}
