/*
 * Holds the state of a paper-sized drawing control and the setters that change it. Most setters
 * store a value; some check a range first, copy into a canvas-owned font, pen, brush, grid or
 * bitmap through Assign, or repaint with Invalidate. The page and zoom setters turn millimetre
 * page sizes into pixel Width and Height through the zoom factor and the screen DPI, raising
 * Processing while they resize. Choosing a shape tool sets the action mode kept in FActionTool.
 * The remaining methods place loaded shapes into MyShapes, keep a duplicate-free list of selected
 * root shapes, and split a link line at a point into two lines joined by a line-link node,
 * recording each step on the undo list.
 */
#pragma warning disable 1717

using Elrevia.Delphi.System;
using Elrevia.Vcl.Units;

namespace CAD
{
    using System;
    using System.Runtime.InteropServices;

    using Elrevia.Delphi;
    using Elrevia.Vcl;

    using Math = System.Math;

    #region Classes

    [TUnitName("CAD")]
    public partial class DrawingCanvas : TGraphicControl
    {
        #region Fields

        internal System.Boolean bMouseDown;
        internal TMyShape ChildWorkingShape;
        internal TActionTools FActionTool;
        internal TActionTools LastAction;
        internal System.Int32 mcHotLinkId;
        internal TMyShape mcHotLinkShape;
        internal TPoint msOrgPt;
        internal TPoint MovePoint;
        /// <summary>
        /// Layer records searched by LayerId when the current layer is switched; the layer count
        /// comes from GetLayersCount.
        /// </summary>
        internal LayerRec[] MyLayers;
        internal TBitmap MyTmpBitmap;
        /// <summary>
        /// Raised to true while the page and zoom setters change Width and Height, and lowered
        /// again once they finish.
        /// </summary>
        internal System.Boolean Processing;
        internal TSavedShape[] UndoRedoShapes;
        /// <summary>
        /// Cleared to null whenever a drawing tool is chosen in SetShapeTool.
        /// </summary>
        internal TMyShape WorkingShape;
        internal System.UInt32[] WillDrawShapesNo;
        internal System.Int32 LastHotLinkID;
        internal System.Int32 LastHotShapeNo;
        internal TMyShape mAShape;
        internal System.Int32 NextLayerId;
        internal TMyShape[] MemShapes;
        /// <summary>
        /// Arrow angle in degrees; the setter only accepts 0 to 359.
        /// </summary>
        internal System.Int32 FArrowAngle;
        /// <summary>
        /// Arrow length; the setter only accepts 10 to 80.
        /// </summary>
        internal System.Byte FArrowLength;
        internal System.Byte FArrowOffset;
        internal TArrowStyle FArrowStyle;
        internal TBitmap FBkBitmap;
        internal TBkBitmapMode FBkBitmapMode;
        internal TBrush FBrush;
        internal TFont FCADFont;
        internal TColor FColorOfBackground;
        internal TColor FColorOfHot;
        internal System.Boolean FCrossLine;
        internal System.Int32 FCurrentLayerId;
        internal System.String FDiskFileVersion;
        internal TDragMode FDragMode;
        internal TGridObject FGridOperation;
        internal System.Boolean FHotShow;
        internal System.Byte FHotSize;
        internal TLabel FLabelValue;
        internal TLabel FLabelXY;
        internal System.Boolean FLinklineAroundShape;
        internal TLinkLineDrawStyle FLinkLineDrawStyle;
        internal System.Boolean FOperateAllLayer;
        internal System.String FPageFoot;
        internal TAlignment FPageFootAlignment;
        internal TFont FPageFootFont;
        internal System.Byte FPageFootToBottom;
        internal System.String FPageHead;
        internal TAlignment FPageHeadAlignment;
        internal TFont FPageHeadFont;
        internal System.Byte FPageHeadToTop;
        /// <summary>
        /// Page height in millimetres; it is converted to pixel Height through FZoom and the screen
        /// DPI.
        /// </summary>
        internal System.UInt32 FPageHeight;
        internal TPrinterOrientation FPageOrientation;
        internal TPageStyle FPageStyle;
        /// <summary>
        /// Page width in millimetres, converted to pixel Width the same way as FPageHeight.
        /// </summary>
        internal System.UInt32 FPageWidth;
        internal TPen FPen;
        internal System.Boolean FPrintABorder;
        internal System.Byte FPrintABorderToBottom;
        internal System.Byte FPrintABorderToLeft;
        internal System.Byte FPrintABorderToRight;
        internal System.Byte FPrintABorderToTop;
        internal System.Boolean FPrintBackground;
        internal System.Double FRatio;
        internal System.Boolean FResizeEnable;
        internal System.Boolean FReturnToSelecting;
        internal System.Int32 FRotateConstraintDegree;
        internal System.Boolean FRotateEnable;
        internal TDrawTool FShapeTool;
        internal System.Boolean FShowHotLink;
        internal System.Boolean FSnap;
        /// <summary>
        /// Snap distance; the setter keeps it strictly below both grid cell sizes.
        /// </summary>
        internal System.Byte FSnapPixels;
        internal System.Boolean FSnapShape;
        /// <summary>
        /// Size of the undo store; setting it to zero clears all stored undo data.
        /// </summary>
        internal System.Byte FUndoRedoSize;
        internal TUnits FUnit;
        internal System.String FVersion;
        internal TXYMode FXYMode;
        /// <summary>
        /// Scale factor applied to the millimetre page size when the control's pixel size is
        /// computed.
        /// </summary>
        internal System.Double FZoom;
        internal TActionToolToSelecting FOnActionToolToSelecting;
        internal TChildhapeSelected FOnChildShapeSelected;
        internal TLayerOp FOnDeleteLayer;
        internal TEnterLeaveShape FOnEnterShape;
        internal TEnterLeaveShape FOnLeaveShape;
        internal TNotifyEvent FOnMouseEnter;
        internal TNotifyEvent FOnMouseLeave;
        internal TLayerOp FOnNewLayer;
        internal TNodeAdded FOnNodeAdded;
        internal TNodeDeleted FOnNodeDeleted;
        internal TNotifyEvent FOnPaint;
        internal TShapeAdded FOnShapeAdded;
        internal TShapeCodeDraggingSizing FOnShapeCodeDragging;
        internal TShapeCodeRotating FOnShapeCodeRotating;
        internal TShapeDeleted FOnShapeDeleted;
        internal TShapeMouseDraggingSizingRotating FOnShapeMouseDragged;
        internal TShapeMouseDraggingSizingRotating FOnShapeMouseDragging;
        internal TShapeMouseDraggingSizingRotating FOnShapeMouseResized;
        internal TShapeMouseDraggingSizingRotating FOnShapeMouseResizing;
        internal TShapeMouseDraggingSizingRotating FOnShapeMouseRotated;
        internal TShapeMouseDraggingSizingRotating FOnShapeMouseRotating;
        internal TShapeSelected FOnShapeSelected;
        public System.Boolean Global_Changed;
        public System.Boolean IsLoading;
        /// <summary>
        /// Shapes indexed by shape number; the stream loader writes a shape straight into slot
        /// AShapeNo.
        /// </summary>
        public TMyShape[] MyShapes;
        /// <summary>
        /// Selected shapes. AddWorkingShapes stores only root shapes here and never stores the same
        /// shape twice.
        /// </summary>
        public TMyShape[] WorkingShapes;
        /// <summary>
        /// Id handed to newly built shapes; the stream loader advances it by one per shape unless
        /// old ids are kept.
        /// </summary>
        public System.Int32 NextShapeId;
        internal System.Boolean Disposed_;

