/*
 * Declares the shared vocabulary of the CAD unit: value structs that bundle arrays or a canvas
 * reference, byte-backed enums for tools, styles, units and directions, and two delegate types,
 * each tagged with the unit name CAD. None of it runs on its own; other code holds these types as
 * fields and switches on the enum values. Every enum takes its values from declaration order
 * starting at zero, so a zero-initialized field holds the first member.
 */
using System;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Delphi.Units;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;

namespace CAD
{
    /// <summary>
    /// Auto layout lets the runtime order the fields as it likes, so this struct and the others
    /// below have no fixed memory layout and cannot be marshaled to unmanaged code.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    struct UndoRedoEntry
    {
        public int MaxSavedUndoRedoId;
        public String action;
    }
    [StructLayout(LayoutKind.Auto)]
    struct ShapeRenumberRecord
    {
        /// <summary>
        /// Arrays are reference types, so copying one of these structs copies only the array
        /// references, and both copies share the same elements.
        /// </summary>
        public int[] OldShapeNo;
        public int[] NewShapeNo;
    }
    [StructLayout(LayoutKind.Auto)]
    struct ShapeRenumberBackup
    {
        public int[] OldShapeNo;
        public int[] NewShapeNo;
    }
    [StructLayout(LayoutKind.Auto)]
    struct LinkRouteGeometry
    {
        public TDirAndPoint[] GlobalDirections;
        public TMyPoint[] LinkLinePts;
    }
    [StructLayout(LayoutKind.Auto)]
    struct CanvasHolder
    {
        /// <summary>
        /// Holds a reference to the canvas, not a copy; a default instance holds null.
        /// </summary>
        public Elrevia.Vcl.TCanvas MyCanvas;
    }
    [StructLayout(LayoutKind.Auto)]
    struct LayerStore
    {
        public LayerRec[] mLayers;
    }
    [StructLayout(LayoutKind.Auto)]
    struct ShapeRenumberSnapshot
    {
        public int[] OldShapeNo;
        public int[] NewShapeNo;
    }
    [StructLayout(LayoutKind.Auto)]
    struct ShapeIdList
    {
        /// <summary>
        /// Unsigned, so identifiers here cannot be negative, unlike the signed shape numbers in the
        /// renumber structs.
        /// </summary>
        public uint[] ShapeIds;
    }
    [TUnitName("CAD")]
    public delegate void TActionToolToSelecting();
    [TUnitName("CAD")]
    public enum TActionTools : byte /*TEnum*/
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
        dtPolylinePolygonPointAdding,
    }
    [TUnitName("CAD")]
    public enum TArcMode : byte /*TEnum*/
    {
        amCircle,
        amEllipse,
    }
    [TUnitName("CAD")]
    public enum TArcStyle : byte /*TEnum*/
    {
        asArc,
        asChord,
        asSector,
    }
    [TUnitName("CAD")]
    public enum TArrowStyle : byte /*TEnum*/
    {
        ANone,
        ALeft,
        ARight,
        ADouble,
    }
    [TUnitName("CAD")]
    public enum TBkBitmapMode : byte /*TEnum*/
    {
        Tiled,
        Stretch,
        Center,
        LeftTop,
    }
    [TUnitName("CAD")]
    public enum TBlockLayerMode : byte /*TEnum*/
    {
        Merge,
        Import,
    }

    [TUnitName("CAD")]
    public enum TDragMode : byte /*TEnum*/
    {
        dgHorz,
        dgVert,
        dgBoth,
    }
    [TUnitName("CAD")]
    public enum TDrawTool : byte /*TEnum*/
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
    }

    [TUnitName("CAD")]
    public enum TGradientStyle : byte /*TEnum*/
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
        /// <summary>
        /// Sits last with value 23, after the named styles at 0 through 22.
        /// </summary>
        gsNone,
    }
    [TUnitName("CAD")]
    public enum TGridType : byte /*TEnum*/
    {
        gPixel,
        gLine,
        gNone,
    }
    /// <summary>
    /// Callbacks of this shape receive a layer's id, name and visibility flag and return nothing.
    /// </summary>
    [TUnitName("CAD")]
    public delegate void TLayerOp(Int32 LayerId, String LayerName, Boolean Visible);
    [TUnitName("CAD")]
    public enum TLinkLineDrawStyle : byte /*TEnum*/
    {
        lldsHV,
        lldsFree,
    }
    [TUnitName("CAD")]
    public enum TLinkLineEndPoint : byte /*TEnum*/
    {
        llStart,
        llEnd,
    }
    [TUnitName("CAD")]
    public enum TLinkLineStyle : byte /*TEnum*/
    {
        llsFree,
        llsHorz,
        llsVert,
    }
    [TUnitName("CAD")]
    public enum TPageStyle : byte /*TEnum*/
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
        CustomerPage,
    }

    [TUnitName("CAD")]
    public enum TTickStyle : byte /*TEnum*/
    {
        tsLine,
        tsNone,
    }

    [TUnitName("CAD")]
    public enum TUnits : byte /*TEnum*/
    {
        pixel,
        mm,
        cm,
        dm,
        m,
        inch,
    }
    [TUnitName("CAD")]
    public enum TVAlignment : byte /*TEnum*/
    {
        vaTop,
        vaMiddle,
        vaBottom,
    }
    [TUnitName("CAD")]
    public enum TXYMode : byte /*TEnum*/
    {
        Mode0,
        Mode1,
        Mode2,
        Mode3,
    }
    [TUnitName("CAD")]
    public enum Tdirections : byte /*TEnum*/
    {
        dLeft,
        dbottom,
        dRight,
        dTop,
        /// <summary>
        /// Value 4, after dLeft 0, dbottom 1, dRight 2 and dTop 3.
        /// </summary>
        dNone,
    }

}
