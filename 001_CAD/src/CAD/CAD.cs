/*
 * Declares the value types shared by the CAD drawing code. Small records wrap arrays for undo
 * entries, shape number changes, shape id lists, link line geometry and layer lists, alongside a
 * canvas holder and per-edge byte margins. Byte-sized enums name the drawing tools, action states
 * and the arc, arrow, gradient, grid, page, unit and alignment choices. Three delegate types
 * define callbacks for switching to selecting, per-layer operations and pattern building.
 */
using Elrevia.Delphi;
using Elrevia.Delphi.Units;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using CAD.Units;
using TelvaVel.Units;
using System.Runtime.InteropServices;
namespace CAD
{
	/// <summary>
	/// With LayoutKind.Auto the runtime picks field order and padding, so this and the other
	/// records here cannot be passed by layout to unmanaged code or relied on for a fixed binary
	/// format.
	/// </summary>
	[StructLayout(LayoutKind.Auto)]
	internal struct UndoEntry
	{
		#region Fields

		public int MaxSavedUndoRedoId;
		public string action;
		#endregion
	}

	[StructLayout(LayoutKind.Auto)]
	internal struct ShapeRenumbering
	{
		#region Fields

		public int[] OldShapeNo;
		public int[] NewShapeNo;
		#endregion
	}

	[StructLayout(LayoutKind.Auto)]
	internal struct ShapeIdList {
		#region Fields

		public uint[] ShapeIds;
		#endregion
	}

	[StructLayout(LayoutKind.Auto)]
	internal struct ShapeNoChange
	{
		#region Fields

		public int[] OldShapeNo;
		public int[] NewShapeNo;
		#endregion
	}

	[StructLayout(LayoutKind.Auto)]
	internal struct ShapeNoSwap
	{
		#region Fields

		public int[] OldShapeNo;
		public int[] NewShapeNo;
		#endregion
	}

	[StructLayout(LayoutKind.Auto)]
	internal struct LinkLineGeometry
	{
		#region Fields

		public TDirAndPoint[] GlobalDirections;
		public TMyPoint[] LinkLinePts;
		#endregion
	}

	[StructLayout(LayoutKind.Auto)]
	internal struct CanvasHolder
	{
		#region Fields

		public Elrevia.Vcl.TCanvas MyCanvas;
		#endregion
	}

	[StructLayout(LayoutKind.Auto)]
	internal struct EdgeMargins
	{
		#region Fields

		/// <summary>
		/// Each margin is a byte, so a value can only range from 0 to 255.
		/// </summary>
		public byte dRight;
		public byte dLeft;
		public byte dbottom;
		public byte dTop;

		#endregion
	}

	[StructLayout(LayoutKind.Auto)]
	internal struct LayerList
	{
		#region Fields

		public LayerRec[] mLayers;
		#endregion
	}

	public enum TActionTools : byte
	{
		/// <summary>
		/// The numbering differs from TDrawTool: closing is 0 here but SpClose is 15 there, so a
		/// direct cast between the two enums does not map matching tools.
		/// </summary>
		dtClose = 0, dtDrawing = 1, dtSelecting = 2, dtRotateSelecting = 3, dtResizing = 4, dtDragging = 5, dtDraggingTextoutPoint = 6, dtRotating = 7, dtPolylinePolygonPointRemoving = 8, dtPolylinePolygonPointAdding = 9
	}

	public enum TArcMode : byte
	{
		amCircle = 0, amEllipse = 1
	}

	public enum TArcStyle : byte
	{
		asArc = 0, asChord = 1, asSector = 2
	}

	public enum TArrowStyle : byte
	{
		ANone = 0, ALeft = 1, ARight = 2, ADouble = 3
	}

	public enum TBkBitmapMode : byte
	{
		Tiled = 0, Stretch = 1, Center = 2, LeftTop = 3
	}

	public enum TBlockLayerMode : byte
	{
		Merge = 0, Import = 1
	}