        #endregion

        #region Private Methods





        internal void SetArrowAngle([In]
																		System.Int32 Value)
        {
            // Values outside 0..359 are dropped and the old angle stays; for example 360 is
            // ignored rather than wrapped to 0.
            if (Value >= 0 && Value <= 359)
                FArrowAngle = Value;
        } // SetArrowAngle
        internal void SetArrowLength([In]
																		System.Byte Value)
        {
            // Lengths outside 10..80 are dropped without error and the previous length is kept.
            if (Value >= 10 && Value <= 80)
                FArrowLength = Value;
        } // SetArrowLength
        internal void SetArrowOffset([In]
																		System.Byte Value)
        {
            FArrowOffset = Value;
        } // SetArrowOffset
        internal void SetArrowStyle([In]
																		TArrowStyle Value)
        {
            FArrowStyle = Value;
        } // SetArrowStyle

        internal void SetBkBitmap([In]
																		TBitmap Value)
        {
            // Null skips the format change and is passed on to Assign as it is.
            if (Value != null)
            {
                // The caller's bitmap object itself is switched to 24-bit before the copy, not
                // only the canvas copy.
                Value.PixelFormat = TPixelFormat.pf24bit;
            }
            // Assign copies into the canvas-owned FBkBitmap, so the caller keeps ownership of
            // Value.
            FBkBitmap.Assign(Value);
            this.Invalidate();
        } // SetBkBitmap
        internal void SetBkBitmapMode([In]
																		TBkBitmapMode Value)
        {
            FBkBitmapMode = Value;
            this.Invalidate();
        } // SetBkBitmapMode
        internal void SetBrush([In]
																		TBrush Value)
        {
            FBrush.Assign(Value);
        } // SetBrush
        internal void SetCADFont([In]
																		TFont Value)
        {
            FCADFont.Assign(Value);
        } // SetCADFont
        internal void SetColorOfBackground([In]
																		TColor Value)
        {
            // Repaints only when the colour really changes; setting the same colour again costs
            // nothing.
            if (!Equals(Value, FColorOfBackground))
            {
                FColorOfBackground = Value;
                this.Invalidate();
            }
        } // SetColorOfBackground

