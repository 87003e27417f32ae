/*
 * Declares the CAD drawing code's shared value types: small Auto-layout structs that bundle arrays
 * and object references for undo state, link line routing, layers and shape renumbering, along
 * with byte-backed enums for tools, styles, units and directions, and the delegate signatures of
 * shape, node and layer events. LinkDirection mirrors the Tdirections ordinals as int constants,
 * so routing helpers that hold a direction in an int can compare against them.
 */
using System.Runtime.InteropServices;
using System.Resources;
using Elrevia.Delphi;
using Elrevia.Vcl;
namespace CAD
{
	/// <summary>
	/// LayoutKind.Auto lets the runtime reorder fields, so none of these structs can be passed to
	/// native code or read as raw bytes with a fixed field order.
	/// </summary>
	[StructLayout(LayoutKind.Auto)]
	internal struct UndoRedoState
	{
		public int MaxSavedUndoRedoId;
		public string action;
	}
	[StructLayout(LayoutKind.Auto)]
	internal struct LinkLineData
	{
		public TDirAndPoint[] GlobalDirections;
		public TMyShape EndShape;
		public TMyPoint[] LinkLinePts;
	}
	[StructLayout(LayoutKind.Auto)]
	internal struct CanvasHolder
	{
		public TCanvas MyCanvas;
	}
	[StructLayout(LayoutKind.Auto)]
	internal struct EdgeOffsets
	{
		/// <summary>
		/// Each offset is a byte, so it holds 0 to 255 and cannot be negative.
		/// </summary>
		public byte dRight;
		public byte dLeft;
		public byte dbottom;
		public byte dTop;
	}
	/// <summary>
	/// One step of a link line route: the change in x and y for a move in one direction.
	/// </summary>
	[StructLayout(LayoutKind.Auto)]
	internal struct DirectionOffset
	{
		public int dx;
		public int dy;
	}
	/// <summary>
	/// The Tdirections ordinals as int constants, for the routing helpers that keep the direction
	/// in an int.
	/// </summary>
	internal static class LinkDirection
	{
		/// <summary>
		/// Values follow the Tdirections order: dLeft 0, dbottom 1, dRight 2, dTop 3. dNone (4) has
		/// no constant here.
		/// </summary>
		public const int dLeft = (int)Tdirections.dLeft;
		public const int dbottom = (int)Tdirections.dbottom;
		public const int dRight = (int)Tdirections.dRight;
		public const int dTop = (int)Tdirections.dTop;
	}
	[StructLayout(LayoutKind.Auto)]
	internal struct GroupShapeHolder
	{
		public TMyGroup mGroupShape;
	}
	[StructLayout(LayoutKind.Auto)]
	internal struct LayerList
	{
		public LayerRec[] mLayers;
	}
	[StructLayout(LayoutKind.Auto)]
	internal struct ShapeNoMap
	{
		public int[] OldShapeNo;
		public int[] NewShapeNo;
	}
	[StructLayout(LayoutKind.Auto)]
	internal struct ShapeIdList
	{
		public uint[] ShapeIds;
	}
	[StructLayout(LayoutKind.Auto)]
	internal struct ShapeNoRemap
	{
		public int[] OldShapeNo;
		public int[] NewShapeNo;
	}
	[StructLayout(LayoutKind.Auto)]
	internal struct ShapeRemapSet
	{
		public int[] OldShapeNo;
		public int[] NewShapeNo;
		public TMyShape[] mShapes;
	}

