/*
 * Turns mouse presses and moves on the drawing canvas into selection, drawing, resizing, rotating,
 * dragging and text-anchor moves. MouseDown records the press in msOrgPt and MovePoint, sets
 * bMouseDown and picks FActionTool from what lies under the cursor; MouseMove then acts on that
 * tool. Both share WorkingShape, WorkingShapes and MovePoint. Every preview is drawn as a pair:
 * the outline at the previous MovePoint again, then at the new one.
 */
using System;
using Elrevia.Delphi;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using Math = System.Math;

namespace CAD
{
	public partial class DrawingCanvas : TGraphicControl
	{
		/// <summary>
		/// In the selection tools the checks run in priority order: handles of selected shapes,
		/// their text anchors, their bodies, then unselected shapes; the first match returns. In
		/// the drawing tool each press adds one point to WorkingShape.
		/// </summary>
		protected internal override void MouseDown(TMouseButton Button, TShiftState Shift, int X, int Y)
		{
			TMyShape[] Selecteds = default;
			base.MouseDown(Button,Shift,X,Y);
			if ((FActionTool!=TActionTools.dtClose)&& (Button==TMouseButton.mbLeft)){
				msOrgPt = Types.Point(X,Y);
				MovePoint = msOrgPt;
				bMouseDown = true;
				ChildWorkingShape = null;
				int i,j,k;
				int childCount;
				TMyShape ChildShapesNoResult;
				TMyShape TmpShp;
				TMyLinkLine ML;
				TMyPoint tmpMyPt;
				TPoint P1;
				TPoint P2;
				TMyRect LTRB;
				switch (FActionTool) {
				case TActionTools.dtSelecting :
				case TActionTools.dtRotateSelecting :
					SetSelectShapeMode();
					LastAction = FActionTool;
					for (i = 0; i < GetWorkingShapesCount(); i++) {
						WorkingShape = WorkingShapes[i];
						// A null ChildShapesNo counts as no children; the loop does not break, so
						// the last clicked child wins.
						childCount = WorkingShape.ChildShapesNo != null ? WorkingShape.ChildShapesNo.Length : 0;
						for (j = 0; j < childCount; j++) {
							if (MyShapes[WorkingShape.ChildShapesNo[j]].IsClickedMe(Canvas,msOrgPt)) {
								ChildWorkingShape = MyShapes[WorkingShape.ChildShapesNo[j]];
							}
						}
						// On a handle, msOrgPt moves onto the exact handle point (not for link
						// lines), so later deltas are measured from it. If resizing or rotating is
						// disabled the tool stays unchanged, but the press still ends here.
						if (WorkingShape.InWhichHot(msOrgPt) >= 0) {
							if (!(WorkingShape is TMyLinkLine)) {
								msOrgPt = CAD.Units.CAD.MyPtToPt( WorkingShape.GetPointInZoom( WorkingShape.SelectedHotId));
							}
							if ((FActionTool == TActionTools.dtSelecting) && FResizeEnable) {
								FActionTool = TActionTools.dtResizing;
							}
							if ((FActionTool == TActionTools.dtRotateSelecting) && FRotateEnable) {
								FActionTool = TActionTools.dtRotating;
							}
							return;
						}
						// Only shapes with non-empty Info have a text anchor; in the
						// rotate-selecting tool a hit on it ends the press without changing the
						// tool.
						if (WorkingShape.Info!=null   && (WorkingShape.Info.Length>0) && WorkingShape.InTextPointHot(msOrgPt)) {
							msOrgPt = CAD.Units.CAD.MyPtToPt( WorkingShape.TextOutPoint);
							if (FActionTool == TActionTools.dtSelecting) {
								FActionTool = TActionTools.dtDraggingTextoutPoint;
							}
							return;
						}
					}
					// Shift-click on a selected shape deselects it; otherwise the search below
					// looks for another clicked shape inside this shape's bounding box.
					for (i = 0; i < GetWorkingShapesCount(); i++) {
						if (IsClickedMeforShape(Canvas, WorkingShapes[i], msOrgPt)) {
							if ((Shift & TShiftState.ssShift) != 0) {
								RemoveWorkingShape(WorkingShapes[i]);
								return;
							}
							ChildShapesNoResult = null;
							Selecteds = new TMyShape[]{WorkingShapes[i]};
							LTRB = GetShapesLTRB(Selecteds);
							P1 = Types.Point( (int) Math.Round( LTRB.Left),  (int) Math.Round( LTRB.Top));
							P2 = Types.Point( (int) Math.Round( LTRB.Right),  (int) Math.Round( LTRB.Bottom));
							for (k = 0; k < GetShapesCount(); k++) {
								// The first such shape in MyShapes order replaces the whole
								// selection, so clicking a selected shape steps into a shape
								// nested in it.
								if (!WorkingShapes[i].Equals(MyShapes[k]) && IsClickedMeforShape(Canvas, MyShapes[k], msOrgPt) && IsInRegion(P1, P2, MyShapes[k])) {
									ChildShapesNoResult = MyShapes[k];
									break;
								}
							}
							if (ChildShapesNoResult != null) {
								TmpShp = WorkingShapes[i];
								RemoveAllWorkingShapes();
								AddWorkingShapes(ChildShapesNoResult);
								if (FOnShapeSelected != null) {
									FOnShapeSelected( TmpShp, ChildShapesNoResult);
								}
								if (ChildShapesNoResult.FOnClick != null) {
									ChildShapesNoResult.FOnClick( this);
								}
							}
							else {
								FActionTool = TActionTools.dtDragging;
								if (FOnShapeSelected != null) {
									FOnShapeSelected( WorkingShapes[i], WorkingShapes[i]);
								}
								if (WorkingShapes[i].FOnClick != null) {
									WorkingShapes[i].FOnClick( this);
								}
							}
							return;
						}
					}
					// Scanned from the last index down. With FOperateAllLayer any visible layer
					// counts; otherwise only the current layer, and only if it is visible.
					Selecteds = new TMyShape[0];
					for (i = GetShapesCount() - 1; i >= 0; i--) {
						if (FOperateAllLayer) {
							if (IsInWorkingShape( MyShapes[i]) == -1 && IsClickedMeforShape(Canvas, MyShapes[i], msOrgPt) && MyLayers[MyShapes[i].LayerID].Visible) {
								Array.Resize(ref Selecteds, Selecteds.Length + 1);
								Selecteds[Selecteds.Length - 1] = MyShapes[i];
							}
						}
						else if (MyShapes[i].LayerID == CurrentLayerId && MyLayers[CurrentLayerId].Visible && IsInWorkingShape(MyShapes[i]) == -1 && IsClickedMeforShape(Canvas, MyShapes[i], msOrgPt)) {
							Array.Resize(ref Selecteds, Selecteds.Length + 1);
							Selecteds[Selecteds.Length - 1] = MyShapes[i];
						}
					}
					// Parentless TMyLineLinkLine hits are tried before other shapes. Shift adds
					// the hit without starting a drag; otherwise the selection is replaced and
					// FOnShapeSelected gets the previous first selected shape (null if none) and
					// the new one.
					for (i = 0; i < Selecteds.Length; i++) {
						if (Selecteds[i] is TMyLineLinkLine && !Selecteds[i].HasParentShape()) {
							WorkingShape=Selecteds[i];
							if ((Shift & TShiftState.ssShift) != 0) {
								AddWorkingShapes(WorkingShape);
								return;
							}
							if (GetWorkingShapesCount() == 0) {
								AddWorkingShapes(WorkingShape);
								if (FOnShapeSelected != null) {
									FOnShapeSelected( null, WorkingShape);
								}
								if (WorkingShape.FOnClick != null) {
									WorkingShape.FOnClick( this);
								}
							}
							else {
								TmpShp = WorkingShapes[0];
								RemoveAllWorkingShapes();
								AddWorkingShapes(WorkingShape);
								if (FOnShapeSelected != null) {
									FOnShapeSelected( TmpShp, WorkingShape);
								}
								if (WorkingShape.FOnClick != null) {
									WorkingShape.FOnClick( this);
								}
							}
							FActionTool = TActionTools.dtDragging;
							return;
						}
					}
					// Shapes with a parent are skipped here; they are reached only through the
					// nested search above.
					for (i = 0; i < Selecteds.Length; i++) {
						if (!(Selecteds[i] is TMyLineLinkLine) && !Selecteds[i].HasParentShape()) {
							WorkingShape=Selecteds[i];
							if ((Shift & TShiftState.ssShift) != 0) {
								AddWorkingShapes(WorkingShape);
								return;
							}
							if (GetWorkingShapesCount() == 0) {
								AddWorkingShapes(WorkingShape);
								if (FOnShapeSelected != null) {
									FOnShapeSelected( null, WorkingShape);
								}
								if (WorkingShape.FOnClick != null) {
									WorkingShape.FOnClick( this);
								}
							}
							else {
								TmpShp = WorkingShapes[0];
								RemoveAllWorkingShapes();
								AddWorkingShapes(WorkingShape);
								if (FOnShapeSelected != null) {
									FOnShapeSelected( TmpShp, WorkingShape);
								}
								if (WorkingShape.FOnClick != null) {
									WorkingShape.FOnClick( this);
								}
							}
							FActionTool = TActionTools.dtDragging;
							return;
						}
					}
					// Empty space: since bMouseDown stays set, MouseMove draws a rubber-band
					// rectangle from msOrgPt.
					RemoveAllWorkingShapes();
				break;
				case TActionTools.dtDrawing :
					CAD.Units.CAD.SetDragResizeRotateShapeMode(Canvas);
					RemoveAllWorkingShapes();
					if (FReturnToSelecting) {
						LastAction = TActionTools.dtSelecting;
					}
					else {
						LastAction = TActionTools.dtDrawing;
					}
					SnapXY(ref X, ref Y);
					MovePoint = Types.Point(X,Y);
					msOrgPt = MovePoint;
					// A null WorkingShape means the first press of a new shape. A link line
					// attaches its start end to whatever GetMainShape finds at the press point.
					if (WorkingShape == null) {
						WorkingShape = CreateShapeBySpTool( FShapeTool, null);
						WorkingShape.ShapeNo =  (uint) GetShapesCount();
						if (WorkingShape is TMyLinkLine) {
							ML =  (TMyLinkLine) (WorkingShape);
							tmpMyPt = CAD.Units.CAD.PtToMyPt( MovePoint);
							GetMainShape( ref ML, TLinkLineEndPoint.llStart, ref tmpMyPt);
						}
					}
					// Shift constraints are measured from the last point for polylines, so each
					// segment is constrained on its own, and from the first point for other
					// shapes.
					if (WorkingShape is TMyPolyLine) {
						if (WorkingShape.GetPointsCount() > 0) {
							DrawMakeSquareorHV(Shift, WorkingShape, CAD.Units.CAD.MyPtToPt( WorkingShape.GetPointInZoom( (WorkingShape.GetPointsCount() - 1))), ref MovePoint);
						}
					}
					else {
						if (WorkingShape.GetPointsCount() > 0) {
							DrawMakeSquareorHV(Shift, WorkingShape, CAD.Units.CAD.MyPtToPt( WorkingShape.GetPointInZoom( 0)), ref MovePoint);
						}
					}
					WorkingShape.AddPointByMouse(MovePoint);
					// MovePoint returns to the snapped, unconstrained mouse position, while
					// msOrgPt becomes the point just stored, so the next preview starts there.
					MovePoint = Types.Point(X,Y);
					msOrgPt = CAD.Units.CAD.MyPtToPt( WorkingShape.GetPointInZoom( (WorkingShape.GetPointsCount() - 1)));
					if (WorkingShape is TMyPolyLine) {
						WorkingShape.Drawing( Canvas, msOrgPt, MovePoint);
					}
				break;
				default:
				break;
				}
			}
		}