        internal void SetColorOfHot([In]
																		TColor Value)
        {
            FColorOfHot = Value;
            // Mirrors the hot colour into a unit-level global so code outside this instance reads
            // the same value.
            CAD.Units.CAD.Global_ColorofHot = FColorOfHot;
        } // SetColorOfHot

        internal void SetCrossLine([In]
																		System.Boolean Value)
        {
            FCrossLine = Value;
        } // SetCrossLine
        internal void SetCurrentLayerId(System.Int32 Value)
        {
            // Scans every layer for the id. An id that matches no layer changes nothing; a match
            // empties the working-shape list, even when Value is already the current layer.
            for (var i = 0; i <= GetLayersCount() - 1; i++)
            {
                if (MyLayers[i].LayerId == Value)
                {
                    FCurrentLayerId = Value;
                    RemoveAllWorkingShapes();
                } // if
            } // for
        } // SetCurrentLayerId

        internal void SetDiskFileVersion([In]
																		System.String Value)
        {
            FDiskFileVersion = Value;
        } // SetDiskFileVersion
        internal void SetDragShapeMode([In]
																		TDragMode Value)
        {
            FDragMode = Value;
        } // SetDragShapeMode

        internal void SetGridOperation(TGridObject Value)
        {
            FGridOperation.Assign(Value);
        } // SetGridOperation
        internal void SetHotShow([In]
																		System.Boolean Value)
        {
            FHotShow = Value;
        } // SetHotShow
        internal void SetHotSize([In]
																		System.Byte Value)
        {
            FHotSize = Value;
        } // SetHotSize


        internal void SetLabelValue([In]
																		TLabel Value)
        {
            // Setting the same label again is ignored.
            if (!Equals(Value, FLabelValue))
            {
                FLabelValue = Value;
                // FreeNotification asks the label to notify this control when the label is
                // destroyed; null skips the registration.
                if (FLabelValue != null)
                    FLabelValue.FreeNotification(this);
            }
        } // SetLabelValue
        internal void SetLabelXY([In]
																		TLabel Value)
        {
            if (!Equals(Value, FLabelXY))
            {
                FLabelXY = Value;
                if (FLabelXY != null)
                    FLabelXY.FreeNotification(this);
            }
        } // SetLabelXY
        internal void SetLinklineAroundShape(System.Boolean Value)
        {
            FLinklineAroundShape = Value;
        } // SetLinklineAroundShape

        internal void SetLinkLineDrawStyle(TLinkLineDrawStyle Value)
        {
            // Stores the new style only; no repaint is requested here.
            if (FLinkLineDrawStyle != Value)
            {
                FLinkLineDrawStyle = Value;
            } // if

        } // SetLinkLineDrawStyle

        internal void SetOperateAllLayer(System.Boolean Value)
        {
            // Every real switch between one-layer and all-layer operation deselects all shapes;
            // setting the current value does nothing.
            if (FOperateAllLayer != Value)
            {
                FOperateAllLayer = Value;
                DeSelectedAllShapesByCode();
            } // if

        } // SetOperateAllLayer