	public delegate void TActionToolToSelecting();
	/// <summary>
	/// An unset field of this type defaults to ordinal 0, which is dtClose, since every enum in
	/// this file starts at zero.
	/// </summary>
	public enum TActionTools : byte
	{
		dtClose, 
		dtDrawing, 
		dtSelecting, 
		dtRotateSelecting, 
		dtResizing, 
		dtDragging, 
		dtDraggingTextoutPoint, 
		dtRotating, 
		dtPolylinePolygonPointRemoving, 
		dtPolylinePolygonPointAdding
	}
	public enum TArcMode : byte
	{
		amCircle, 
		amEllipse
	}
	public enum TArcStyle : byte
	{
		asArc, 
		asChord, 
		asSector
	}
	public enum TArrowStyle : byte
	{
		ANone, 
		ALeft, 
		ARight, 
		ADouble
	}
	public enum TBkBitmapMode : byte
	{
		Tiled, 
		Stretch, 
		Center, 
		LeftTop
	}
	public enum TBlockLayerMode : byte
	{
		Merge, 
		Import
	}
	public delegate void TChildhapeSelected(TMyShape SelectedChildShape);
	public enum TDragMode : byte
	{
		dgHorz, 
		dgVert, 
		dgBoth
	}
	public enum TDrawTool : byte
	{
		SpLinkLine, 
		SpSelecting, 
		SpRotateSelecting, 
		SpLine, 
		SpRuleLine, 
		SpPolyLine, 
		SpRectangle, 
		SpLinkPoint, 
		SpLineLinkLine, 
		SpEllipse, 
		SpText, 
		SpImage, 
		SpPolygon, 
		SpPolyBezier, 
		SpElliArc, 
		SpClose, 
		SpPolylinePolygonPointRemoving, 
		SpPolylinePolygonPointAdding, 
		SpFreeHand, 
		SpGraphicsPen
	}
	public delegate void TEnterLeaveShape(TMyShape AShape);
	/// <summary>
	/// gsNone is the last member (ordinal 23), so a default-initialised value is gsRadialC, not
	/// gsNone.
	/// </summary>
	public enum TGradientStyle : byte
	{
		gsRadialC, 
		gsRadialT, 
		gsRadialB, 
		gsRadialL, 
		gsRadialR, 
		gsRadialTL, 
		gsRadialTR, 
		gsRadialBL, 
		gsRadialBR, 
		gsLinearH, 
		gsLinearV, 
		gsReflectedH, 
		gsReflectedV, 
		gsDiagonalLF, 
		gsDiagonalLB, 
		gsDiagonalRF, 
		gsDiagonalRB, 
		gsArrowL, 
		gsArrowR, 
		gsArrowU, 
		gsArrowD, 
		gsDiamond, 
		gsButterfly, 
		gsNone
	}
	/// <summary>
	/// Likewise gNone is ordinal 2, so the zero default is gPixel.
	/// </summary>
	public enum TGridType : byte
	{
		gPixel, 
		gLine, 
		gNone
	}
	public delegate void TLayerOp(int LayerId, string LayerName, bool Visible);
	public enum TLinkLineDrawStyle : byte
	{
		lldsHV, 
		lldsFree
	}
	public enum TLinkLineEndPoint : byte
	{
		llStart, 
		llEnd
	}
	public enum TLinkLineStyle : byte
	{
		llsFree, 
		llsHorz, 
		llsVert
	}
	/// <summary>
	/// AShape is passed by ref, so a handler may assign a different shape back to the caller's
	/// variable.
	/// </summary>
	public delegate void TNodeAdded(ref TMyShape AShape, int NewPointIndex);
	public delegate void TNodeDeleted(ref TMyShape AShape, int DeletedPointIndex);
	public enum TPageStyle : byte
	{
		A0, 
		A1, 
		A2, 
		A3, 
		A4, 
		A5, 
		B3, 
		B4, 
		B5, 
		CustomerPage
	}
	/// <summary>
	/// Also by ref, so a handler's assignment to AShape is seen by the caller after the event
	/// returns.
	/// </summary>
	public delegate void TShapeAdded(ref TMyShape AShape, int ShapeCount);
	public delegate void TShapeCodeDraggingSizing(TMyShape AShape, float dx, float dy);
	public delegate void TShapeCodeRotating(TMyShape AShape, float AAngle);
	public delegate void TShapeDeleted(TMyShape AShape);
	public delegate void TShapeMouseDraggingSizingRotating(TMyShape AShape, TPoint FromPoint, TPoint ToPoint);
	public delegate void TShapeSelected(TMyShape LastSelectedShape, TMyShape SelectedShape);
	public enum TTickStyle : byte
	{
		tsLine, 
		tsNone
	}
	public enum TUnits : byte
	{
		pixel, 
		mm, 
		cm, 
		dm, 
		m, 
		inch
	}
	public enum TVAlignment : byte
	{
		vaTop, 
		vaMiddle, 
		vaBottom
	}
	public enum TXYMode : byte
	{
		Mode0, 
		Mode1, 
		Mode2, 
		Mode3
	}
	/// <summary>
	/// dNone sits after the four real directions at ordinal 4, outside the range LinkDirection
	/// covers.
	/// </summary>
	public enum Tdirections : byte
	{
		dLeft, 
		dbottom, 
		dRight, 
		dTop, 
		dNone
	}
}
