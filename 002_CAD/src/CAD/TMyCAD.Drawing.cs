/*
 * Keeps link lines attached to moving shapes, builds shapes from a class name or drawing tool,
 * passes drags through child shapes, and paints the layers of a view. Shapes refer to each other
 * by index into MyShapes: children through ChildShapesNo, attached link lines through
 * LinkShapesNo, and line ends through FStartSpNo and FEndSpNo. The recursive walks visit child
 * shapes before the shape itself. DrawAll builds each view in the off-screen MyTmpBitmap, and each
 * layer it draws paints over the one before.
 */
namespace CAD
{
	using Elrevia.Vcl;
	using System;
	using System.ComponentModel;
	using Types = Elrevia.Vcl.Units.Types;
	using SysUtils = Elrevia.Vcl.Units.SysUtils;

	public partial class TMyCAD : TGraphicControl
{
    #region TMyCAD

    /// <summary>
    /// Re-routes every link line attached to AShape or to any of its descendants, recursing into
    /// children first so nested shapes are handled too. Index values in ChildShapesNo and
    /// LinkShapesNo are cast to int and used directly as MyShapes indices, so they must be in
    /// range, and each LinkShapesNo entry must refer to a TMyLinkLine or the cast throws.
    /// </summary>
    internal void ChangeLinkShapes(TMyShape AShape)
    {
        if (AShape.HasChildShapes())
        {
            for (int i = 0; i <= (AShape.ChildShapesNo.Length - 1); i++)
                ChangeLinkShapes(MyShapes[(int)AShape.ChildShapesNo[i]]);
        }
        if (AShape.HasLinkShapes())
        {
            for (int i = 0; i <= (AShape.LinkShapesNo.Length - 1); i++)
            {
                TMyLinkLine LLine = (TMyLinkLine)MyShapes[(int)AShape.LinkShapesNo[i]];
                // A line with three points or fewer has no spare middle section that the manual
                // branches could keep, so it is switched to auto mode and fully re-routed.
                if (LLine.GetPointsCount() <= 3)
                    LLine.IsAutoMode = true;
                if (LLine.IsAutoMode)
                {
                    TMyShape StartShape;
                    TMyPoint StartPt;
                    // An end index above -1 means the line is attached at that end, so the end
                    // point is taken from the attached shape's link point. Otherwise the line's
                    // own first or last point is reused as a free end.
                    if (LLine.FStartSpNo > -1)
                    {
                        StartShape = MyShapes[LLine.FStartSpNo];
                        StartPt = LLine.ZoomedValuePt(StartShape.LinkPoints[LLine.StartSpPtId]);
                    }
                    else
                    {
                        StartShape = null;
                        StartPt = LLine.GetPointInZoom(0);
                    }
                    TMyShape EndShape;
                    TMyPoint EndPt;
                    if (LLine.FEndSpNo > -1)
                    {
                        EndShape = MyShapes[LLine.FEndSpNo];
                        EndPt = LLine.ZoomedValuePt(EndShape.LinkPoints[LLine.EndSpPtId]);
                    }
                    else
                    {
                        EndShape = null;
                        EndPt = LLine.GetPointInZoom(LLine.GetPointsCount() - 1);
                    }
                    // Auto mode discards the current route and lets GetPath build a new one
                    // between the two end points, with no preferred starting direction.
                    GetPath(Canvas, ref LLine, StartShape, StartPt, EndShape, EndPt, Tdirections.dNone);
                }
                else
                {
                    // When Start or End Sp change place,u must translate line
                    if (LLine.FStartSpNo == AShape.ShapeNo)
                    {
                        // Rebuilds only the head of the line, from the start shape's link point to
                        // point 3. Points 3 onward are saved and appended afterwards. For a
                        // six-point line P0..P5, the tail P3, P4, P5 is saved, GetPath writes a
                        // fresh route ending at P3, and P3..P5 are then appended after it.
                        TMyShape StartShape = MyShapes[LLine.FStartSpNo];
                        TMyPoint StartPt = LLine.ZoomedValuePt(StartShape.LinkPoints[LLine.StartSpPtId]);
                        TMyShape EndShape = null;
                        TMyPoint EndPt = LLine.GetPointInZoom(3);
                        TMyPoint[] TempLinePoints = new TMyPoint[LLine.GetPointsCount() - 3];
                        for (int j = 3; j <= (LLine.GetPointsCount() - 1); j++)
                            TempLinePoints[j - 3] = LLine.GetPoint(j);
                        TDirAndPoint[] ADirPts = null;
                        // The direction from point 2 to point 3 guides how the new head runs into
                        // the kept tail. When GetReferDir returns two directions, no single
                        // direction is forced and dNone is passed. Otherwise the first direction
                        // is used.
                        Units.CAD.GetReferDir(LLine.GetPoint(2), LLine.GetPoint(3), ref ADirPts, Tdirections.dNone);
                        // ThePoints is emptied before GetPath so that the re-routed head becomes
                        // the start of the rebuilt point list.
                        LLine.ThePoints = new TMyPoint[0];
                        if ((ADirPts != null ? ADirPts.Length : 0) == 2)
                            GetPath(Canvas, ref LLine, StartShape, StartPt, EndShape, EndPt, Tdirections.dNone);
                        else
                            GetPath(Canvas, ref LLine, StartShape, StartPt, EndShape, EndPt, ADirPts[0].Dir);
                        for (int j = 0; j <= (TempLinePoints.Length - 1); j++)
                        {
                            TMyPoint[] NewPoints = LLine.ThePoints;
                            Array.Resize(ref NewPoints, (NewPoints != null ? NewPoints.Length : 0) + 1);
                            NewPoints[NewPoints.Length - 1] = TempLinePoints[j];
                            LLine.ThePoints = NewPoints;
                        }
                    }
                    // when Start or End Sp change place,u must translate line
                    if (LLine.FEndSpNo == AShape.ShapeNo)
                    {
                        // Rebuilds the tail of the line for an end-shape move. The route is made
                        // from the end shape's link point back toward point count-4, so GetPath
                        // starts at the moved shape. If both ends sit on AShape, this block runs
                        // after the start block and works on the points that block produced.
                        TMyShape StartShape = MyShapes[LLine.FEndSpNo];
                        TMyPoint StartPt = LLine.ZoomedValuePt(StartShape.LinkPoints[LLine.EndSpPtId]);
                        TMyShape EndShape = null;
                        TMyPoint EndPt = LLine.GetPointInZoom(LLine.GetPointsCount() - 4);
                        TDirAndPoint[] ADirPts = null;
                        Units.CAD.GetReferDir(LLine.GetPointInZoom(LLine.GetPointsCount() - 3), LLine.GetPointInZoom(LLine.GetPointsCount() - 2), ref ADirPts, Tdirections.dNone);
                        TMyPoint[] TempLinePoints = new TMyPoint[0];
                        // Keeps points 0 through count-4. With six points P0..P5 that is P0, P1,
                        // P2, and the route is then grown back from the end shape to P2.
                        for (int j = 0; j <= (LLine.GetPointsCount() - 4); j++)
                        {
                            Array.Resize(ref TempLinePoints, TempLinePoints.Length + 1);
                            TempLinePoints[TempLinePoints.Length - 1] = LLine.GetPoint(j);
                        }
                        GetPath(Canvas, ref LLine, StartShape, StartPt, EndShape, EndPt, Tdirections.dNone);
                        // GetPath produced the new section from the end shape outward, so it is
                        // appended in reverse order to keep the line running from start to end.
                        for (int j = (LLine.ThePoints != null ? LLine.ThePoints.Length : 0) - 1; j >= 0; j--)
                        {
                            Array.Resize(ref TempLinePoints, TempLinePoints.Length + 1);
                            TempLinePoints[TempLinePoints.Length - 1] = LLine.ThePoints[j];
                        }
                        LLine.ThePoints = new TMyPoint[0];
                        LLine.ThePoints = new TMyPoint[TempLinePoints.Length];
                        for (int j = 0; j <= (TempLinePoints.Length - 1); j++)
                            LLine.ThePoints[j] = TempLinePoints[j];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the highlighted link target: the id goes to -1 and the shape reference is cleared.
    /// </summary>
    internal void ClearAllLinkHot() { mcHotLinkId = -1; mcHotLinkShape = null; }

    /// <summary>
    /// Maps a stored class name to a new shape instance. Matching is ordinal and therefore
    /// case-sensitive and exact. Any unrecognised name returns null, so callers must check the
    /// result. When no parent is given, this control is used.
    /// </summary>
    internal TMyShape CreateShapeByName(string MyShapeName, TMyCAD TheParent = null)
    {
	    TMyShape Result;
	    if (TheParent == null)
		    TheParent = this;
        if (string.CompareOrdinal(MyShapeName, "TMyRectangle") == 0)
            Result = new TMyRectangle(TheParent);
        else if (string.CompareOrdinal(MyShapeName, "TMyLinkPoint") == 0)
            Result = new TMyLinkPoint(TheParent);
        else if (string.CompareOrdinal(MyShapeName, "TMyLineLinkLine") == 0)
            Result = new TMyLineLinkLine(TheParent);
        else if (string.CompareOrdinal(MyShapeName, "TMyEllipse") == 0)
            Result = new TMyEllipse(TheParent);
        else if (string.CompareOrdinal(MyShapeName, "TMyLine") == 0)
            Result = new TMyLine(TheParent);
        else if (string.CompareOrdinal(MyShapeName, "TMyRuleLine") == 0)
            Result = new TMyRuleLine(TheParent);
        else if (string.CompareOrdinal(MyShapeName, "TMyPolyLine") == 0)
            Result = new TMyPolyLine(TheParent);
        else if (string.CompareOrdinal(MyShapeName, "TMyPolygon") == 0)
            Result = new TMyPolygon(TheParent);
        else if (string.CompareOrdinal(MyShapeName, "TMyPolyBezier") == 0)
            Result = new TMyPolyBezier(TheParent);
        else if (string.CompareOrdinal(MyShapeName, "TMyText") == 0)
            Result = new TMyText(TheParent);
        else if (string.CompareOrdinal(MyShapeName, "TMyImage") == 0)
            Result = new TMyImage(TheParent);
        else if (string.CompareOrdinal(MyShapeName, "TMyElliArc") == 0)
            Result = new TMyElliArc(TheParent);
        else if (string.CompareOrdinal(MyShapeName, "TMyLinkLine") == 0)
			Result = new TMyLinkLine(TheParent);
        else if (string.CompareOrdinal(MyShapeName, "TMyCombine") == 0)
            Result = new TMyCombine(TheParent);
        else if (string.CompareOrdinal(MyShapeName, "TMyGroup") == 0)
            Result = new TMyGroup(TheParent);
        else
            Result = null;
	    return Result;
    }

    /// <summary>
    /// Maps a drawing tool to a new shape of the matching type. Each shape is constructed with this
    /// control, and a tool with no case here returns null.
    /// </summary>
    internal TMyShape CreateShapeBySpTool(TDrawTool aSpTool, Component TheParent = null)
    {
        if (TheParent == null)
		    TheParent = this;
        TMyShape Result;
        if (aSpTool == TDrawTool.SpPolyLine)
            Result = new TMyPolyLine(this);
        else if (aSpTool == TDrawTool.SpLine)
            Result = new TMyLine(this);
        else if (aSpTool == TDrawTool.SpRuleLine)
            Result = new TMyRuleLine(this);
        else if (aSpTool == TDrawTool.SpRectangle)
            Result = new TMyRectangle(this);
        else if (aSpTool == TDrawTool.SpLinkPoint)
            Result = new TMyLinkPoint(this);
        else if (aSpTool == TDrawTool.SpLineLinkLine)
            Result = new TMyLineLinkLine(this);
        else if (aSpTool == TDrawTool.SpEllipse)
            Result = new TMyEllipse(this);
        else if (aSpTool == TDrawTool.SpText)
            Result = new TMyText(this);
        else if (aSpTool == TDrawTool.SpElliArc)
            Result = new TMyElliArc(this);
        else if (aSpTool == TDrawTool.SpImage)
            Result = new TMyImage(this);
        else if (aSpTool == TDrawTool.SpPolyBezier)
            Result = new TMyPolyBezier(this);
        else if (aSpTool == TDrawTool.SpPolygon)
            Result = new TMyPolygon(this);
        else if (aSpTool == TDrawTool.SpLinkLine)
            Result = new TMyLinkLine(this);
        else
            Result = null;
        return Result;
    }

    /// <summary>
    /// Writes an integer in square brackets at (x, y) on the control's canvas with a solid brush,
    /// overdrawing whatever is beneath it.
    /// </summary>
    internal void DebugVar(int x, int y, int i)
    {
        Canvas.Brush.Style = TBrushStyle.bsSolid;
        Canvas.Brush.Color = (TColor)8421504;
        Canvas.Pen.Color = (TColor)255;
        Canvas.TextOut(x, y, "[" + SysUtils.IntToStr(i) + "]");
    }

    /// <summary>
    /// Same as DebugVar but for a floating-point value formatted by FloatToStr.
    /// </summary>
    internal void DebugVarf(int x, int y, double f)
    {
        Canvas.Brush.Style = TBrushStyle.bsSolid;
        Canvas.Brush.Color = (TColor)8421504;
        Canvas.Pen.Color = (TColor)255;
        Canvas.TextOut(x, y, "[" + SysUtils.FloatToStr(f) + "]");
    }

    /// <summary>
    /// Applies a move offset to a shape and its whole child subtree, children first. Each shape
    /// checks only its own Locked flag, so a locked parent still lets its unlocked children move.
    /// </summary>
    internal void DragChangeValueDxDyforShapes(TMyShape AShape, double dx, double dy)
    {
        if (AShape.HasChildShapes())
        {
            for (int i = 0; i <= (AShape.ChildShapesNo.Length - 1); i++)
                DragChangeValueDxDyforShapes(MyShapes[(int)AShape.ChildShapesNo[i]], dx, dy);
        }
		if (!AShape.Locked)
			AShape.DragChangeValuedxdy(dx, dy);
    }

    /// <summary>
    /// Draws drag feedback for a shape tree. Unlike DragChangeValueDxDyforShapes, a shape with
    /// children is not dragged itself: only unlocked shapes without children call Draging.
    /// </summary>
    internal void DraggingforShapes(TCanvas MyCanvas, TMyShape AShape, TPoint aMsOrgPt, TPoint amsMovPt)
    {
        if (AShape.HasChildShapes())
        {
            for (int i = 0; i <= (AShape.ChildShapesNo.Length - 1); i++)
                DraggingforShapes(MyCanvas, MyShapes[(int)AShape.ChildShapesNo[i]], aMsOrgPt, amsMovPt);
        }
        else if (!AShape.Locked)
            AShape.Draging(MyCanvas, aMsOrgPt, amsMovPt);
    }

    /// <summary>
    /// Sizes the temporary bitmap to ARect and paints it in layers, each covering the last:
    /// background, background image, grid, then shapes. The image is offset by -Left and -Top so it
    /// stays fixed to drawing coordinates while ARect scrolls.
    /// </summary>
    internal void DrawAll(TRect ARect)
    {
        ((TGraphic)MyTmpBitmap).Width = ARect.Right - ARect.Left;
        ((TGraphic)MyTmpBitmap).Height = ARect.Bottom - ARect.Top;
        FillBackground(MyTmpBitmap, ARect);
        DrawBkBitmap(MyTmpBitmap, -ARect.Left, -ARect.Top, false);
        DrawGrid(MyTmpBitmap, ARect);
        DrawAllShape(MyTmpBitmap.Canvas,ARect);
    }

    /// <summary>
    /// Fills the whole bitmap, using FColorOfBackground only when FPrintBackground is set and a
    /// fixed colour otherwise.
    /// </summary>
    internal void DrawBackground(TBitmap ABitmap)
    {
        ABitmap.Canvas.Brush.Style = TBrushStyle.bsSolid;
        if (FPrintBackground)
            ABitmap.Canvas.Brush.Color = FColorOfBackground;
        else
            ABitmap.Canvas.Brush.Color = (TColor)16777215;
        ABitmap.Canvas.FillRect(Types.Rect(0, 0, ((TGraphic)ABitmap).Width, ((TGraphic)ABitmap).Height));
    }

    internal void DrawBkBitmap(TBitmap ABitmap, int OffSetX, int OffSetY, bool TiletoOther = false)
    {
        // Does nothing without an image of positive size, which also keeps the tile divisions
        // below from dividing by zero. The Center and Stretch modes size against the control
        // (base.Width and base.Height), not against ABitmap.
        if ((BkBitmap != null) && (((TGraphic)BkBitmap).Width > 0) && (((TGraphic)BkBitmap).Height > 0))
        {
            // draw left to top
            if (FBkBitmapMode == TBkBitmapMode.LeftTop)
                ABitmap.Canvas.CopyRect(Types.Rect(OffSetX, OffSetY, ((TGraphic)BkBitmap).Width + OffSetX, ((TGraphic)BkBitmap).Height + OffSetY), BkBitmap.Canvas, BkBitmap.Canvas.ClipRect);
            // draw center
            if (FBkBitmapMode == TBkBitmapMode.Center)
                ABitmap.Canvas.CopyRect(Types.Rect((base.Width - ((TGraphic)BkBitmap).Width) / 2 + OffSetX, (base.Height - ((TGraphic)BkBitmap).Height) / 2 + OffSetY,
                    (base.Width - ((TGraphic)BkBitmap).Width) / 2 + ((TGraphic)BkBitmap).Width + OffSetX, (base.Height - ((TGraphic)BkBitmap).Height) / 2 + ((TGraphic)BkBitmap).Height + OffSetY),
                    BkBitmap.Canvas, BkBitmap.Canvas.ClipRect);
            // draw stretch
            if (FBkBitmapMode == TBkBitmapMode.Stretch)
                ABitmap.Canvas.CopyRect(Types.Rect(OffSetX, OffSetY, base.Width + OffSetX, base.Height + OffSetY), BkBitmap.Canvas, BkBitmap.Canvas.ClipRect);
            // Tile counts come from integer division, and the loops run to that count inclusive,
            // so a partial tile covers the far edge. Example: 500 pixels wide with 200-pixel tiles
            // gives iMax 2 and tiles at 0, 200 and 400. TiletoOther makes ABitmap's size the area
            // instead of the control's.
            if (FBkBitmapMode == TBkBitmapMode.Tiled)
            {
                int jMax, j, iMax, i;
                if (TiletoOther)
                {
                    iMax = ((TGraphic)ABitmap).Width;
                    jMax = ((TGraphic)ABitmap).Height;
                }
                else
                {
                    iMax = base.Width;
                    jMax = base.Height;
                }
                iMax = iMax / ((TGraphic)BkBitmap).Width;
                jMax = jMax / ((TGraphic)BkBitmap).Height;
                for (i = 0; i <= iMax; i++)
                    for (j = 0; j <= jMax; j++)
                        ABitmap.Canvas.CopyRect(Types.Rect(i * ((TGraphic)BkBitmap).Width + OffSetX, j * ((TGraphic)BkBitmap).Height + OffSetY,
                            (i + 1) * ((TGraphic)BkBitmap).Width + OffSetX, (j + 1) * ((TGraphic)BkBitmap).Height + OffSetY),
                            BkBitmap.Canvas, BkBitmap.Canvas.ClipRect);
            }
        }
    }

    internal void DrawBorder(TBitmap ABitmap)
    {
        // Draws a one-pixel outline inset from each edge by the margin times FZoom, with a clear
        // brush so the interior is left untouched. For example, zoom 2 with a left margin of 10
        // puts the left side at x 20.
        if (FPrintABorder)
        {
            ABitmap.Canvas.Pen.Color = (TColor)0;
            ABitmap.Canvas.Pen.Width = 1;
            ABitmap.Canvas.Pen.Style = TPenStyle.psSolid;
            ABitmap.Canvas.Brush.Style = TBrushStyle.bsClear;
            ABitmap.Canvas.Rectangle(Types.Rect((int)Math.Round(FPrintABorderToLeft * FZoom), (int)Math.Round(FPrintABorderToTop * FZoom), (int)Math.Round(((TGraphic)ABitmap).Width - FPrintABorderToRight * FZoom), (int)Math.Round(((TGraphic)ABitmap).Height - FPrintABorderToBottom * FZoom)));
        }
    }

    internal void DrawGrid(TBitmap ABitmap, TRect ARect)
    {
        // Grid spacing is truncated to int. A spacing below 1 becomes 0 and skips the grid, which
        // also avoids the modulo by zero and a loop whose step would never advance.
        if (FGridOperation.GridType != TGridType.gNone)
        {
            int j, i;
            int vVar = (int)FGridOperation.GridHeight;
            int hVar = (int)FGridOperation.GridWidth;
            if ((vVar != 0) && (hVar != 0))
            {
                // The remainders shift the first line so the grid stays fixed to drawing
                // coordinates when ARect scrolls. Example: Left 130 and spacing 50 give hMod 30,
                // so lines fall at bitmap x -30, 20, 70, which are drawing x 100, 150, 200.
                int vMod = ARect.Top % vVar;
                int hMod = ARect.Left % hVar;
                // Processing is true only while the grid is being drawn and is reset afterwards.
                Processing = true;
                if (FGridOperation.GridShow)
                {
                    if (FGridOperation.GridType == TGridType.gDot)
                    {
                        // Dots use the same hMod and vMod shift as the line grid.
                        for (i = -hMod; i <= ((TGraphic)ABitmap).Width; i = (i + hVar))
                            for (j = -vMod; j <= ((TGraphic)ABitmap).Height; j = (j + vVar))
                            {
                                ABitmap.Canvas.Pen.Color = FGridOperation.GridColor;
                                ABitmap.Canvas.Pen.Style = TPenStyle.psSolid;
                                ABitmap.Canvas.Pen.Width = (int)FGridOperation.GridPenSize;
                                ABitmap.Canvas.Pen.Mode = TPenMode.pmCopy;
                                ABitmap.Canvas.Brush.Style = TBrushStyle.bsSolid;
                                ABitmap.Canvas.Brush.Color = FGridOperation.GridColor;
                                // Each dot is a filled square reaching GridPenSize on each side of
                                // the grid point, with the centre pixel also set to the grid
                                // colour.
                                ABitmap.Canvas.Rectangle(i - FGridOperation.GridPenSize, j - FGridOperation.GridPenSize,
                                    i + FGridOperation.GridPenSize, j + FGridOperation.GridPenSize);
                                ABitmap.Canvas.set_Pixels(i, j, FGridOperation.GridColor);
                            }
                    }
                    if (FGridOperation.GridType == TGridType.gLine)
                    {
                        ABitmap.Canvas.Pen.Color = FGridOperation.GridColor;
                        ABitmap.Canvas.Pen.Style = TPenStyle.psSolid;
                        ABitmap.Canvas.Pen.Width = (int)FGridOperation.GridPenSize;
                        ABitmap.Canvas.Pen.Mode = TPenMode.pmCopy;
                        for (i = -hMod; i <= ((TGraphic)ABitmap).Width; i = (i + hVar))
                        {
                            ABitmap.Canvas.MoveTo(i, 0);
                            ABitmap.Canvas.LineTo(i, ((TGraphic)ABitmap).Height);
                        }
                        for (j = -vMod; j <= ((TGraphic)ABitmap).Height; j = (j + vVar))
                        {
                            ABitmap.Canvas.MoveTo(0, j);
                            ABitmap.Canvas.LineTo(((TGraphic)ABitmap).Width, j);
                        }
                    }
                }
                Processing = false;
            }
        }
    }

    internal void DrawHeadFoot(TBitmap ABitmap)
    {
        TPoint PageHeadWidthHeight;
        TPoint PageFootWidthHeight;
        int PageHeadX = 0;
        int PageFootX = 0;
        // The header x is the scaled left margin, the scaled width minus text width minus the
        // right margin, or half the spare width when centred. Any other alignment leaves it at 0.
        switch (FPageHeadAlignment)
        {
            case TAlignment.taLeftJustify:
                {
                    PageHeadX = (int)Math.Round(FPrintABorderToLeft * FZoom);
                    break;
                }

            case TAlignment.taRightJustify:
                {
                    PageHeadWidthHeight = Units.CAD.GetTextWidthHeight(ABitmap.Canvas, FPageHead, FPageHeadFont, 0, FZoom);
                    PageHeadX = (int)Math.Round(((TGraphic)ABitmap).Width * FZoom - PageHeadWidthHeight.X - FPrintABorderToRight * FZoom);
                    break;
                }

            case TAlignment.taCenter:
                {
                    PageHeadWidthHeight = Units.CAD.GetTextWidthHeight(ABitmap.Canvas, FPageHead, FPageHeadFont, 0, FZoom);
                    PageHeadX = (int)Math.Round((((TGraphic)ABitmap).Width * FZoom - PageHeadWidthHeight.X) / 2);
                    break;
                }
        }
        int PageHeadY = (int)Math.Round(FPageHeadToTop * FZoom);
        switch (FPageFootAlignment)
        {
            case TAlignment.taLeftJustify:
                {
                    PageFootX = (int)Math.Round(FPrintABorderToLeft * FZoom);
                    break;
                }

            case TAlignment.taRightJustify:
                {
                    PageFootWidthHeight = Units.CAD.GetTextWidthHeight(ABitmap.Canvas, FPageFoot, FPageFootFont, 0, FZoom);
                    PageFootX = (int)Math.Round(((TGraphic)ABitmap).Width * FZoom - PageFootWidthHeight.X - FPrintABorderToRight * FZoom);
                    break;
                }

            case TAlignment.taCenter:
                {
                    PageFootWidthHeight = Units.CAD.GetTextWidthHeight(ABitmap.Canvas, FPageFoot, FPageFootFont, 0, FZoom);
                    PageFootX = (int)Math.Round((((TGraphic)ABitmap).Width * FZoom - PageFootWidthHeight.X) / 2);
                    break;
                }
        }
        // The footer height is always measured, whatever the alignment, because the footer y sits
        // that far above the scaled bottom margin.
        PageFootWidthHeight = Units.CAD.GetTextWidthHeight(ABitmap.Canvas, FPageFoot, FPageFootFont, 0, FZoom);
        int PageFootY = (int)Math.Round(((TGraphic)ABitmap).Height - (FPageFootToBottom * FZoom + PageFootWidthHeight.Y));
    }

    internal void DrawMakeSquareorHV(TShiftState Shift, TMyShape AShape, TPoint msOrgPt, ref TPoint msMovPt)
    {
        // With Shift held, msMovPt is adjusted in place. A line snaps to whichever axis has the
        // larger movement; on a tie it goes horizontal. The square case checks WorkingShape rather
        // than AShape.
        if ((Shift & TShiftState.ssShift) != 0)
        {
			if (AShape is TMyLine)
			{
				if (Math.Abs(msMovPt.X - msOrgPt.X) < Math.Abs(msMovPt.Y - msOrgPt.Y))
					msMovPt.X = msOrgPt.X;
				else
					msMovPt.Y = msOrgPt.Y;
			}
			else if (WorkingShape is TMyRectangle)
            {
                // A zero movement on an axis is bumped to 1 so the sign division below never
                // divides by zero.
                if ((msMovPt.X - msOrgPt.X) == 0)
                    msMovPt.X = (int)(msOrgPt.X + 1);
                if ((msMovPt.Y - msOrgPt.Y) == 0)
                    msMovPt.Y = (int)(msOrgPt.Y + 1);
                // The longer side is cut to the length of the shorter one while keeping its sign.
                // Example: origin (10,10) and mouse (40,-5) give dx 30 and dy -15, so X becomes 10
                // + 15 × 1 = 25 and the shape is a 15×15 square.
                if (Math.Abs(msMovPt.X - msOrgPt.X) > Math.Abs(msMovPt.Y - msOrgPt.Y))
                    msMovPt.X = (int)(msOrgPt.X + Math.Round(Math.Abs(msMovPt.Y - msOrgPt.Y) * ((double)Math.Abs(msMovPt.X - msOrgPt.X) / (msMovPt.X - msOrgPt.X))));
                else
                    msMovPt.Y = (int)(msOrgPt.Y + Math.Round(Math.Abs(msMovPt.X - msOrgPt.X) * ((double)Math.Abs(msMovPt.Y - msOrgPt.Y) / (msMovPt.Y - msOrgPt.Y))));
            }
        }
    }

    #endregion TMyCAD
}

}