        internal void SetPageFoot([In]
																		System.String Value)
        {
            FPageFoot = Value;
        } // SetPageFoot
        internal void SetPageFootAlignment([In]
																		TAlignment Value)
        {
            FPageFootAlignment = Value;
        } // SetPageFootAlignment
        internal void SetPageFootFont([In]
																		TFont Value)
        {
            FPageFootFont.Assign(Value);
        } // SetPageFootFont
        internal void SetPageFootToBottom([In]
																		System.Byte Value)
        {
            FPageFootToBottom = Value;
        } // SetPageFootToBottom
        internal void SetPageHead([In]
																		System.String Value)
        {
            FPageHead = Value;
        } // SetPageHead
        internal void SetPageHeadAlignment([In]
																		TAlignment Value)
        {
            FPageHeadAlignment = Value;
        } // SetPageHeadAlignment
        internal void SetPageHeadFont([In]
																		TFont Value)
        {
            FPageHeadFont.Assign(Value);
        } // SetPageHeadFont
        internal void SetPageHeadToTop([In]
																		System.Byte Value)
        {
            FPageHeadToTop = Value;
        } // SetPageHeadToTop


        internal void SetPageHeight([In]
																		System.UInt32 Value)
        {
            // Processing stays true while Height is changed.
            Processing = true;
            FPageHeight = Value;
            // Pixel height is zoom × millimetres × DPI / 25.4. For zoom 1, 297 mm at 96 DPI: 297 ×
            // 96 / 25.4 = 1122.52, rounded to 1123. The checked cast throws OverflowException when
            // the result exceeds Int32.
            Height = checked((System.Int32)Math.Round(FZoom * FPageHeight * Forms.Screen.PixelsPerInch / 25.4));
            // The page style is derived again from the width and height pair, so it follows a
            // hand-set size.
            FPageStyle = GetPageStyleByWH(FPageWidth, FPageHeight);

            Processing = false;
        } // SetPageHeight
        internal void SetPageOrientation([In]
																		TPrinterOrientation Value)
        {
            if (FPageOrientation != Value)
            {
                // Running SetPageStyle again with the current style reloads the size table and
                // applies the landscape swap for the new orientation.
                FPageOrientation = Value;
                SetPageStyle(FPageStyle);
            }
        } // SetPageOrientation

        internal void SetPageStyle([In]
																		TPageStyle Value)
        {
            System.UInt32 a;

            Processing = true;

            FPageStyle = Value;

            // Sizes are in millimetres, portrait. A style with no case here leaves FPageWidth and
            // FPageHeight as they were.
            switch (FPageStyle)
            {
                case TPageStyle.A0:
                    {
                        FPageWidth = 841;
                        FPageHeight = 1189;
                        break;
                    } // TPageStyle.A0
                case TPageStyle.A1:
                    {
                        FPageWidth = 594;
                        FPageHeight = 841;
                        break;
                    } // TPageStyle.A1
                case TPageStyle.A2:
                    {
                        FPageWidth = 420;
                        FPageHeight = 594;
                        break;
                    } // TPageStyle.A2
                case TPageStyle.A3:
                    {
                        FPageWidth = 297;
                        FPageHeight = 420;
                        break;
                    } // TPageStyle.A3
                case TPageStyle.A4:
                    {
                        FPageWidth = 210;
                        FPageHeight = 297;
                        break;
                    } // TPageStyle.A4
                case TPageStyle.A5:
                    {
                        FPageWidth = 148;
                        FPageHeight = 210;
                        break;
                    } // TPageStyle.A5
                case TPageStyle.B3:
                    {
                        FPageWidth = 353;
                        FPageHeight = 500;
                        break;
                    } // TPageStyle.B3
                case TPageStyle.B4:
                    {
                        FPageWidth = 257;
                        FPageHeight = 364;
                        break;
                    } // TPageStyle.B4
                case TPageStyle.B5:
                    {
                        FPageWidth = 182;
                        FPageHeight = 257;
                        break;
                    } // TPageStyle.B5
            } // switch

            // Landscape swaps the width and height taken from the table; A4 becomes 297 × 210.
            if (FPageOrientation == TPrinterOrientation.poLandscape)
            {
                a = FPageWidth;
                FPageWidth = FPageHeight;
                FPageHeight = a;
            } // if

            // A4 landscape at zoom 1 and 96 DPI gives width 297 × 96 / 25.4 = 1122.52 → 1123 and
            // height 210 × 96 / 25.4 = 793.70 → 794 pixels.
            Width = checked((System.Int32)Math.Round(FZoom * FPageWidth * Forms.Screen.PixelsPerInch / 25.4));
            Height = checked((System.Int32)Math.Round(FZoom * FPageHeight * Forms.Screen.PixelsPerInch / 25.4));

            Processing = false;
        } // SetPageStyle
        internal void SetPageWidth([In]
																		System.UInt32 Value)
        {
            Processing = true;
            FPageWidth = Value;
            // Only Width is recomputed; Height keeps its pixel size.
            Width = checked((System.Int32)Math.Round(FZoom * FPageWidth * Forms.Screen.PixelsPerInch / 25.4));
            FPageStyle = GetPageStyleByWH(FPageWidth, FPageHeight);

            Processing = false;
        } // SetPageWidth