	public enum TDragMode : byte
	{
		dgHorz = 0, dgVert = 1, dgBoth = 2
	}

	public enum TDrawTool : byte
	{
		SpLinkLine = 0, SpSelecting = 1, SpRotateSelecting = 2, SpLine = 3, SpRuleLine = 4, SpPolyLine = 5, SpRectangle = 6, SpLinkPoint = 7, SpLineLinkLine = 8, SpEllipse = 9, SpText = 10, SpImage = 11, SpPolygon = 12, SpPolyBezier = 13, SpElliArc = 14, SpClose = 15, SpPolylinePolygonPointRemoving = 16, SpPolylinePolygonPointAdding = 17
	}

	/// <summary>
	/// The subrange attribute limits values to -100..100. Only the two ends are named, and values
	/// in between are valid through casts, which the sbyte base type can hold.
	/// </summary>
	[TInt32SubrangeAttribute(-100, 100, typeof(System.SByte))]
	[TSubrangeAttribute]
	public enum TGradientRotation : sbyte
	{
		MinValue = -100, MaxValue = 100
	}

	[TInt32SubrangeAttribute(-100, 100, typeof(System.SByte))]
	[TSubrangeAttribute]
	public enum TGradientShift : sbyte
	{
		MinValue = -100, MaxValue = 100
	}

	public enum TGradientStyle : byte
	{
		gsRadialC = 0, gsRadialT = 1, gsRadialB = 2, gsRadialL = 3, gsRadialR = 4, gsRadialTL = 5, gsRadialTR = 6, gsRadialBL = 7, gsRadialBR = 8, gsLinearH = 9, gsLinearV = 10, gsReflectedH = 11, gsReflectedV = 12, gsDiagonalLF = 13, gsDiagonalLB = 14, gsDiagonalRF = 15, gsDiagonalRB = 16, gsArrowL = 17, gsArrowR = 18, gsArrowU = 19, gsArrowD = 20, gsDiamond = 21, gsButterfly = 22, gsNone = 23
	}

	public enum TGridType : byte
	{
		gPixel = 0, gLine = 1, gNone = 2
	}

	public enum TLinkLineDrawStyle : byte
	{
		lldsHV = 0, lldsFree = 1
	}

	public enum TLinkLineEndPoint : byte
	{
		llStart = 0, llEnd = 1
	}

	public enum TLinkLineStyle : byte
	{
		llsFree = 0, llsHorz = 1, llsVert = 2
	}

	public enum TPageStyle : byte
	{
		A0 = 0, A1 = 1, A2 = 2, A3 = 3, A4 = 4, A5 = 5, B3 = 6, B4 = 7, B5 = 8, CustomerPage = 9
	}

	public enum TTickStyle : byte
	{
		tsLine = 0, tsNone = 1
	}

	public enum TUnits : byte
	{
		pixel = 0, mm = 1, cm = 2, dm = 3, m = 4, inch = 5
	}

	public enum TVAlignment : byte
	{
		vaTop = 0, vaMiddle = 1, vaBottom = 2
	}

	public enum TXYMode : byte
	{
		Mode0 = 0, Mode1 = 1, Mode2 = 2, Mode3 = 3
	}

	public enum Tdirections : byte
	{
		/// <summary>
		/// dNone sits after the four sides, so values 0 to 3 are real directions and 4 means none.
		/// </summary>
		dLeft = 0, dbottom = 1, dRight = 2, dTop = 3, dNone = 4
	}

	public delegate void TActionToolToSelecting();
	/// <summary>
	/// Callback receiving one layer's id, name and visibility flag.
	/// </summary>
	public delegate void TLayerOp(int LayerId, string LayerName, bool Visible);

	/// <summary>
	/// Callback given an array of RGB triples and a target bitmap.
	/// </summary>
	public delegate void TPatternBuilder(Elrevia.Vcl.tagRGBTRIPLE[] Colors, Elrevia.Vcl.TBitmap Pattern);
}