		/// <summary>
		/// The drag previews in the second switch run only while bMouseDown is set.
		/// </summary>
		protected internal override void MouseMove(TShiftState Shift, int X, int Y)
		{
			base.MouseMove(Shift,X,Y);
			if ((FActionTool!=TActionTools.dtClose)){
				int i;
				TMyShape CF;
				TPoint PtTmp;
				TMyPoint TmpMypt;
				double tmpDouble;
				TRect R;
			switch (FActionTool) {
				case TActionTools.dtDrawing :
					CAD.Units.CAD.SetDragResizeRotateShapeMode( Canvas);
					if (ShapeTool == TDrawTool.SpLinkLine) {
						// Link line tool: the end is tied to any link point under the mouse rather
						// than snapped to the grid. The cast assumes WorkingShape is a TMyLinkLine
						// for this tool.
						InWhichShapeWhichHotLinkId(ref LastHotShapeNo, ref LastHotLinkID, CAD.Units.CAD.MyPoint( (float) X, (float) Y));
						if (WorkingShape != null) {
							((TMyLinkLine) (WorkingShape)).EndSpNo = LastHotShapeNo;
							((TMyLinkLine) (WorkingShape)).EndSpPtId = LastHotLinkID;
						}
					}
					else {
						SnapXY(ref X, ref Y);
					}
					// Runs only after MouseDown has created WorkingShape. DrawMakeSquareorHV may
					// adjust MovePoint for Shift before the new outline is drawn, and the label
					// shows the length to that adjusted point.
					if (WorkingShape != null) {
						WorkingShape.Drawing(Canvas, msOrgPt, MovePoint);
						MovePoint = Types.Point(X,Y);
						DrawMakeSquareorHV(Shift, WorkingShape, msOrgPt, ref MovePoint);
						WorkingShape.Drawing(Canvas, msOrgPt, MovePoint);
						UpdateLabelValue( WorkingShape.GetLengthByUnit( msOrgPt, MovePoint));
					}
				break;
				case TActionTools.dtSelecting :
				case TActionTools.dtRotateSelecting :
					// The cursor comes from the first selected shape reporting something other
					// than crCross; with no selection it is left as is.
					for (i = 0; i < GetWorkingShapesCount(); i++) {
						Cursor = WorkingShapes[i].GetMouseCursor( X, Y);
						if (Cursor != TCursor.crCross) {
							break;
						}
					}
					// Hover hints only while no button is held: the topmost parentless shape under
					// the mouse gets the enter call; with none, the leave call gets null.
					if (!bMouseDown) {
						CF = null;
						for (i = GetShapesCount() - 1; i >= 0; i--) {
							if (!MyShapes[i].HasParentShape() && MyShapes[i].IsClickedMe(Canvas, Types.Point(X,Y))) {
								CF = MyShapes[i];
								break;
							}
						}
						if (CF != null) {
							ShowHintEnterLeaveShape(CF, true, Types.Point(X,Y));
						}
						else {
							ShowHintEnterLeaveShape(CF, false, Types.Point(X,Y));
						}
					}
				break;
				default:
				break;
				}
				UpdateLabelXY(X, Y);
				if (bMouseDown) {
					// ClientOrigin gives the client area in screen coordinates, the frame the
					// cursor is held in during the drag.
					SetCursorClipArea( Types.Rect(ClientOrigin.X, ClientOrigin.Y, ClientOrigin.X + Width, ClientOrigin.Y + Height), 0, 0, false);
					switch (FActionTool) {
						case TActionTools.dtSelecting :
						case TActionTools.dtRotateSelecting :
							SetSelectShapeMode();
							Canvas.Rectangle(msOrgPt.X,msOrgPt.Y,MovePoint.X,MovePoint.Y);
							MovePoint = Types.Point(X,Y);
							Canvas.Rectangle(msOrgPt.X,msOrgPt.Y,MovePoint.X,MovePoint.Y);
						break;
						case TActionTools.dtResizing :
							// Locked shapes ignore the resize. Link line ends are not
							// grid-snapped; the link point under the moved end is tracked in
							// LastHotShapeNo and LastHotLinkID instead.
							if (!WorkingShape.Locked) {
								CAD.Units.CAD.SetDragResizeRotateShapeMode( Canvas);
								WorkingShape.Sizing(Canvas, msOrgPt, MovePoint);
								MovePoint = Types.Point(X,Y);
								if (!(WorkingShape is TMyLinkLine)) {
									SnapXY(ref MovePoint.X, ref MovePoint.Y);
								}
								ResizeMakeSquareorHV(Shift, WorkingShape, msOrgPt, ref MovePoint);
								WorkingShape.Sizing(Canvas, msOrgPt, MovePoint);
								if (WorkingShape is TMyLinkLine) {
									InWhichShapeWhichHotLinkId(ref LastHotShapeNo, ref LastHotLinkID, CAD.Units.CAD.PtToMyPt( MovePoint));
								}
								if (FOnShapeMouseResizing != null) {
									FOnShapeMouseResizing( WorkingShape, GetPointByMode( msOrgPt), GetPointByMode( MovePoint));
								}
								UpdateLabelValue( WorkingShape.GetLengthByUnit( msOrgPt, MovePoint));
							}
						break;
						case TActionTools.dtDragging :
							// PtTmp keeps the previous MovePoint because the loop overwrites
							// MovePoint on its first pass, yet every shape's old outline must be
							// redrawn at that old point.
							PtTmp = MovePoint;
							if (FSnap || FSnapShape) {
								// Snapping tests the selection's bounding box at its would-be
								// position: with msOrgPt (100,100) and the mouse at (107,103) the
								// box shifts by (7,3) and SnapRect may adjust X and Y.
								if (((X - msOrgPt.X) != 0) || ((Y - msOrgPt.Y) != 0)) {
									R = CAD.Units.CAD.myRecttoRect( GetShapesLTRBinZoom( WorkingShapes));
									Types.OffsetRect( ref R, X - msOrgPt.X, Y - msOrgPt.Y);
									SnapRect(R, ref X, ref Y);
								}
							}
							CAD.Units.CAD.SetDragResizeRotateShapeMode( Canvas);
							for (i = 0; i < GetWorkingShapesCount(); i++) {
								CF = WorkingShapes[i];
								// The event reports MovePoint from the previous move, before this
								// move's update.
								if (FOnShapeMouseDragging != null) {
									FOnShapeMouseDragging( CF, GetPointByMode( msOrgPt), GetPointByMode( MovePoint));
								}
								DraggingforShapes(Canvas, CF, msOrgPt, PtTmp);
								MovePoint = Types.Point(X,Y);
								GetMousePointbyDragMode( msOrgPt, ref MovePoint);
								DraggingforShapes(Canvas, CF, msOrgPt, MovePoint);
							}
						break;
						case TActionTools.dtDraggingTextoutPoint :
							// MouseDown set msOrgPt onto the anchor, so the offset puts the
							// diamond at the mouse: anchor (50,20) and mouse (58,25) give
							// (50+58-50, 20+25-20) = (58,25).
							CAD.Units.CAD.DrawDiamond(WorkingShape, Canvas,  CAD.Units.CAD.MyPoint( (float) ((double) WorkingShape.TextOutPoint.X + MovePoint.X - msOrgPt.X), (float) ((double) WorkingShape.TextOutPoint.Y + MovePoint.Y - msOrgPt.Y)), TColor.clGreen);
							MovePoint = Types.Point(X,Y);
							CAD.Units.CAD.SetDragResizeRotateShapeMode( Canvas);
							CAD.Units.CAD.DrawDiamond(WorkingShape, Canvas,  CAD.Units.CAD.MyPoint( (float) ((double) WorkingShape.TextOutPoint.X + MovePoint.X - msOrgPt.X), (float) ((double) WorkingShape.TextOutPoint.Y + MovePoint.Y - msOrgPt.Y)), TColor.clGreen);
						break;
						case TActionTools.dtRotating :
							CAD.Units.CAD.SetDragResizeRotateShapeMode( Canvas);
							CF = WorkingShape;
							if (FOnShapeMouseRotating != null) {
								FOnShapeMouseRotating( CF, GetPointByMode( msOrgPt), GetPointByMode( MovePoint));
							}
							// Grouped shapes rotate about their root parent's center, so children
							// turn with the group. The angle runs from the press point to
							// MovePoint around that center, first for the old point, then the new.
							if (CF.HasParentShape()) {
								TmpMypt = GetRootParentShape( CF).GetCenterPointInZoom();
							}
							else {
								TmpMypt = CF.GetCenterPointInZoom();
							}
							tmpDouble = CF.GetRotatedAngle( CAD.Units.CAD.PtToMyPt( msOrgPt), CAD.Units.CAD.PtToMyPt( MovePoint), TmpMypt);
							RotatingforShapes(Canvas, CF, TmpMypt, tmpDouble);
							MovePoint = Types.Point(X,Y);
							tmpDouble = CF.GetRotatedAngle( CAD.Units.CAD.PtToMyPt( msOrgPt), CAD.Units.CAD.PtToMyPt( MovePoint), TmpMypt);
							RotatingforShapes(Canvas, CF, TmpMypt, tmpDouble);
						break;
						default:
						break;
					}
				}
			}
		}
	}
}