        internal void SetPen([In]
																		TPen Value)
        {
            FPen.Assign(Value);
        } // SetPen
        internal void SetPrintABorder([In]
																		System.Boolean Value)
        {
            FPrintABorder = Value;
        } // SetPrintABorder
        internal void SetPrintABorderToBottom([In]
																		System.Byte Value)
        {
            FPrintABorderToBottom = Value;
        } // SetPrintABorderToBottom
        internal void SetPrintABorderToLeft([In]
																		System.Byte Value)
        {
            FPrintABorderToLeft = Value;
        } // SetPrintABorderToLeft
        internal void SetPrintABorderToRight([In]
																		System.Byte Value)
        {
            FPrintABorderToRight = Value;
        } // SetPrintABorderToRight
        internal void SetPrintABorderToTop([In]
																		System.Byte Value)
        {
            FPrintABorderToTop = Value;
        } // SetPrintABorderToTop

        internal void SetPrintBackground([In]
																		System.Boolean Value)
        {
            FPrintBackground = Value;
        } // SetPrintBackground

        internal void SetRatio([In]
																		System.Double Value)
        {
            // Any ratio change repaints the control; no range is checked.
            FRatio = Value;
            this.Invalidate();
        } // SetRatio

        internal void SetResizeEnable([In]
																		System.Boolean Value)
        {
            FResizeEnable = Value;
        } // SetResizeEnable

        internal void SetReturnToSelecting([In]
																		System.Boolean Value)
        {
            FReturnToSelecting = Value;
        } // SetReturnToSelecting
        internal void SetRotateConstraintDegree(System.Int32 Value)
        {
            // Negative values are ignored and zero is accepted.
            if (Value >= 0)
            {
                if (FRotateConstraintDegree != Value)
                {
                    FRotateConstraintDegree = Value;
                } // if
            } // if

        } // SetRotateConstraintDegree

        internal void SetRotateEnable([In]
																		System.Boolean Value)
        {
            FRotateEnable = Value;
        } // SetRotateEnable

        /// <summary>
        /// Each drawing tool (and SpLinkLine) switches to drawing mode, dropping the working shape and
        /// link highlights. The other listed tools map to their own action. An unlisted tool keeps
        /// the previous action.
        /// </summary>
        internal void SetShapeTool([In]
																		TDrawTool Value)
        {
            FShapeTool = Value;

            if (Value == TDrawTool.SpLine ||
                Value == TDrawTool.SpRuleLine ||
                Value == TDrawTool.SpLinkPoint ||
                Value == TDrawTool.SpLineLinkLine ||
                Value == TDrawTool.SpRectangle ||
                Value == TDrawTool.SpEllipse ||
                Value == TDrawTool.SpPolyLine ||
                Value == TDrawTool.SpText ||
                Value == TDrawTool.SpImage ||
                Value == TDrawTool.SpPolyBezier ||
                Value == TDrawTool.SpPolygon ||
                Value == TDrawTool.SpElliArc ||
                Value == TDrawTool.SpLinkLine)
            {
                FActionTool = TActionTools.dtDrawing;
                WorkingShape = null;
                ClearAllLinkHot();
            }
            if (Value == TDrawTool.SpSelecting)
            {
                FActionTool = TActionTools.dtSelecting;
            }
            if (Value == TDrawTool.SpRotateSelecting)
            {
                FActionTool = TActionTools.dtRotateSelecting;
            }
            if (Value == TDrawTool.SpPolylinePolygonPointAdding)
            {
                FActionTool = TActionTools.dtPolylinePolygonPointAdding;
            }
            if (Value == TDrawTool.SpPolylinePolygonPointRemoving)
            {
                FActionTool = TActionTools.dtPolylinePolygonPointRemoving;
            }
            if (Value == TDrawTool.SpClose)
            {
                FActionTool = TActionTools.dtClose;
            }
            // The control repaints after every tool change, including tools that leave the action
            // unchanged.
            this.Invalidate();
        } // SetShapeTool
        internal void SetShowHotLink(System.Boolean Value)
        {
            FShowHotLink = Value;
        } // SetShowHotLink

        internal void SetSnap([In]
																		System.Boolean Value)
        {
            FSnap = Value;
        } // SetSnap
        internal void SetSnapPixels([In] System.Byte Value)
        {
            // A byte can never be negative, so the real limit is the grid size. With a 10 × 8
            // grid, only 0 to 7 are accepted.
            if (Value >= 0 && Value < FGridOperation.GridWidth && Value < FGridOperation.GridHeight)
                FSnapPixels = Value;
        } // SetSnapPixels

        internal void SetSnapShape(System.Boolean Value)
        {
            FSnapShape = Value;
        } // SetSnapShape

        internal void SetUndoRedoSize([In]
																		System.Byte Value)
        {
            // Setting the current size again does nothing; only a change to 0 clears the stored
            // undo data.
            if (FUndoRedoSize != Value)
            {
                FUndoRedoSize = Value;
                if (Value == 0)
                {
                    ClearAllUndoStuff();
                } // if

            } // if

        } // SetUndoRedoSize

        internal void SetUnit([In]
																		TUnits Value)
        {
            FUnit = Value;
            this.Invalidate();
        } // SetUnit
        internal void SetXYMode([In] TXYMode Value)
        {
            if (FXYMode != Value)
            {
                FXYMode = Value;
            } // if

        } // SetXYMode

        internal void SetZoom([In]
																		System.Double Value)
        {
            // Processing stays true while both sizes change.
            Processing = true;
            FZoom = Value;
            // Reads the PageHeight and PageWidth properties. Zoom 2 on A4 portrait at 96 DPI gives
            // 210 × 2 × 96 / 25.4 = 1587.4 → 1587 wide and 297 × 2 × 96 / 25.4 = 2245.04 → 2245
            // high.
            Height = checked((System.Int32)Math.Round(FZoom * PageHeight * Forms.Screen.PixelsPerInch / 25.4));
            Width = checked((System.Int32)Math.Round(FZoom * PageWidth * Forms.Screen.PixelsPerInch / 25.4));

            Processing = false;
        } // SetZoom

        #endregion

        #region Public Methods

        /// <summary>
        /// Puts a shape read from a stream into MyShapes at AShapeNo. MyShapes must already hold
        /// that index, because the code writes into it directly and never grows the array. With no
        /// layers, the method shows a message, returns false and asks the application to terminate.
        /// </summary>
        internal System.Boolean AddShapeforLoadfromStream(
            System.Int32 AShapeNo,
            TMyShape AShape,
            [DefaultParameterValue(false)] System.Boolean UseOldShapeId)
        {
            System.Boolean Result;

            if (GetLayersCount() == 0)
            {
                Dialogs.ShowMessage("Error!There is no Layer!");
                Result = false;
                Forms.Application.Terminate();
            }
            else
            {
                GetShapesCount();

                MyShapes[AShapeNo] = AShape;

                // With UseOldShapeId the id counter is not advanced.
                if (!UseOldShapeId)
                {
                    NextShapeId++;
                }

                Result = true;
            }

            return Result;
        } // AddShapeforLoadfromStream
        internal void AddWorkingShapes(TMyShape AShape)
        {
            // A child shape is replaced by its topmost parent, so a group is selected as one
            // entry.
            if (AShape.HasParentShape())
            {
                AShape = GetRootParentShape(AShape);
            }

            var LCount = GetWorkingShapesCount();

            // Linear scan: when the root shape is already listed, the method returns without
            // change. For example, with [A, B] listed, adding a child of A finds A and changes
            // nothing.
            if (LCount > 0)
            {
                for (var i = 0; i <= LCount - 1; i++)
                {
                    if (Equals(WorkingShapes[i], AShape))
                    {
                        return;
                    } // if

                } // for

            } // if

            // The array grows by exactly one slot, and the new root shape goes at the end.
            Array.Resize(ref WorkingShapes, LCount + 1);

            WorkingShapes[LCount] = AShape;
        } // AddWorkingShapes


        /// <summary>
        /// Splits WillSplitShape after point index AfterId. The tail moves to a new link line that
        /// starts at APoint. The original line is cut to points 0..AfterId and then ends at APoint.
        /// A new line-link node at APoint becomes the end of the original line and of
        /// WorkingLinkLine, and the start of the new line. Example: points P0..P4 with AfterId 1
        /// give a new line APoint, P2, P3, P4 and an original P0, P1, APoint. An AfterId below 0
        /// does nothing and returns false.
        /// </summary>
        internal System.Boolean BreakLine(TMyLinkLine WorkingLinkLine, TMyPoint APoint, TMyLinkLine WillSplitShape, System.Int32 AfterId)
        {
            TMyLinkLine MyLinkLine;
            TMyLineLinkLine MyLineLinkLine;
            var j = 0;
            var Result = false;

            if (AfterId > -1)
            {
                // The original line is saved as a change before any edit, so an undo can restore
                // its full point list.
                PushtoUndoRedoShapeList(new TMyShape[] { WillSplitShape }, "ACT_CHANGE");
                Result = true;

                MyLinkLine = new TMyLinkLine(this);
                MyLinkLine.ShapeId = (System.UInt32)NextShapeId;
                // The shape number is the current count, the next free slot, set before AddShape
                // stores the shape.
                MyLinkLine.ShapeNo = (System.UInt32)GetShapesCount();
                MyLinkLine.Name = "Shape" + SysUtils.IntToStr(MyLinkLine.ShapeId);
                MyLinkLine.ThePoints = new TMyPoint[0];
                MyLinkLine.AddPoint(APoint);
                for (j = AfterId + 1; j <= WillSplitShape.GetPointsCount() - 1; j++)
                {
                    MyLinkLine.AddPoint(WillSplitShape.GetPointInZoom(j));
                }

                // The new line takes over the original line's end connection.
                MyLinkLine.EndSpNo = WillSplitShape.EndSpNo;
                MyLinkLine.EndSpPtId = WillSplitShape.EndSpPtId;

                // The end shape's list of linked lines swaps the original line's number for the
                // new line's number.
                if (MyLinkLine.GetEndShape() != null)
                {
                    CAD.Units.CAD.RemoveLinklineShape(MyLinkLine.GetEndShape(), (System.Int32)WillSplitShape.ShapeNo);
                    CAD.Units.CAD.AddLinklineShape(MyLinkLine.GetEndShape(), MyLinkLine.ShapeNo);
                }

                AddShape(MyLinkLine, false, false);
                PushtoUndoRedoShapeList(new TMyShape[] { MyLinkLine }, "ACT_ADD");

                MyLineLinkLine = new TMyLineLinkLine(this);
                MyLineLinkLine.ShapeId = (System.UInt32)NextShapeId;
                MyLineLinkLine.ShapeNo = (System.UInt32)GetShapesCount();
                MyLineLinkLine.Name = "Shape" + SysUtils.IntToStr(MyLineLinkLine.ShapeId);
                // The node gets its single point from APoint, converted with MyPtToPt and added
                // through AddPointByMouse.
                MyLineLinkLine.AddPointByMouse(CAD.Units.CAD.MyPtToPt(APoint));
                // WorkingLinkLine now ends on point 0 of the node.
                WorkingLinkLine.EndSpNo = (System.Int32)MyLineLinkLine.ShapeNo;
                WorkingLinkLine.EndSpPtId = 0;

                AddShape(MyLineLinkLine, false, false);

                CAD.Units.CAD.AddLinklineShape(MyLineLinkLine, MyLinkLine.ShapeNo);

                PushtoUndoRedoShapeList(new TMyShape[] { MyLineLinkLine }, "ACT_ADD");

                // The new line's start is attached to point 0 of the node.
                MyLinkLine.FStartSpNo = (System.Int32)MyLineLinkLine.ShapeNo;
                MyLinkLine.StartSpPtId = 0;

                // Array.Resize gives the local variable a new array holding the first AfterId + 1
                // points, so the shortened array has to be assigned back to the shape.
                var KeptPoints = WillSplitShape.ThePoints;
                Array.Resize(ref KeptPoints, AfterId + 1);
                WillSplitShape.ThePoints = KeptPoints;

                WillSplitShape.AddPoint(APoint);
                // The shortened original line now ends on the node instead of its old end shape.
                WillSplitShape.FEndSpNo = (System.Int32)MyLineLinkLine.ShapeNo;
                WillSplitShape.EndSpPtId = 0;

                // After this call the node lists all three lines as linked: the new tail line, the
                // shortened original and WorkingLinkLine.
                CAD.Units.CAD.AddLinklineShape(MyLineLinkLine, WillSplitShape.ShapeNo);
                CAD.Units.CAD.AddLinklineShape(MyLineLinkLine, WorkingLinkLine.ShapeNo);

                PushtoUndoRedoShapeList(new TMyShape[] { WorkingLinkLine }, "ACT_ADD");
            } // if( AfterId > -1 )

            return Result;
        } // BreakLine
        /// <summary>
        /// Splits LinkLineShape at APoint after index AfterId, as BreakLine does, but uses a node
        /// the caller supplies and creates no node of its own. It always returns true.
        /// </summary>
        internal System.Boolean BreakLineByAPoint(TMyPoint APoint, TMyLinkLine LinkLineShape, System.Int32 AfterId, TMyLineLinkLine LineLinkLineShape)
        {
            var j = 0;
            System.Boolean Result;

            Result = true;

            PushtoUndoRedoShapeList(new TMyShape[] { LinkLineShape }, "ACT_CHANGE");
            // APoint is passed through the line's ZoomedValuePt before it is stored in either
            // line.
            APoint = LinkLineShape.ZoomedValuePt(APoint);

            var MyLinkLine = new TMyLinkLine(this);
            MyLinkLine.ShapeId = (System.UInt32)NextShapeId;
            MyLinkLine.ShapeNo = (System.UInt32)GetShapesCount();
            MyLinkLine.Name = "Shape" + SysUtils.IntToStr(MyLinkLine.ShapeId);
            MyLinkLine.ThePoints = new TMyPoint[0];
            MyLinkLine.AddPoint(APoint);
            // With AfterId −1 this copies every point, so the new line is APoint followed by the
            // whole old line.
            for (j = AfterId + 1; j <= LinkLineShape.GetPointsCount() - 1; j++)
            {
                MyLinkLine.AddPoint(LinkLineShape.GetPointInZoom(j));
            } // for

            // The new line starts on point 0 of the caller's node, and the node records the new
            // line as linked.
            MyLinkLine.FStartSpNo = (System.Int32)LineLinkLineShape.ShapeNo;
            MyLinkLine.StartSpPtId = 0;

            CAD.Units.CAD.AddLinklineShape(LineLinkLineShape, MyLinkLine.ShapeNo);

            MyLinkLine.FEndSpNo = LinkLineShape.FEndSpNo;
            MyLinkLine.EndSpPtId = LinkLineShape.EndSpPtId;

            // When the old line had an end shape, that shape now refers to the new line's number
            // instead of the old one.
            if (MyLinkLine.GetEndShape() != null)
            {
                CAD.Units.CAD.RemoveLinklineShape(MyLinkLine.GetEndShape(), (System.Int32)LinkLineShape.ShapeNo);
                CAD.Units.CAD.AddLinklineShape(MyLinkLine.GetEndShape(), MyLinkLine.ShapeNo);
            } // if

            AddShape(MyLinkLine, false, false);
            PushtoUndoRedoShapeList(new TMyShape[] { MyLinkLine }, "ACT_ADD");

            var KeptPoints = LinkLineShape.ThePoints;
            // Math.Max keeps the size from going negative. AfterId −1 empties the array, so the
            // old line ends up holding only APoint.
            Array.Resize(ref KeptPoints, Math.Max(AfterId + 1, 0));
            LinkLineShape.ThePoints = KeptPoints;
            LinkLineShape.AddPoint(APoint);
            // The shortened line ends on the node, and the node then records this line as linked
            // too.
            LinkLineShape.FEndSpNo = (System.Int32)LineLinkLineShape.ShapeNo;
            LinkLineShape.EndSpPtId = 0;
            CAD.Units.CAD.AddLinklineShape(LineLinkLineShape, LinkLineShape.ShapeNo);

            return Result;
        } // BreakLineByAPoint
        #endregion
    } // DrawingCanvas
    #endregion

} // CAD

#pragma warning restore 1717
