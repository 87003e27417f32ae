/*
 * Models one drawable shape on a DrawingCanvas owner. Its vertices (ThePoints) and connection
 * points (LinkPoints) are stored in unzoomed units: coordinates arriving from the screen are
 * divided by the owner's zoom, and those going back to the screen are multiplied by it. Property
 * setters route through Set* methods. Several of these call back into the owner to rotate, flip,
 * lock or repaint, and they pass style changes down to child shapes through DoPenBrushChange.
 * DrawGradient fills GradBmp from the colour pair and the gradient style, and PowerDrawShape clips
 * that bitmap to the polygon before stroking the outline. SaveToStream and LoadFromStream share
 * one field order, and the reader branches on the owner's DiskFileVersion. The component,
 * persistent and object members at the end forward to helper classes, passing this instance.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;

namespace CAD;

[Elrevia.Delphi.TUnitName("CAD")]
public partial class TMyShape : Component, System.IDisposable, IComponentHelperMembers, IPersistentHelperMembers
{
    /// <summary>
    /// Rotation in radians, as used with RotateAPoint, Cos and Sin. SetAngle writes it directly
    /// only when the shape has no points; otherwise RotateChangeValueByAngle adds each delta and
    /// normalises it with RecaclinRad.
    /// </summary>
    internal float FAngle;

    /// <summary>
    /// Owned brush. SetBrush copies into it with Assign rather than taking the caller's object, and
    /// Dispose frees it together with any bitmap it holds.
    /// </summary>
    internal TBrush FBrush;

    internal string FCaption;

    /// <summary>
    /// When false, DrawInfo draws nothing, even if Info has text.
    /// </summary>
    internal bool FCaptionShow;

    /// <summary>
    /// First colour of the gradient. DrawGradient maps it to palette index 0, and setting it
    /// through ColorBegin rebuilds GradBmp.
    /// </summary>
    internal TColor FColorBegin;

    /// <summary>
    /// Last colour of the gradient, mapped to palette indexes 255 and 256 by DrawGradient.
    /// </summary>
    internal TColor FColorEnd;

    internal TFont FFont;

    internal TGradientStyle FGradientStyle;

    /// <summary>
    /// Text drawn centred on TextOutPoint by DrawInfo, and persisted after the gradient style.
    /// </summary>
    internal string FInfo;

    /// <summary>
    /// Toggled by FlipHoriz. SetGradientStyle and the flip setters read it to mirror GradBmp
    /// through FlipReverseCopyRect.
    /// </summary>
    internal bool FIsFlipHorz;

    internal bool FIsFlipVert;

    /// <summary>
    /// When true, DrawHotLinkSquare returns without drawing. SetLocked does not write this field;
    /// it hands the change to the owner.
    /// </summary>
    internal bool FLocked;

    /// <summary>
    /// The owning canvas. Nearly every geometry, zoom and drawing method casts it to DrawingCanvas,
    /// so the owner must be of that type.
    /// </summary>
    internal Component FOwner;

    internal TPen FPen;

    internal int FTag;

    /// <summary>
    /// Key/value store persisted as counted string pairs. The UserData setter replaces this
    /// reference instead of copying into it, and Dispose frees whichever object is held at that
    /// time.
    /// </summary>
    internal TUserData FUserData;

    internal bool FVisible;

    /// <summary>
    /// Holds a single handler. The OnClick event replaces it on add rather than chaining handlers.
    /// </summary>
    internal TNotifyEvent FOnClick;

    /// <summary>
    /// 24-bit pattern bitmap rebuilt by DrawGradient and stretched over the filled polygon by
    /// PowerDrawShape.
    /// </summary>
    internal TBitmap GradBmp;

    /// <summary>
    /// Connection points in unzoomed units. They are moved, rotated, scaled and flipped together
    /// with ThePoints, and InWhichLinkHot hit-tests them.
    /// </summary>
    internal TMyPoint[] LinkPoints;

    /// <summary>
    /// Numbers of linked shapes. Dispose clears the array, and AssignAShape copies it while
    /// AssignWithoutRelation leaves it alone.
    /// </summary>
    internal uint[] LinkShapesNo;

    /// <summary>
    /// Reset to -1 by both assign methods.
    /// </summary>
    internal int SelectedHotId;

    /// <summary>
    /// Cached centre used as the pivot for rotation, flips and text placement. Drawed,
    /// SizeChangeValueByScale and the assign methods recompute it, and dragging shifts it; rotation
    /// and flips leave it unchanged.
    /// </summary>
    public TMyPoint CenterPoint;

    /// <summary>
    /// Shape numbers of children. DoPenBrushChange uses each one both to look up the shape and as
    /// an index into the owner's MyShapes. The constructor leaves the array null, which every
    /// reader here treats as empty.
    /// </summary>
    public uint[] ChildShapesNo;

    public int LayerID;

    /// <summary>
    /// -1 means the shape has no parent; HasParentShape tests for a value above -1.
    /// </summary>
    public int ParentShapeNo;

    public uint ShapeId;

    public uint ShapeNo;

    /// <summary>
    /// Anchor for the Info text, in unzoomed units. Drawed places it 10 units below the lowest
    /// vertex.
    /// </summary>
    public TMyPoint TextOutPoint;

    /// <summary>
    /// Vertices in unzoomed units. GetLeftTop, GetRightBottom and the other extent getters read
    /// element 0 unconditionally, so they need at least one point.
    /// </summary>
    public TMyPoint[] ThePoints;

    /// <summary>
    /// Set at the end of Dispose so a second call does nothing.
    /// </summary>
    protected internal bool Disposed_;

    /// <summary>
    /// The getter reads FOwner directly, while the setter goes through SetOwner, which does not
    /// replace the FOwner reference.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public Component Owner
    {
        get
        {
            Component Getresult = FOwner;
            return Getresult;
        }
        set
        {
            Component Value_ = value;
            SetOwner(Value_);
        }
    }

    [System.ComponentModel.Browsable(true)]
    public float Angle
    {
        get
        {
            float Getresult = FAngle;
            return Getresult;
        }
        set
        {
            float Value_ = value;
            SetAngle(Value_);
        }
    }

    [System.ComponentModel.Browsable(true)]
    public TBrush Brush
    {
        get
        {
            TBrush Getresult = FBrush;
            return Getresult;
        }
        set
        {
            TBrush Value_ = value;
            SetBrush(Value_);
        }
    }

    [System.ComponentModel.Browsable(true)]
    public string Caption
    {
        get
        {
            string Getresult = FCaption;
            return Getresult;
        }
        set
        {
            string Value_ = value;
            SetCaption(Value_);
        }
    }

    [DefaultValue((short)(-1))]
    [System.ComponentModel.Browsable(true)]
    public bool CaptionShow
    {
        get
        {
            bool Getresult = FCaptionShow;
            return Getresult;
        }
        set
        {
            bool Value_ = value;
            SetCaptionShow(Value_);
        }
    }

    [DefaultValue(16777215)]
    [System.ComponentModel.Browsable(true)]
    public TColor ColorBegin
    {
        get
        {
            TColor Getresult = FColorBegin;
            return Getresult;
        }
        set
        {
            TColor Value_ = value;
            SetColorBegin(Value_);
        }
    }

    [DefaultValue(0)]
    [System.ComponentModel.Browsable(true)]
    public TColor ColorEnd
    {
        get
        {
            TColor Getresult = FColorEnd;
            return Getresult;
        }
        set
        {
            TColor Value_ = value;
            SetColorEnd(Value_);
        }
    }

    [System.ComponentModel.Browsable(true)]
    public TFont Font
    {
        get
        {
            TFont Getresult = FFont;
            return Getresult;
        }
        set
        {
            TFont Value_ = value;
            SetFont(Value_);
        }
    }

    [DefaultValue((short)23)]
    [System.ComponentModel.Browsable(true)]
    public TGradientStyle GradientStyle
    {
        get
        {
            TGradientStyle Getresult = FGradientStyle;
            return Getresult;
        }
        set
        {
            TGradientStyle Value_ = value;
            SetGradientStyle(Value_);
        }
    }

    [System.ComponentModel.Browsable(true)]
    public string Info
    {
        get
        {
            string Getresult = FInfo;
            return Getresult;
        }
        set
        {
            string Value_ = value;
            SetInfo(Value_);
        }
    }

    [System.ComponentModel.Browsable(true)]
    public bool IsFlipHorz
    {
        get
        {
            bool Getresult = FIsFlipHorz;
            return Getresult;
        }
        set
        {
            bool Value_ = value;
            SetIsFlipHorz(Value_);
        }
    }

    [System.ComponentModel.Browsable(true)]
    public bool IsFlipVert
    {
        get
        {
            bool Getresult = FIsFlipVert;
            return Getresult;
        }
        set
        {
            bool Value_ = value;
            SetIsFlipVert(Value_);
        }
    }

    [System.ComponentModel.Browsable(true)]
    public bool Locked
    {
        get
        {
            bool Getresult = FLocked;
            return Getresult;
        }
        set
        {
            bool Value_ = value;
            SetLocked(Value_);
        }
    }

    [System.ComponentModel.Browsable(true)]
    public TPen Pen
    {
        get
        {
            TPen Getresult = FPen;
            return Getresult;
        }
        set
        {
            TPen Value_ = value;
            SetPen(Value_);
        }
    }

    [System.ComponentModel.Browsable(true)]
    public int Tag
    {
        get
        {
            int Getresult = FTag;
            return Getresult;
        }
        set
        {
            int Value_ = value;
            SetTag(Value_);
        }
    }

    /// <summary>
    /// Unlike Brush, Pen and Font, the setter stores the given object itself, so the shape shares
    /// it with the caller from then on.
    /// </summary>
    [System.ComponentModel.Browsable(true)]
    public TUserData UserData
    {
        get
        {
            TUserData Getresult = FUserData;
            return Getresult;
        }
        set
        {
            TUserData Value_ = value;
            FUserData = Value_;
        }
    }

    [System.ComponentModel.Browsable(true)]
    public bool Visible
    {
        get
        {
            bool Getresult = FVisible;
            return Getresult;
        }
        set
        {
            bool Value_ = value;
            SetVisible(Value_);
        }
    }

    /// <summary>
    /// Reads and writes go through the component helper. SetName also copies the new name into
    /// Caption when Caption is empty.
    /// </summary>
    public string Name
    {
        [return: TComponentName]
        get
        {
            string Getresult = GetName();
            return Getresult;
        }
        set
        {
            SetName(value);
        }
    }

    /// <summary>
    /// Synchronized locks on the instance, so reading and writing the handler cannot interleave
    /// with the event accessors.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public TNotifyEvent get_OnClick()
    {
        TNotifyEvent Getresult = FOnClick;
        return Getresult;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnClick(TNotifyEvent Value)
    {
        FOnClick = Value;
    }

    /// <summary>
    /// Add overwrites whatever handler is stored. Remove clears the field only when the given
    /// handler is the one currently stored, so removing any other handler is ignored.
    /// </summary>
    public event TNotifyEvent OnClick
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add => set_OnClick(value);
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            if (get_OnClick() == value)
                set_OnClick(null);
        }
    }

    /// <summary>
    /// With no points there is nothing to rotate, so only the number is stored. Otherwise the pivot
    /// is the centre of the root parent for a grouped shape, so the whole group turns about one
    /// point, or the shape's own centre when it has no parent. This method leaves FAngle to the
    /// owner call in that case.
    /// </summary>
    internal void SetAngle(float Value)
    {
        if (GetPointsCount() == 0)
        {
            FAngle = Value;
        }
        else
        {
            TMyPoint a;
            if (HasParentShape())
            {
                a = ((DrawingCanvas)Owner).GetRootParentShape(this).GetCenterPoint();
            }
            else
            {
                a = GetCenterPoint();
            }
            ((DrawingCanvas)Owner).RotateChangeValueforShapes(this, a, Value);
        }
    }

    /// <summary>
    /// Copies the values into the owned brush, which keeps its OnChange hook to DoPenBrushChange
    /// from the constructor.
    /// </summary>
    internal void SetBrush([In] TBrush Value)
    {
        FBrush.Assign(Value);
    }

    internal void SetCaption([In] string Value)
    {
        FCaption = Value;
    }

    internal void SetCaptionShow(bool Value)
    {
        FCaptionShow = Value;
    }

    /// <summary>
    /// Does nothing when the colour is unchanged. Otherwise it rebuilds the gradient first, so
    /// children copy an up-to-date value, then pushes the style to child shapes and repaints the
    /// owner.
    /// </summary>
    internal void SetColorBegin([In] TColor Value)
    {
        if (FColorBegin != Value)
        {
            FColorBegin = Value;
            DrawGradient();
            DoPenBrushChange(this);
            ((DrawingCanvas)Owner).Invalidate();
        }
    }

    internal void SetColorEnd([In] TColor Value)
    {
        if (FColorEnd != Value)
        {
            FColorEnd = Value;
            DrawGradient();
            DoPenBrushChange(this);
            ((DrawingCanvas)Owner).Invalidate();
        }
    }

    internal void SetFont([In] TFont Value)
    {
        FFont.Assign(Value);
    }

    /// <summary>
    /// The order matters: the children are updated first, then GradBmp is rebuilt and mirrored to
    /// match the current flip flags, so the pattern lines up with a flipped shape, and only then is
    /// the owner repainted.
    /// </summary>
    internal void SetGradientStyle([In] TGradientStyle Value)
    {
        if (FGradientStyle != Value)
        {
            FGradientStyle = Value;
            DoPenBrushChange(this);
            DrawGradient();
            CAD.Units.CAD.FlipReverseCopyRect(ref GradBmp, FIsFlipHorz, FIsFlipVert);
            ((DrawingCanvas)Owner).Invalidate();
        }
    }

    internal void SetInfo([In] string Value)
    {
        FInfo = Value;
    }

    /// <summary>
    /// Acts only when Value differs from the current flag: asks the owner to flip once, then
    /// rebuilds the gradient and mirrors it to match the current flags.
    /// </summary>
    internal void SetIsFlipHorz(bool Value)
    {
        // This setter never assigns FIsFlipHorz itself; the shape's FlipHoriz method is the code
        // here that toggles it.
        if (FIsFlipHorz != Value) ((DrawingCanvas)Owner).FlipHoriz(this);
        DrawGradient();
        CAD.Units.CAD.FlipReverseCopyRect(ref GradBmp, FIsFlipHorz, FIsFlipVert);
    }

    /// <summary>
    /// Same steps as SetIsFlipHorz for the vertical axis. The flag is not assigned here; FlipVert
    /// toggles it.
    /// </summary>
    internal void SetIsFlipVert(bool Value)
    {
        if (FIsFlipVert != Value) ((DrawingCanvas)Owner).FlipVert(this);
        DrawGradient();
        CAD.Units.CAD.FlipReverseCopyRect(ref GradBmp, FIsFlipHorz, FIsFlipVert);
    }

    /// <summary>
    /// The owner applies the lock, and FLocked is not written in this method. The repaint runs only
    /// when the requested value differs from the current flag.
    /// </summary>
    internal void SetLocked([In] bool Value)
    {
        if (FLocked != Value)
        {
            ((DrawingCanvas)Owner).LockUnLockforShapes(this, Value);
            ((DrawingCanvas)Owner).Invalidate();
        }
    }

    /// <summary>
    /// Passes Value to Assign on a TPersistentHelper view of the current owner object. The FOwner
    /// field keeps pointing at the same canvas.
    /// </summary>
    internal void SetOwner(Component Value)
    {
        (Elrevia.Delphi.Units.System.HelperCast(FOwner, typeof(TPersistentHelper)) as IPersistentHelperMembers).Assign(Value);
    }

    internal void SetPen([In] TPen Value)
    {
        FPen.Assign(Value);
    }

    internal void SetTag(int Value)
    {
        FTag = Value;
    }

    internal void SetVisible(bool Value)
    {
        FVisible = Value;
    }

    /// <summary>
    /// Gives the shape its own copies of the owner's pen, brush and font. The OnChange hooks are
    /// attached only after the copies are made, so the initial Assign calls do not run
    /// DoPenBrushChange. The remaining fields get defaults: no rotation, caption shown, no
    /// gradient, unlocked, visible, empty point and link arrays, and no parent.
    /// </summary>
    public TMyShape(DrawingCanvas AOwner)
    {
        // Registers the instance with the persistent helper before any other member is touched.
        TPersistentHelper.Create(this);
        FOwner = AOwner;
        FPen = new TPen();
        FBrush = new TBrush();
        FFont = new TFont();
        FPen.Assign(AOwner.Pen);
        FBrush.Assign(AOwner.Brush);
        FFont.Assign(AOwner.Font);
        FPen.set_OnChange(DoPenBrushChange);
        FBrush.set_OnChange(DoPenBrushChange);
        FFont.set_OnChange(DoPenBrushChange);
        FAngle = 0f;
        FCaptionShow = true;
        FColorBegin = (TColor)16777215;
        FColorEnd = (TColor)0;
        FGradientStyle = TGradientStyle.gsNone;
        FIsFlipHorz = false;
        FIsFlipVert = false;
        FLocked = false;
        FUserData = new TUserData();
        FVisible = true;
        GradBmp = new TBitmap();
        // DrawGradient builds its palette from RGB triples, so the pattern bitmap is kept at 24
        // bits per pixel.
        GradBmp.PixelFormat = TPixelFormat.pf24bit;
        LinkPoints = new TMyPoint[0];
        LinkShapesNo = new uint[0];
        ParentShapeNo = -1;
        ThePoints = new TMyPoint[0];
    }

    /// <summary>
    /// Runs once. The relation arrays are cleared and the points removed before the owned drawing
    /// objects are freed. The brush bitmap is freed explicitly before the brush, and the component
    /// base is disposed last, just before the flag is set.
    /// </summary>
    public virtual void Dispose()
    {
        if (!Disposed_)
        {
            ChildShapesNo = new uint[0];
            LinkShapesNo = new uint[0];
            CAD.Units.CAD.RemoveAllPoints(this);
            FPen.Free();
            if (FBrush.Bitmap != null)
                FBrush.Bitmap.Free();
            FBrush.Free();
            FFont.Free();
            GradBmp.Free();
            FUserData.Free();
            base.Dispose();
            Disposed_ = true;
        }
    }

    /// <summary>
    /// Hooked to the OnChange events of the pen, brush and font, and called by the colour and
    /// gradient setters. It is skipped while the owner is loading, so reading a file does not
    /// overwrite children's stored styles. Each child that still exists receives the pen, brush,
    /// font, colours and gradient style. The child's own setters run DoPenBrushChange again when a
    /// value changes, so the style cascades down to grandchildren.
    /// </summary>
    internal void DoPenBrushChange(object Sender)
    {
        TMyShape MyShape;
        DrawingCanvas AOwner = (DrawingCanvas)Owner;
        if (!AOwner.IsLoading)
        {
            MyShape = this;
            int last = (MyShape.ChildShapesNo?.Length ?? 0) - 1;
            for (int i = 0; i <= last; i++)
            {
                // The lookup by number confirms the child exists. The next line then indexes
                // MyShapes with the same number, so shape numbers must equal list positions.
                if (AOwner.GetShapeByNo((int)ChildShapesNo[i]) != null)
                {
                    TMyShape myShape = AOwner.MyShapes[(int)ChildShapesNo[i]];
                    myShape.Pen.Assign(MyShape.Pen);
                    myShape.Brush.Assign(MyShape.Brush);
                    myShape.Font.Assign(MyShape.Font);
                    myShape.ColorBegin = MyShape.ColorBegin;
                    myShape.ColorEnd = MyShape.ColorEnd;
                    myShape.GradientStyle = MyShape.GradientStyle;
                }
            }
        }
    }

    /// <summary>
    /// Turns the two screen positions into a pixel offset and moves the shape by it. Descendants
    /// can override either step.
    /// </summary>
    internal virtual void DragChangeValue(TPoint FromP, TPoint ToP)
    {
        int dx = 0;
        int dy = 0;
        CAD.Units.CAD.GetDxDy(FromP, ToP, ref dx, ref dy);
        DragChangeValuedxdy(dx, dy);
    }

    /// <summary>
    /// dx and dy are screen pixels at the current zoom. Each point add divides them by the zoom;
    /// for example, at zoom 2 a 10-pixel drag moves a vertex 5 units. A zero offset returns early,
    /// leaving every point unchanged.
    /// </summary>
    internal virtual void DragChangeValuedxdy(double dx, double dy)
    {
        if (dx != 0.0 || dy != 0.0)
        {
            int last = GetPointsCount() - 1;
            for (int i = 0; i <= last; i++)
            {
                PointAddXY(i, dx, dy);
            }
            last = GetLinkPointsCount() - 1;
            for (int i = 0; i <= last; i++)
            {
                LinkPointAddXY(i, dx, dy);
            }
            // The cached centre and the text anchor are shifted by the same unzoomed amount, so
            // they stay aligned with the vertices without a recompute.
            CenterPoint.X = (float)((double)CenterPoint.X + dx / (double)((DrawingCanvas)Owner).Zoom);
            CenterPoint.Y = (float)((double)CenterPoint.Y + dy / (double)((DrawingCanvas)Owner).Zoom);
            TextOutPoint.X = (float)((double)TextOutPoint.X + dx / (double)((DrawingCanvas)Owner).Zoom);
            TextOutPoint.Y = (float)((double)TextOutPoint.Y + dy / (double)((DrawingCanvas)Owner).Zoom);
        }
    }

    /// <summary>
    /// Hook for drawing the in-progress drag preview; the base does nothing.
    /// </summary>
    internal virtual void Draging(TCanvas MyCanvas, TPoint FromP, TPoint ToP)
    {
    }

    /// <summary>
    /// Called when interactive drawing ends. It fixes the centre from the finished vertices and
    /// puts the text anchor 10 units below the lowest vertex. For example, vertices with Y from 20
    /// to 80 put the text at Y 90, horizontally at the centre.
    /// </summary>
    internal virtual void Drawed(TPoint FromP, ref TPoint ToP)
    {
        CenterPoint = ComputeCenterPoint();
        TextOutPoint.X = CenterPoint.X;
        TextOutPoint.Y = (float)((double)GetRightBottom().Y + 10.0);
    }

    internal virtual void DrawHot(TCanvas MyCanvas)
    {
    }

    /// <summary>
    /// APoint is in zoomed (screen) coordinates. The square spans 5 pixels each side of the rounded
    /// point; for example, (100.4, 50.6) gives the rectangle (95, 46, 105, 56). With the NotXor pen
    /// mode, drawing the same square twice restores the pixels, which InWhichLinkHot uses to erase
    /// the previous highlight.
    /// </summary>
    internal void DrawHotLinkSquare(TCanvas MyCanvas, TMyPoint APoint)
    {
        if (Locked)
            return;
        CAD.Units.CAD.SetDrawHotMode(MyCanvas);
        MyCanvas.Pen.Width = 2;
        MyCanvas.Pen.Color = (TColor)255;
        MyCanvas.Pen.Mode = TPenMode.pmNotXor;
        MyCanvas.Brush.Style = TBrushStyle.bsClear;
        TRect square = Types.Rect((int)System.Math.Round(APoint.X - 5d), (int)System.Math.Round(APoint.Y - 5d), (int)System.Math.Round(APoint.X + 5d), (int)System.Math.Round(APoint.Y + 5d));
        MyCanvas.Rectangle(square);
    }

    /// <summary>
    /// Skips drawing when Info is empty or null, or when the caption is hidden. Otherwise the text
    /// anchor is scaled to screen pixels and the text is shifted up and left by half its measured
    /// size so it is centred there. For example, anchor (50, 90) at zoom 2 gives (100, 180), and a
    /// 40×12 text block is drawn at (80, 174).
    /// </summary>
    internal void DrawInfo(TCanvas MyCanvas)
    {
        TPoint Apoint;
        TPoint from;
        string myString = Info;
        if ((myString?.Length ?? 0) > 0 && FCaptionShow)
        {
            from.X = (int)System.Math.Round(TextOutPoint.X * ((DrawingCanvas)Owner).Zoom);
            from.Y = (int)System.Math.Round(TextOutPoint.Y * ((DrawingCanvas)Owner).Zoom);
            TPoint textWidthHeight = CAD.Units.CAD.GetTextWidthHeight(MyCanvas, FInfo, FFont, 0.0, ((DrawingCanvas)Owner).FZoom);
            Apoint.X = (int)System.Math.Round((double)from.X - textWidthHeight.X / 2.0);
            TPoint textWidthHeight2 = CAD.Units.CAD.GetTextWidthHeight(MyCanvas, FInfo, FFont, 0.0, ((DrawingCanvas)Owner).FZoom);
            Apoint.Y = (int)System.Math.Round((double)from.Y - textWidthHeight2.Y / 2.0);
            CAD.Units.CAD.MyLogTextOut(MyCanvas, Apoint.X, Apoint.Y, FInfo, FFont, 0.0, ((DrawingCanvas)Owner).FZoom);
        }
    }

    internal virtual void Drawing(TCanvas MyCanvas, TPoint FromP, TPoint ToP)
    {
    }

    /// <summary>
    /// Converts the on-screen distance between two points into the owner's unit. The pixel distance
    /// is divided by the screen's pixels per inch, then multiplied by Ratio over Zoom to undo the
    /// zoom. For example, 192 pixels at 96 PPI with Ratio 1 and Zoom 2 gives 2 × 0.5 = 1 inch,
    /// shown as "    25.40 mm". A unit matching none of the cases returns null.
    /// </summary>
    internal virtual string GetLengthByUnit(TPoint FromPt, TPoint ToPt)
    {
        string Result = null;
        double scale = (double)((DrawingCanvas)Owner).Ratio / (double)((DrawingCanvas)Owner).Zoom;
        double inches = (double)CAD.Units.CAD.GetLengthinPixel(CAD.Units.CAD.PtToMyPt(FromPt), CAD.Units.CAD.PtToMyPt(ToPt)) / (double)Forms.Screen.PixelsPerInch;
        switch (((DrawingCanvas)Owner).TheUNIT)
        {
            case TUnits.mm:
                Result = SysUtils.Format("%9.2f", new object[1] { scale * inches * 25.4 }) + " mm";
                break;
            case TUnits.cm:
                Result = SysUtils.Format("%9.2f", new object[1] { scale * inches * 25.4 / 10.0 }) + " cm";
                break;
            case TUnits.dm:
                Result = SysUtils.Format("%9.2f", new object[1] { scale * inches * 25.4 / 100.0 }) + " dm";
                break;
            case TUnits.m:
                Result = SysUtils.Format("%9.2f", new object[1] { scale * inches * 25.4 / 1000.0 }) + " m";
                break;
            case TUnits.inch:
                Result = SysUtils.Format("%9.2f", new object[1] { scale * inches }) + " in";
                break;
            case TUnits.pixel:
                Result = SysUtils.Format("%9.2f", new object[1] { scale * inches * Forms.Screen.PixelsPerInch }) + " pixel(s)";
                break;
        }
        return Result;
    }

    /// <summary>
    /// Moves APoint to just outside the nearest edge of AShape's zoomed bounding rectangle, offset
    /// by 25 zoomed pixels on that axis; the other coordinate is kept. On a tie, later tests win,
    /// so bottom beats top and right beats left. For example, with rect (0,0,100,50), point (90,20)
    /// and zoom 1, the distances are 90, 10, 20 and 30, so the result is (125, 20).
    /// </summary>
    internal TMyPoint GetMagicPoint(TMyShape AShape, TMyPoint APoint)
    {
        double margin;
        double distLeft;
        double distRight;
        double distTop;
        double distBottom;
        TMyPoint Result = APoint;
        margin = 25.0 * ((DrawingCanvas)Owner).Zoom;
        TRect rect = CAD.Units.CAD.myRecttoRect(((DrawingCanvas)Owner).GetShapesLTRBinZoom(new TMyShape[1] { AShape }));
        distLeft = (double)APoint.X - (double)rect.Left;
        distRight = (double)rect.Right - (double)APoint.X;
        distTop = (double)APoint.Y - (double)rect.Top;
        distBottom = (double)rect.Bottom - (double)APoint.Y;
        double minDist = Elrevia.Vcl.Units.Math.Min(Elrevia.Vcl.Units.Math.Min(distLeft, distRight), Elrevia.Vcl.Units.Math.Min(distTop, distBottom));
        if (minDist == distLeft)
        {
            Result = CAD.Units.CAD.MyPoint((float)(rect.Left - margin), APoint.Y);
        }
        if (minDist == distRight)
        {
            Result = CAD.Units.CAD.MyPoint((float)(rect.Right + margin), APoint.Y);
        }
        if (minDist == distTop)
        {
            Result = CAD.Units.CAD.MyPoint(APoint.X, (float)(rect.Top - margin));
        }
        if (minDist == distBottom)
        {
            Result = CAD.Units.CAD.MyPoint(APoint.X, (float)(rect.Bottom + margin));
        }
        return Result;
    }

    /// <summary>
    /// The base offers a cross cursor everywhere; descendants can vary it by position.
    /// </summary>
    internal virtual TCursor GetMouseCursor(int x, int y)
    {
        TCursor Result = TCursor.crCross;
        return Result;
    }

    /// <summary>
    /// Returns the signed angle, in radians, that carries FromP to Top about the given centre. This
    /// parameter hides the CenterPoint field inside this method.
    /// </summary>
    [return: Elrevia.Delphi.Extended]
    internal double GetRotatedAngle(TMyPoint FromP, TMyPoint Top, TMyPoint CenterPoint)
    {
        double Result;
        double toAngle;
        double delta;
        TMyPoint aPoint = CenterPoint;
        // A vertical offset gives ±π/2 according to the sign of dy, instead of dividing by zero
        // inside ArcTan.
        if (FromP.X - aPoint.X == 0f)
        {
            Result = (FromP.Y - aPoint.Y) / System.Math.Abs((double)(FromP.Y - aPoint.Y)) * 3.141592653589793 / 2.0;
        }
        else
        {
            Result = Elrevia.Delphi.Units.System.ArcTan((FromP.Y - aPoint.Y) / (FromP.X - aPoint.X));
        }
        // ArcTan only yields angles between -π/2 and π/2. These quadrant tests, using the signs
        // reported by PointInQuadrantX/Y, move the angle into its full-circle position before the
        // absolute value is taken.
        if (CAD.Units.CAD.PointInQuadrantX(FromP, aPoint) > 0 && CAD.Units.CAD.PointInQuadrantY(FromP, aPoint) < 0)
        {
            Result = 3.141592653589793 + Result;
        }
        if (CAD.Units.CAD.PointInQuadrantX(FromP, aPoint) > 0 && CAD.Units.CAD.PointInQuadrantY(FromP, aPoint) > 0)
        {
            Result = 3.141592653589793 + System.Math.Abs(Result);
        }
        if (CAD.Units.CAD.PointInQuadrantX(FromP, aPoint) < 0 && CAD.Units.CAD.PointInQuadrantY(FromP, aPoint) > 0)
        {
            Result = 6.283185307179586 - System.Math.Abs(Result);
        }
        Result = System.Math.Abs(Result);
        if (Top.X - aPoint.X == 0f)
        {
            toAngle = (Top.Y - aPoint.Y) / System.Math.Abs((double)(Top.Y - aPoint.Y)) * 3.141592653589793 / 2.0;
        }
        else
        {
            toAngle = Elrevia.Delphi.Units.System.ArcTan((Top.Y - aPoint.Y) / (Top.X - aPoint.X));
        }
        if (CAD.Units.CAD.PointInQuadrantX(Top, aPoint) > 0 && CAD.Units.CAD.PointInQuadrantY(Top, aPoint) < 0)
        {
            toAngle = 3.141592653589793 + toAngle;
        }
        if (CAD.Units.CAD.PointInQuadrantX(Top, aPoint) > 0 && CAD.Units.CAD.PointInQuadrantY(Top, aPoint) > 0)
        {
            toAngle = 3.141592653589793 + System.Math.Abs(toAngle);
        }
        if (CAD.Units.CAD.PointInQuadrantX(Top, aPoint) < 0 && CAD.Units.CAD.PointInQuadrantY(Top, aPoint) > 0)
        {
            toAngle = 6.283185307179586 - System.Math.Abs(toAngle);
        }
        toAngle = System.Math.Abs(toAngle);
        delta = toAngle - Result;
        // A positive constraint snaps the delta to a multiple of that many degrees. For example,
        // 0.3 rad is about 17.19°; with a 15° step, Round(1.146) = 1 gives 15°, returned as 0.2618
        // rad.
        if (((DrawingCanvas)Owner).FRotateConstraintDegree > 0)
        {
            delta = (double)((long)System.Math.Round(Elrevia.Vcl.Units.Math.RadToDeg(delta) / ((DrawingCanvas)Owner).FRotateConstraintDegree) * ((DrawingCanvas)Owner).FRotateConstraintDegree);
            delta = Elrevia.Vcl.Units.Math.DegToRad(delta);
        }
        return delta;
    }

    /// <summary>
    /// Builds a zero-size rectangle at the zoomed text anchor and grows it by the owner's HotSize,
    /// so a click within that margin of the anchor counts as a hit.
    /// </summary>
    internal bool InTextPointHot(TPoint APoint)
    {
        bool Result;
        Result = (Types.PtInRect(CAD.Units.CAD.ExpandRect(CAD.Units.CAD.PtToARect(CAD.Units.CAD.MyPtToPt(ZoomedValuePt(TextOutPoint)), CAD.Units.CAD.MyPtToPt(ZoomedValuePt(TextOutPoint))), ((DrawingCanvas)Owner).HotSize), APoint) ? true : false);
        return Result;
    }

    internal virtual int InWhichHot(TPoint APoint)
    {
        int Result = -1;
        return Result;
    }

    /// <summary>
    /// Returns the index of the link point within 5 pixels of APoint, or -1. APoint is in zoomed
    /// coordinates. The owner's mcHotLinkShape and mcHotLinkId record which square is currently
    /// highlighted. Because the squares are XOR-drawn, highlighting a new point also redraws the
    /// old square to erase it. A repeat hit on the same point draws nothing, and a miss erases the
    /// old square and resets the record.
    /// </summary>
    internal int InWhichLinkHot(TMyPoint APoint)
    {
        int Result = -1;
        DrawingCanvas AOwner = (DrawingCanvas)Owner;
        int last = GetLinkPointsCount() - 1;
        for (int i = 0; i <= last; i++)
        {
            TMyPoint linkPointInZoom = GetLinkPointInZoom(i);
            TPoint aPoint2 = Types.Point((int)System.Math.Round((double)linkPointInZoom.X), (int)System.Math.Round((double)GetLinkPointInZoom(i).Y));
            // The hit box is the rounded link point expanded by 5 pixels, compared against APoint
            // rounded to whole pixels.
            if (Types.PtInRect(CAD.Units.CAD.ExpandRect(CAD.Units.CAD.PtToARect(aPoint2, aPoint2), 5), CAD.Units.CAD.MyPtToPt(APoint)))
            {
                Result = i;
                if (AOwner.mcHotLinkId != i)
                {
                    DrawHotLinkSquare(AOwner.Canvas, GetLinkPointInZoom(i));
                    if (AOwner.mcHotLinkId > -1 && AOwner.mcHotLinkShape != null)
                    {
                        DrawHotLinkSquare(AOwner.Canvas, AOwner.mcHotLinkShape.GetLinkPointInZoom(AOwner.mcHotLinkId));
                    }
                    AOwner.mcHotLinkShape = this;
                    AOwner.mcHotLinkId = i;
                }
                return Result;
            }
        }
        if (AOwner.mcHotLinkId > -1 && AOwner.mcHotLinkShape != null)
        {
            DrawHotLinkSquare(AOwner.Canvas, AOwner.mcHotLinkShape.GetLinkPointInZoom(AOwner.mcHotLinkId));
        }
        AOwner.mcHotLinkShape = null;
        AOwner.mcHotLinkId = -1;
        return Result;
    }

    /// <summary>
    /// Base hit test for clicks on the shape body; descendants supply the geometry.
    /// </summary>
    internal virtual bool IsClickedMe(TCanvas MyCanvas, TPoint APoint)
    {
        bool Result = false;
        return Result;
    }

    /// <summary>
    /// Descendants decide when a mouse action completes a new shape; the base never ends drawing.
    /// </summary>
    internal virtual bool IsDrawingFinished(TMouseButton Button, TPoint msMovPt)
    {
        bool Result = false;
        return Result;
    }

    /// <summary>
    /// Adds a screen-pixel offset to one link point after dividing it by the owner's zoom. The
    /// index is not range-checked.
    /// </summary>
    internal void LinkPointAddXY(int PointID, double x, double y)
    {
        LinkPoints[PointID].X = (float)(checked((double)LinkPoints[PointID].X + x / (double)((DrawingCanvas)Owner).FZoom));
        LinkPoints[PointID].Y = (float)(checked((double)LinkPoints[PointID].Y + y / (double)((DrawingCanvas)Owner).FZoom));
    }

    /// <summary>
    /// The same screen-to-unzoomed conversion as PointAddXY, for the X axis only.
    /// </summary>
    internal void PointAddX(int PointID, [Elrevia.Delphi.Extended] double x)
    {
        ThePoints[PointID].X = (float)checked((double)ThePoints[PointID].X + x / (double)((DrawingCanvas)Owner).FZoom);
    }

    internal void PointAddXY(int PointID, [Elrevia.Delphi.Extended] double x, [Elrevia.Delphi.Extended] double y)
    {
        ThePoints[PointID].X = (float)(checked((double)ThePoints[PointID].X + x / (double)((DrawingCanvas)Owner).FZoom));
        ThePoints[PointID].Y = (float)(checked((double)ThePoints[PointID].Y + y / (double)((DrawingCanvas)Owner).FZoom));
    }

    internal void PointAddY(int PointID, [Elrevia.Delphi.Extended] double y)
    {
        ThePoints[PointID].Y = (float)checked((double)ThePoints[PointID].Y + y / (double)((DrawingCanvas)Owner).FZoom);
    }

    /// <summary>
    /// Rotates every vertex, every link point and the text anchor about ACp by dAngle, then adds
    /// dAngle to FAngle and normalises the result. A shape with no points is left untouched,
    /// including its angle. CenterPoint is not recomputed here.
    /// </summary>
    internal virtual void RotateChangeValueByAngle(TMyPoint ACp, double dAngle)
    {
        double angle = FAngle;
        if (GetPointsCount() != 0)
        {
            TMyPoint aPoint;
            int last = GetPointsCount() - 1;
            for (int i = 0; i <= last; i++)
            {
                aPoint = GetPoint(i);
                SetPoint(i, CAD.Units.CAD.RotateAPoint(aPoint, ACp, (float)dAngle));
            }
            last = GetLinkPointsCount() - 1;
            for (int i = 0; i <= last; i++)
            {
                aPoint = GetLinkPoint(i);
                SetLinkPoint(i, CAD.Units.CAD.RotateAPoint(aPoint, ACp, (float)dAngle));
            }
            TextOutPoint = CAD.Units.CAD.RotateAPoint(TextOutPoint, ACp, (float)dAngle);
            FAngle = (float)(angle + dAngle);
            CAD.Units.CAD.RecaclinRad(ref FAngle);
        }
    }

    internal virtual void Rotating(TCanvas MyCanvas, TMyPoint ACp, [Elrevia.Delphi.Extended] double dAngle)
    {
    }

    /// <summary>
    /// Writes raw unzoomed coordinates; no zoom conversion is applied.
    /// </summary>
    internal void SetLinkPoint(int PointID, TMyPoint APoint)
    {
        SetLinkPointX(PointID, APoint.X);
        SetLinkPointY(PointID, APoint.Y);
    }

    internal void SetLinkPointX(int PointID, [Elrevia.Delphi.Extended] double x)
    {
        LinkPoints[PointID].X = (float)x;
    }

    internal void SetLinkPointY(int PointID, double y)
    {
        LinkPoints[PointID].Y = (float)y;
    }

    internal void SetPointX(int PointID, float x)
    {
        ThePoints[PointID].X = x;
    }

    /// <summary>
    /// The base only records an undo snapshot, and only for a top-level shape, so grouped children
    /// do not add their own undo entries.
    /// </summary>
    internal virtual void SizeChangeValue(TMyPoint FromP, TMyPoint ToP)
    {
        if (!HasParentShape())
        {
            DrawingCanvas TheGraphicControl = (DrawingCanvas)Owner;
            TMyShape[] NewShape = new TMyShape[1] { this };
            string NewOperation = "ACT_CHANGE";
            TheGraphicControl.PushtoUndoRedoShapeList(NewShape, NewOperation);
        }
    }

    /// <summary>
    /// Scales the shape in its own unrotated frame. Each point is rotated back by -FAngle about
    /// oldCenterPoint, scaled away from ReferPoint by the X and Y ratios, then rotated forward
    /// again, so a rotated shape stretches along its own axes. For example, with no rotation,
    /// ReferPoint (0,0) and ratios 2 and 1, the point (10,5) becomes (20,5). The centre is
    /// recomputed from the new vertices at the end.
    /// </summary>
    internal void SizeChangeValueByScale(double ScaleRatioX, double ScaleRatioY, TMyPoint ReferPoint, TMyPoint oldCenterPoint, TMyPoint newCenterPoint)
    {
        float angle = FAngle;
        TMyPoint myPoint;
        TMyPoint scaled;
        int last = GetLinkPointsCount() - 1;
        for (int i = 0; i <= last; i++)
        {
            myPoint = CAD.Units.CAD.RotateAPoint(GetLinkPoint(i), oldCenterPoint, (float)(-(double)angle));
            scaled.X = (float)(ReferPoint.X + (myPoint.X - ReferPoint.X) * ScaleRatioX);
            scaled.Y = (float)(ReferPoint.Y + (myPoint.Y - ReferPoint.Y) * ScaleRatioY);
            myPoint = scaled;
            if (angle != 0f)
            {
                myPoint.X = (float)(myPoint.X + (scaled.X - myPoint.X) * System.Math.Abs(Elrevia.Delphi.Units.System.Cos(angle)));
                myPoint.Y = (float)(myPoint.Y + (scaled.Y - myPoint.Y) * System.Math.Abs(Elrevia.Delphi.Units.System.Sin(angle)));
            }
            myPoint = CAD.Units.CAD.RotateAPoint(myPoint, oldCenterPoint, angle);
            SetLinkPoint(i, myPoint);
        }
        last = GetPointsCount() - 1;
        for (int i = 0; i <= last; i++)
        {
            myPoint = CAD.Units.CAD.RotateAPoint(GetPoint(i), oldCenterPoint, (float)(-(double)angle));
            scaled.X = (float)(ReferPoint.X + (myPoint.X - ReferPoint.X) * ScaleRatioX);
            scaled.Y = (float)(ReferPoint.Y + (myPoint.Y - ReferPoint.Y) * ScaleRatioY);
            myPoint = scaled;
            if (angle != 0f)
            {
                myPoint.X = (float)(myPoint.X + (scaled.X - myPoint.X) * System.Math.Abs(Elrevia.Delphi.Units.System.Cos(angle)));
                myPoint.Y = (float)(myPoint.Y + (scaled.Y - myPoint.Y) * System.Math.Abs(Elrevia.Delphi.Units.System.Sin(angle)));
            }
            myPoint = CAD.Units.CAD.RotateAPoint(myPoint, oldCenterPoint, angle);
            SetPoint(i, myPoint);
        }
        // The text anchor goes through the same unrotate, scale and rotate steps, so the caption
        // keeps its place relative to the shape.
        myPoint = CAD.Units.CAD.RotateAPoint(TextOutPoint, oldCenterPoint, (float)(-(double)angle));
        scaled.X = (float)(ReferPoint.X + (myPoint.X - ReferPoint.X) * ScaleRatioX);
        scaled.Y = (float)(ReferPoint.Y + (myPoint.Y - ReferPoint.Y) * ScaleRatioY);
        myPoint = scaled;
        if (angle != 0f)
        {
            myPoint.X = (float)(myPoint.X + (scaled.X - myPoint.X) * System.Math.Abs(Elrevia.Delphi.Units.System.Cos(angle)));
            myPoint.Y = (float)(myPoint.Y + (scaled.Y - myPoint.Y) * System.Math.Abs(Elrevia.Delphi.Units.System.Sin(angle)));
        }
        myPoint = CAD.Units.CAD.RotateAPoint(myPoint, oldCenterPoint, angle);
        TextOutPoint = myPoint;
        CenterPoint = ComputeCenterPoint();
    }

    internal virtual void Sizing(TCanvas MyCanvas, TPoint FromP, TPoint ToP)
    {
    }

    /// <summary>
    /// Converts an unzoomed point to screen pixels by multiplying both coordinates by the owner's
    /// zoom.
    /// </summary>
    internal TMyPoint ZoomedValuePt([In] TMyPoint value)
    {
        TMyPoint Result;
        Result.X = (float)checked((double)value.X * ((DrawingCanvas)Owner).FZoom);
        Result.Y = (float)checked((double)value.Y * ((DrawingCanvas)Owner).FZoom);
        return Result;
    }

    /// <summary>
    /// The mouse position is in screen pixels; AddPoint divides it by the zoom before storing it.
    /// </summary>
    protected internal virtual void AddPointByMouse(TPoint APoint)
    {
        AddPoint(CAD.Units.CAD.PtToMyPt(APoint));
    }

    /// <summary>
    /// Creates a geometric pen with the given style, colour and width and selects it into the
    /// canvas. The new handle and the handle it replaced are returned through NewH and Oldh so the
    /// caller can restore and delete them. The width is scaled by the zoom only when drawing to the
    /// printer canvas, with a floor of 1; for example, width 1 at zoom 0.4 rounds to 0 and becomes
    /// 1. The style ordinal must fall within the nine entries of PenStyleTable.
    /// </summary>
    protected internal void SetPS(TCanvas ACanvas, TPenStyle b, TColor aColor, int w, [HGDIOBJ] ref uint NewH, [HGDIOBJ] ref uint Oldh)
    {
        int width;
        tagLOGBRUSH lplb = default;
        lplb.lbStyle = 0u;
        lplb.lbColor = (uint)(int)aColor;
        if (object.Equals(ACanvas, Printers.Printer().Canvas))
        {
            width = (int)System.Math.Round(w * ((DrawingCanvas)Owner).Zoom);
            if (width < 1)
                width = 1;
        }
        else
        {
            width = w;
        }
        NewH = Windows.ExtCreatePen(65792u | PenStyleTable.PenStyles[(int)(byte)b], (uint)width, ref lplb, 0u, IntPtr.Zero);
        Oldh = Windows.SelectObject(ACanvas.Handle, NewH);
    }

    /// <summary>
    /// The Win32 pen styles PS_SOLID to PS_ALTERNATE, indexed by the TPenStyle ordinal.
    /// </summary>
    internal static class PenStyleTable
    {
        internal static readonly uint[] PenStyles = { 0u, 1u, 2u, 3u, 4u, 5u, 6u, 7u, 8u };
    }

    /// <summary>
    /// Rebuilds GradBmp as the pattern of the current gradient style, with colours running from
    /// ColorBegin at index 0 to ColorEnd at index 255 (index 256, which only the radial corners
    /// reach, is ColorEnd too). PowerDrawShape stretches the pattern over the shape. With gsNone
    /// the bitmap is left as it is.
    /// </summary>
    internal void DrawGradient()
    {
        // Indexed by the ordinal of FGradientStyle, so the order of this list must match the order
        // of the TGradientStyle values. An ordinal outside the 24 entries, such as an unexpected
        // byte read from a stream, throws an index exception.
        TPatternBuilder[] Builders =
        {
            CAD.Units.CAD.RadialCentral, CAD.Units.CAD.RadialTop, CAD.Units.CAD.RadialBottom,
            CAD.Units.CAD.RadialLeft, CAD.Units.CAD.RadialRight, CAD.Units.CAD.RadialTopLeft,
            CAD.Units.CAD.RadialTopRight, CAD.Units.CAD.RadialBottomLeft, CAD.Units.CAD.RadialBottomRight,
            CAD.Units.CAD.LinearHorizontal, CAD.Units.CAD.LinearVertical,
            CAD.Units.CAD.ReflectedHorizontal, CAD.Units.CAD.ReflectedVertical,
            CAD.Units.CAD.DiagonalLinearForward, CAD.Units.CAD.DiagonalLinearBackward,
            CAD.Units.CAD.DiagonalReflectedForward, CAD.Units.CAD.DiagonalReflectedBackward,
            CAD.Units.CAD.ArrowLeft, CAD.Units.CAD.ArrowRight, CAD.Units.CAD.ArrowUp, CAD.Units.CAD.ArrowDown,
            CAD.Units.CAD.Diamond, CAD.Units.CAD.Butterfly, CAD.Units.CAD.DoNothing
        };
        tagRGBTRIPLE[] Colors = new tagRGBTRIPLE[257];
        uint BeginColor = (uint)(int)FColorBegin;
        uint EndColor = (uint)(int)FColorEnd;
        // Integer interpolation per channel, truncated toward zero. For example, a red channel
        // going from 200 to 100 at index 128 gives 200 + (-100 × 128) / 255 = 200 - 50 = 150.
        // Clamping the step at 255 makes index 256 equal index 255.
        for (int i = 0; i <= 256; i++)
        {
            int Step = System.Math.Min(i, 255);
            Colors[i].rgbtRed = (byte)(Windows.GetRValue(BeginColor) + (Windows.GetRValue(EndColor) - Windows.GetRValue(BeginColor)) * Step / 255);
            Colors[i].rgbtGreen = (byte)(Windows.GetGValue(BeginColor) + (Windows.GetGValue(EndColor) - Windows.GetGValue(BeginColor)) * Step / 255);
            Colors[i].rgbtBlue = (byte)(Windows.GetBValue(BeginColor) + (Windows.GetBValue(EndColor) - Windows.GetBValue(BeginColor)) * Step / 255);
        }
        Builders[(int)FGradientStyle](Colors, GradBmp);
    }

    /// <summary>
    /// The incoming point is in zoomed coordinates and is stored divided by the zoom; for example,
    /// (100, 40) at zoom 2 is stored as (50, 20). The array grows by one element per call.
    /// </summary>
    public void AddLinkPoint(TMyPoint APoint)
    {
        int count = GetLinkPointsCount();
        System.Array.Resize(ref LinkPoints, count + 1);
        LinkPoints[count].X = (float)((double)APoint.X / (double)((DrawingCanvas)Owner).FZoom);
        LinkPoints[count].Y = (float)((double)APoint.Y / (double)((DrawingCanvas)Owner).FZoom);
    }

    /// <summary>
    /// Same as AddLinkPoint for the vertex array. The new vertex is appended last.
    /// </summary>
    public void AddPoint(TMyPoint APoint)
    {
        int count = GetPointsCount();
        System.Array.Resize(ref ThePoints, count + 1);
        ThePoints[count].X = (float)((double)APoint.X / (double)((DrawingCanvas)Owner).FZoom);
        ThePoints[count].Y = (float)((double)APoint.Y / (double)((DrawingCanvas)Owner).FZoom);
    }

    /// <summary>
    /// Makes this shape a full copy of Source, including its relations: ShapeNo, children, links
    /// and parent. The gradient, flip and lock fields are written directly, so their setters' owner
    /// calls and repaints do not fire. Copying onto itself returns at once. Name is not copied.
    /// </summary>
    public virtual void AssignAShape(TMyShape Source)
    {
        if (object.Equals(this, Source))
            return;

        Tag = Source.Tag;
        Caption = Source.Caption;
        ShapeId = Source.ShapeId;
        LayerID = Source.LayerID;
        SelectedHotId = -1;
        GradBmp.Assign(Source.GradBmp);
        FColorBegin = Source.ColorBegin;
        FColorEnd = Source.ColorEnd;
        FGradientStyle = Source.GradientStyle;
        FIsFlipHorz = Source.IsFlipHorz;
        FIsFlipVert = Source.IsFlipVert;
        FLocked = Source.Locked;
        Info = Source.Info;
        Pen.Assign(Source.Pen);
        Brush.Assign(Source.Brush);
        // After Brush.Assign, the brush is given a separate bitmap copy so the two shapes do not
        // share one bitmap object, which each shape's Dispose frees.
        if (Source.Brush.Bitmap != null)
        {
            Brush.Bitmap = new TBitmap();
            Brush.Bitmap.Assign(Source.Brush.Bitmap);
        }
        Font.Assign(Source.Font);
        int count = Source.GetPointsCount();
        System.Array.Resize(ref ThePoints, count);
        // TMyPoint is a value type, so each element is copied and later edits to either shape do
        // not affect the other.
        for (int i = 0; i <= count - 1; i++)
        {
            ThePoints[i] = Source.ThePoints[i];
        }
        count = Source.GetLinkPointsCount();
        System.Array.Resize(ref LinkPoints, count);
        for (int i = 0; i <= count - 1; i++)
        {
            LinkPoints[i] = Source.LinkPoints[i];
        }
        ShapeNo = Source.ShapeNo;
        count = Source.ChildShapesNo?.Length ?? 0;
        System.Array.Resize(ref ChildShapesNo, count);
        for (int i = 0; i <= count - 1; i++)
        {
            ChildShapesNo[i] = Source.ChildShapesNo[i];
        }
        count = Source.LinkShapesNo?.Length ?? 0;
        System.Array.Resize(ref LinkShapesNo, count);
        for (int i = 0; i <= count - 1; i++)
        {
            LinkShapesNo[i] = Source.LinkShapesNo[i];
        }
        ParentShapeNo = Source.ParentShapeNo;
        FAngle = Source.Angle;
        // The centre is recomputed from the copied vertices rather than taken from Source, while
        // the text anchor is copied as is.
        CenterPoint = ComputeCenterPoint();
        TextOutPoint = Source.TextOutPoint;
        FUserData.Assign(Source.UserData);
    }

    /// <summary>
    /// Same copy as AssignAShape, but ShapeNo, the child and link number arrays and ParentShapeNo
    /// keep their current values, so the copy is not tied into Source's group or links.
    /// </summary>
    public virtual void AssignWithoutRelation(TMyShape Source)
    {
        if (object.Equals(this, Source))
            return;

        Tag = Source.Tag;
        Caption = Source.Caption;
        ShapeId = Source.ShapeId;
        LayerID = Source.LayerID;
        SelectedHotId = -1;
        GradBmp.Assign(Source.GradBmp);
        FColorBegin = Source.ColorBegin;
        FColorEnd = Source.ColorEnd;
        FGradientStyle = Source.GradientStyle;
        FIsFlipHorz = Source.IsFlipHorz;
        FIsFlipVert = Source.IsFlipVert;
        FLocked = Source.Locked;
        Info = Source.Info;
        Pen.Assign(Source.Pen);
        Brush.Assign(Source.Brush);
        if (Source.Brush.Bitmap != null)
        {
            Brush.Bitmap = new TBitmap();
            Brush.Bitmap.Assign(Source.Brush.Bitmap);
        }
        Font.Assign(Source.Font);
        int count = Source.GetPointsCount();
        System.Array.Resize(ref ThePoints, count);
        for (int i = 0; i <= count - 1; i++)
        {
            ThePoints[i] = Source.ThePoints[i];
        }
        count = Source.GetLinkPointsCount();
        System.Array.Resize(ref LinkPoints, count);
        for (int i = 0; i <= count - 1; i++)
        {
            LinkPoints[i] = Source.LinkPoints[i];
        }
        FAngle = Source.Angle;
        CenterPoint = ComputeCenterPoint();
        TextOutPoint = Source.TextOutPoint;
        FUserData.Assign(Source.UserData);
    }

    /// <summary>
    /// The midpoint of the axis-aligned bounding box of the vertices; for example, X values from 10
    /// to 50 give 30. Needs at least one vertex.
    /// </summary>
    public TMyPoint ComputeCenterPoint()
    {
        TMyPoint Result;
        var left = GetLeftTop().X;
        var right = GetRightBottom().X;
        var left2 = GetLeftTop().X;
        Result.X = (float)checked(unchecked((double)left) + unchecked((double)(right - left2)) / 2.0);
        var top = GetLeftTop().Y;
        var bottom = GetRightBottom().Y;
        var top2 = GetLeftTop().Y;
        Result.Y = (float)checked(unchecked((double)top) + unchecked((double)(bottom - top2)) / 2.0);
        return Result;
    }

    /// <summary>
    /// The base draws only the Info text; descendants draw their outline and then call this.
    /// </summary>
    public virtual void Draw(TCanvas MyCanvas)
    {
        DrawInfo(MyCanvas);
    }

    /// <summary>
    /// Mirrors every vertex and link point across the vertical line through the pivot, using x' =
    /// 2c - x; for example, with c = 50, x = 30 becomes 70. A grouped shape uses its root parent's
    /// centre, so the whole group mirrors about one axis. A non-zero angle becomes π minus the
    /// angle. The text anchor is not moved.
    /// </summary>
    public virtual void FlipHoriz()
    {
        TMyPoint aPoint;
        if (HasParentShape())
        {
            aPoint = ((DrawingCanvas)Owner).GetRootParentShape(this).GetCenterPoint();
        }
        else
        {
            aPoint = GetCenterPoint();
        }
        int last = GetPointsCount() - 1;
        for (int i = 0; i <= last; i++)
        {
            SetPointX(i, aPoint.X - (GetPoint(i).X - aPoint.X));
        }
        last = GetLinkPointsCount() - 1;
        for (int i = 0; i <= last; i++)
        {
            SetLinkPointX(i, aPoint.X - (GetLinkPoint(i).X - aPoint.X));
        }
        if (FAngle != 0f)
        {
            FAngle = (float)(3.141592653589793 - FAngle);
        }
        FIsFlipHorz = !FIsFlipHorz;
        ((DrawingCanvas)Owner).Invalidate();
    }

    /// <summary>
    /// Mirrors across the horizontal line through the pivot, using y' = 2c - y, and negates a
    /// non-zero angle. The pivot is chosen as in FlipHoriz.
    /// </summary>
    public virtual void FlipVert()
    {
        TMyPoint aPoint;
        if (HasParentShape())
        {
            aPoint = ((DrawingCanvas)Owner).GetRootParentShape(this).GetCenterPoint();
        }
        else
        {
            aPoint = GetCenterPoint();
        }
        int last = GetPointsCount() - 1;
        for (int i = 0; i <= last; i++)
        {
            SetPointY(i, aPoint.Y - (GetPoint(i).Y - aPoint.Y));
        }
        last = GetLinkPointsCount() - 1;
        for (int i = 0; i <= last; i++)
        {
            SetLinkPointY(i, aPoint.Y - (GetLinkPoint(i).Y - aPoint.Y));
        }
        if (FAngle != 0f)
        {
            FAngle = (float)(-(double)FAngle);
        }
        FIsFlipVert = !FIsFlipVert;
        ((DrawingCanvas)Owner).Invalidate();
    }

    /// <summary>
    /// Returns the cached field without recomputing it; call ComputeCenterPoint when the vertices
    /// have changed.
    /// </summary>
    public virtual TMyPoint GetCenterPoint()
    {
        TMyPoint Result = CenterPoint;
        return Result;
    }

    /// <summary>
    /// The cached centre multiplied by the zoom, giving screen pixels.
    /// </summary>
    public virtual TMyPoint GetCenterPointInZoom()
    {
        DrawingCanvas obj = (DrawingCanvas)Owner;
        TMyPoint Result;
        Result = CAD.Units.CAD.MyPoint((float)(CenterPoint.X * obj.FZoom), (float)(CenterPoint.Y * obj.FZoom));
        return Result;
    }

    /// <summary>
    /// Height of the axis-aligned bounding box, ignoring rotation; GetMyHeight measures the shape
    /// in its own frame instead.
    /// </summary>
    public float GetHeight()
    {
        float Result;
        var bottom = GetRightBottom().Y;
        var top = GetLeftTop().Y;
        Result = (float)System.Math.Abs((double)(bottom - top));
        return Result;
    }

    public virtual string GetInfo()
    {
        string Result = null;
        return Result;
    }

    /// <summary>
    /// Combines the smallest X and the largest Y over all vertices, which can come from different
    /// points. An empty vertex array throws on element 0.
    /// </summary>
    public TMyPoint GetLeftBottom()
    {
        TMyPoint Result = ThePoints[0];
        int last = GetPointsCount() - 1;
        for (int i = 1; i <= last; i++)
        {
            if (Result.X > ThePoints[i].X)
            {
                Result.X = ThePoints[i].X;
            }
            if (Result.Y < ThePoints[i].Y)
            {
                Result.Y = ThePoints[i].Y;
            }
        }
        return Result;
    }

    public TMyPoint GetLeftTop()
    {
        TMyPoint Result = ThePoints[0];
        int last = GetPointsCount() - 1;
        for (int i = 1; i <= last; i++)
        {
            if (Result.X > ThePoints[i].X)
            {
                Result.X = ThePoints[i].X;
            }
            if (Result.Y > ThePoints[i].Y)
            {
                Result.Y = ThePoints[i].Y;
            }
        }
        return Result;
    }

    /// <summary>
    /// An index outside the array yields (0,0) instead of throwing.
    /// </summary>
    public TMyPoint GetLinkPoint(int PointID)
    {
        TMyPoint Result;
        if (PointID > GetLinkPointsCount() - 1 || PointID < 0)
        {
            Result = CAD.Units.CAD.MyPoint(0f, 0f);
        }
        else
        {
            Result.X = LinkPoints[PointID].X;
            Result.Y = LinkPoints[PointID].Y;
        }
        return Result;
    }

    public TMyPoint GetLinkPointInZoom(int PointID)
    {
        TMyPoint Result = ZoomedValuePt(GetLinkPoint(PointID));
        return Result;
    }

    /// <summary>
    /// A null array counts as zero.
    /// </summary>
    public int GetLinkPointsCount()
    {
        int Result;
        Result = (LinkPoints?.Length ?? 0) - 1 + 1;
        return Result;
    }

    /// <summary>
    /// Rotates the vertices back by -FAngle about the cached centre and takes their bounding box.
    /// The two line pairs meet at the box corners (Right, Bottom) and (Right, Top), so the result
    /// is the box height in the shape's own frame. For a square of side 10 turned 45°, GetHeight
    /// reports about 14.14 while this reports 10.
    /// </summary>
    public float GetMyHeight()
    {
        double angle = FAngle;
        TMyRect PointsLTRB;
        float Result;
        TMyPoint intersection;
        TMyPoint intersection2;
        TMyPoint[] rotated = new TMyPoint[System.Math.Max(GetPointsCount(), 0)];
        int last = GetPointsCount() - 1;
        for (int i = 0; i <= last; i++)
        {
            rotated[i] = CAD.Units.CAD.RotateAPoint(GetPoint(i), CenterPoint, (float)(-angle));
        }
        PointsLTRB = CAD.Units.CAD.GetPointsLTRB(rotated);
        intersection = CAD.Units.CAD.Getintersection(CAD.Units.CAD.MyPoint(PointsLTRB.Right, PointsLTRB.Bottom), CAD.Units.CAD.MyPoint(PointsLTRB.Left, PointsLTRB.Bottom), CAD.Units.CAD.MyPoint(PointsLTRB.Right, PointsLTRB.Top), CAD.Units.CAD.MyPoint(PointsLTRB.Right, PointsLTRB.Bottom));
        intersection2 = CAD.Units.CAD.Getintersection(CAD.Units.CAD.MyPoint(PointsLTRB.Left, PointsLTRB.Top), CAD.Units.CAD.MyPoint(PointsLTRB.Right, PointsLTRB.Top), CAD.Units.CAD.MyPoint(PointsLTRB.Right, PointsLTRB.Top), CAD.Units.CAD.MyPoint(PointsLTRB.Right, PointsLTRB.Bottom));
        Result = (float)(double)CAD.Units.CAD.GetLengthinPixel(intersection, intersection2);
        return Result;
    }

    /// <summary>
    /// The same unrotation as GetMyHeight. Here the line pairs meet at (Left, Top) and (Right,
    /// Top), so the result is the unrotated width.
    /// </summary>
    public float GetMyWidth()
    {
        double angle = FAngle;
        TMyRect PointsLTRB;
        float Result;
        TMyPoint intersection;
        TMyPoint intersection2;
        TMyPoint[] rotated = new TMyPoint[System.Math.Max(GetPointsCount(), 0)];
        int last = GetPointsCount() - 1;
        for (int i = 0; i <= last; i++)
        {
            rotated[i] = CAD.Units.CAD.RotateAPoint(GetPoint(i), CenterPoint, (float)(-angle));
        }
        PointsLTRB = CAD.Units.CAD.GetPointsLTRB(rotated);
        intersection = CAD.Units.CAD.Getintersection(CAD.Units.CAD.MyPoint(PointsLTRB.Left, PointsLTRB.Top), CAD.Units.CAD.MyPoint(PointsLTRB.Left, PointsLTRB.Bottom), CAD.Units.CAD.MyPoint(PointsLTRB.Right, PointsLTRB.Top), CAD.Units.CAD.MyPoint(PointsLTRB.Left, PointsLTRB.Top));
        intersection2 = CAD.Units.CAD.Getintersection(CAD.Units.CAD.MyPoint(PointsLTRB.Left, PointsLTRB.Top), CAD.Units.CAD.MyPoint(PointsLTRB.Right, PointsLTRB.Top), CAD.Units.CAD.MyPoint(PointsLTRB.Right, PointsLTRB.Top), CAD.Units.CAD.MyPoint(PointsLTRB.Right, PointsLTRB.Bottom));
        Result = (float)(double)CAD.Units.CAD.GetLengthinPixel(intersection, intersection2);
        return Result;
    }

    /// <summary>
    /// An index outside the array yields (0,0) instead of throwing.
    /// </summary>
    public TMyPoint GetPoint(int PointID)
    {
        TMyPoint Result;
        if (PointID > GetPointsCount() - 1 || PointID < 0)
        {
            Result = CAD.Units.CAD.MyPoint(0f, 0f);
        }
        else
        {
            Result.X = ThePoints[PointID].X;
            Result.Y = ThePoints[PointID].Y;
        }
        return Result;
    }

    public TMyPoint GetPointInZoom(int PointID)
    {
        TMyPoint Result = ZoomedValuePt(GetPoint(PointID));
        return Result;
    }

    /// <summary>
    /// Only the upper bound is tested here; a negative index still yields (0,0) because GetPoint
    /// returns that. The zoomed point is then mirrored by the owner's axis mode: Mode1 flips Y
    /// against the owner's height, Mode2 flips both axes, and Mode3 flips X against the width. For
    /// example, with height 400, Y 100 becomes 300 in Mode1. Any other mode leaves the point
    /// unchanged.
    /// </summary>
    public TPoint GetPointInZoomWithMode(int PointID)
    {
        TPoint Result;
        if (PointID > GetPointsCount() - 1)
        {
            Result = Types.Point(0, 0);
        }
        else
        {
            Result = CAD.Units.CAD.MyPtToPt(GetPointInZoom(PointID));
            switch (((DrawingCanvas)Owner).XYMode)
            {
                case TXYMode.Mode1:
                    Result = Types.Point(Result.X, ((DrawingCanvas)Owner).Height - Result.Y);
                    break;
                case TXYMode.Mode2:
                    Result = Types.Point(((DrawingCanvas)Owner).Width - Result.X, ((DrawingCanvas)Owner).Height - Result.Y);
                    break;
                case TXYMode.Mode3:
                    Result = Types.Point(((DrawingCanvas)Owner).Width - Result.X, Result.Y);
                    break;
            }
        }
        return Result;
    }

    public int GetPointsCount()
    {
        int Result;
        Result = (ThePoints?.Length ?? 0) - 1 + 1;
        return Result;
    }

    /// <summary>
    /// Combines the largest X and the largest Y over all vertices. Needs at least one vertex.
    /// </summary>
    public TMyPoint GetRightBottom()
    {
        TMyPoint Result = ThePoints[0];
        int last = GetPointsCount() - 1;
        for (int i = 1; i <= last; i++)
        {
            if (Result.X < ThePoints[i].X)
            {
                Result.X = ThePoints[i].X;
            }
            if (Result.Y < ThePoints[i].Y)
            {
                Result.Y = ThePoints[i].Y;
            }
        }
        return Result;
    }

    /// <summary>
    /// Combines the largest X and the smallest Y over all vertices. Needs at least one vertex.
    /// </summary>
    public TMyPoint GetRightTop()
    {
        TMyPoint Result = ThePoints[0];
        int last = GetPointsCount() - 1;
        for (int i = 1; i <= last; i++)
        {
            if (Result.X < ThePoints[i].X)
            {
                Result.X = ThePoints[i].X;
            }
            if (Result.Y > ThePoints[i].Y)
            {
                Result.Y = ThePoints[i].Y;
            }
        }
        return Result;
    }

    public int GetShapeId()
    {
        int Result = (int)ShapeId;
        return Result;
    }

    /// <summary>
    /// Width of the axis-aligned bounding box, ignoring rotation.
    /// </summary>
    public float GetWidth()
    {
        float Result;
        var right = GetRightBottom().X;
        var left = GetLeftTop().X;
        Result = (float)System.Math.Abs((double)(right - left));
        return Result;
    }

    /// <summary>
    /// True only when the array exists and holds at least one number.
    /// </summary>
    public bool HasChildShapes()
    {
        bool Result;
        Result = checked((ChildShapesNo?.Length ?? 0) - 1) > -1;
        return Result;
    }

    public bool HasLinkShapes()
    {
        bool Result;
        Result = checked((LinkShapesNo?.Length ?? 0) - 1) > -1;
        return Result;
    }

    public bool HasParentShape()
    {
        bool Result = ParentShapeNo > -1;
        return Result;
    }

    /// <summary>
    /// Reads the fields in the order SaveToStream writes them. Sizes and encodings depend on the
    /// owner's DiskFileVersion, so that string must be set before this is called. Each skipped or
    /// ignored read still consumes its bytes, keeping later fields aligned.
    /// </summary>
    public virtual void LoadFromStream(TStream AStream)
    {
        int Count = 0;
        int value = 0;
        byte byteValue = 0;
        uint shapeNo = 0;
        double extValue = 0;
        int tagValue = 0;
        int textLength = 0;
        float reserved = 0f;
        TBitmap Graphic = null;
        AStream.ReadBuffer(ref Count, 4);
        // The length is read as a 4-byte count but handed to ReadStrBuffer as a byte.
        Name = CAD.Units.CAD.ReadStrBuffer(AStream, (byte)Count);
        AStream.ReadBuffer(ref ShapeId, 4);
        AStream.ReadBuffer(ref ShapeNo, 4);
        AStream.ReadBuffer(ref LayerID, 4);
        AStream.ReadBuffer(ref ParentShapeNo, 4);
        AStream.ReadBuffer(ref Count, 4);
        // Each element count is checked against the bytes left before the array is resized, so a
        // damaged count raises EReadError instead of allocating a huge array. A negative count
        // resizes the array to empty and skips its loop.
        CheckStreamCount(AStream, Count, 4);
        System.Array.Resize(ref ChildShapesNo, System.Math.Max(Count, 0));
        for (int i = 0; i <= Count - 1; i++)
        {
            AStream.ReadBuffer(ref shapeNo, 4);
            ChildShapesNo[i] = shapeNo;
        }
        AStream.ReadBuffer(ref Count, 4);
        CheckStreamCount(AStream, Count, 4);
        System.Array.Resize(ref LinkShapesNo, System.Math.Max(Count, 0));
        for (int i = 0; i <= Count - 1; i++)
        {
            AStream.ReadBuffer(ref shapeNo, 4);
            LinkShapesNo[i] = shapeNo;
        }
        AStream.ReadBuffer(ref Count, 4);
        CheckStreamCount(AStream, Count, 8);
        System.Array.Resize(ref ThePoints, System.Math.Max(Count, 0));
        // XP.3 to XP.5 store each coordinate as a 10-byte extended value; XP.6 to XP.a store
        // 4-byte floats that are read straight into the array.
        if (string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.3") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.4") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.5") == 0)
        {
            for (int i = 0; i <= Count - 1; i++)
            {
                AStream.ReadExtended(ref extValue, 10);
                ThePoints[i].X = (float)extValue;
                AStream.ReadExtended(ref extValue, 10);
                ThePoints[i].Y = (float)extValue;
            }
        }
        if (string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.6") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.7") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.8") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.9") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.a") == 0)
        {
            for (int i = 0; i <= Count - 1; i++)
            {
                AStream.ReadBuffer(ref ThePoints[i].X, 4);
                AStream.ReadBuffer(ref ThePoints[i].Y, 4);
            }
        }
        AStream.ReadBuffer(ref Count, 4);
        CheckStreamCount(AStream, Count, 8);
        System.Array.Resize(ref LinkPoints, System.Math.Max(Count, 0));
        if (string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.3") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.4") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.5") == 0)
        {
            for (int i = 0; i <= Count - 1; i++)
            {
                AStream.ReadExtended(ref extValue, 10);
                LinkPoints[i].X = (float)extValue;
                AStream.ReadExtended(ref extValue, 10);
                LinkPoints[i].Y = (float)extValue;
            }
        }
        if (string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.6") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.7") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.8") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.9") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.a") == 0)
        {
            for (int i = 0; i <= Count - 1; i++)
            {
                AStream.ReadBuffer(ref LinkPoints[i].X, 4);
                AStream.ReadBuffer(ref LinkPoints[i].Y, 4);
            }
        }
        // XP.2 stores only the text anchor here. XP.3 to XP.5 add the tag and the angle in
        // extended form, and the newer versions store all four values as 4-byte fields.
        if (string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.2") == 0)
        {
            AStream.ReadExtended(ref extValue, 10);
            TextOutPoint.X = (float)extValue;
            AStream.ReadExtended(ref extValue, 10);
            TextOutPoint.Y = (float)extValue;
        }
        else if (string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.3") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.4") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.5") == 0)
        {
            AStream.ReadExtended(ref extValue, 10);
            TextOutPoint.X = (float)extValue;
            AStream.ReadExtended(ref extValue, 10);
            TextOutPoint.Y = (float)extValue;
            AStream.ReadBuffer(ref tagValue, 4);
            Tag = tagValue;
            AStream.ReadExtended(ref extValue, 10);
            FAngle = (float)extValue;
        }
        else if (string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.6") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.7") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.8") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.9") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.a") == 0)
        {
            AStream.ReadBuffer(ref TextOutPoint.X, 4);
            AStream.ReadBuffer(ref TextOutPoint.Y, 4);
            AStream.ReadBuffer(ref tagValue, 4);
            Tag = tagValue;
            AStream.ReadBuffer(ref FAngle, 4);
        }
        ((DrawingCanvas)Owner).ReadBitmapBuffer(AStream, ref Graphic);
        if (Graphic != null)
        {
            Brush.Bitmap = new TBitmap();
            Brush.Bitmap.Assign(Graphic);
        }
        AStream.ReadBuffer(ref value, 4);
        if (Graphic == null)
        {
            FBrush.Color = (TColor)value;
        }
        AStream.ReadBuffer(ref byteValue, 1);
        if (Graphic == null)
        {
            FBrush.Style = (TBrushStyle)byteValue;
        }
        AStream.ReadBuffer(ref Count, 4);
        FCaption = CAD.Units.CAD.ReadStrBuffer(AStream, (byte)Count);
        AStream.ReadBuffer(ref value, 4);
        FColorBegin = (TColor)value;
        AStream.ReadBuffer(ref value, 4);
        FColorEnd = (TColor)value;
        AStream.ReadBuffer(ref Count, 4);
        FFont.Name = CAD.Units.CAD.ReadStrBuffer(AStream, (byte)Count);
        AStream.ReadBuffer(ref byteValue, 1);
        FFont.Charset = (TFontCharset)byteValue;
        AStream.ReadBuffer(ref value, 4);
        FFont.Color = (TColor)value;
        AStream.ReadBuffer(ref Count, 4);
        FFont.Height = Count;
        AStream.ReadBuffer(ref Count, 4);
        FFont.Size = Count;
        AStream.ReadBuffer(ref byteValue, 1);
        FFont.Pitch = (TFontPitch)byteValue;
        AStream.ReadBuffer(ref Count, 4);
        FFont.PixelsPerInch = Count;
        AStream.ReadBuffer(ref byteValue, 1);
        FFont.Style = (TFontStyles)(byte)Elrevia.Delphi.Units.System.SetFromOrdinal((uint)byteValue, 1, 0, 1, 0);
        // Two reserved 4-byte values are present for the listed versions; XP.7 streams are read
        // without them.
        if (string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.2") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.3") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.4") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.5") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.6") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.8") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.9") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.a") == 0)
        {
            AStream.ReadBuffer(ref reserved, 4);
            AStream.ReadBuffer(ref reserved, 4);
        }
        AStream.ReadBuffer(ref byteValue, 1);
        FGradientStyle = (TGradientStyle)byteValue;
        // The colours were read earlier, so the pattern can be rebuilt as soon as the style is
        // known.
        DrawGradient();
        // XP.2 to XP.5 carry two extra bytes here, which are read and discarded.
        if (string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.2") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.3") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.4") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.5") == 0)
        {
            AStream.ReadBuffer(ref byteValue, 1);
            AStream.ReadBuffer(ref byteValue, 1);
        }
        AStream.ReadBuffer(ref Count, 4);
        FInfo = CAD.Units.CAD.ReadStrBuffer(AStream, (byte)Count);
        AStream.ReadBuffer(ref value, 4);
        TColor Color = (TColor)value;
        FPen.Color = Color;
        AStream.ReadBuffer(ref byteValue, 1);
        FPen.Mode = (TPenMode)byteValue;
        AStream.ReadBuffer(ref byteValue, 1);
        FPen.Style = (TPenStyle)byteValue;
        AStream.ReadBuffer(ref Count, 4);
        FPen.Width = Count;
        // User data pairs exist from XP.8 on, and the flip and visibility bytes from XP.9 on;
        // older streams leave those fields at their constructor values.
        if (string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.8") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.9") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.a") == 0)
        {
            AStream.ReadBuffer(ref Count, 4);
            for (int i = 0; i <= Count - 1; i++)
            {
                AStream.ReadBuffer(ref textLength, 4);
                string key = CAD.Units.CAD.ReadStrBuffer(AStream, (byte)textLength);
                AStream.ReadBuffer(ref textLength, 4);
                string keyValue = CAD.Units.CAD.ReadStrBuffer(AStream, (byte)textLength);
                FUserData.AddKeyandValue(key, keyValue);
            }
        }
        if (string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.9") == 0 || string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.a") == 0)
        {
            AStream.ReadBuffer(ref byteValue, 1);
            FIsFlipHorz = byteValue != 0;
            AStream.ReadBuffer(ref byteValue, 1);
            FIsFlipVert = byteValue != 0;
            AStream.ReadBuffer(ref byteValue, 1);
            FVisible = byteValue != 0;
        }
    }

    /// <summary>
    /// Rejects a positive count whose elements cannot fit in the rest of the stream. For example,
    /// Count 1000 with 4-byte elements needs 4000 bytes, so with 100 bytes left it throws. Zero and
    /// negative counts pass.
    /// </summary>
    private static void CheckStreamCount(TStream AStream, int Count, int ElementSize)
    {
        if (Count > 0 && (long)Count * ElementSize > AStream.Size - AStream.Position)
            throw new EReadError("Stream read error");
    }

    /// <summary>
    /// Steps the angle by π/2 until it lies within ±π/2. For example, 4.0 becomes 2.429 and then
    /// 0.858.
    /// </summary>
    private static void ReduceAngle(ref float RadAngle)
    {
        if (RadAngle > 1.5707963267948966)
        {
            do
            {
                RadAngle = (float)((double)RadAngle - 1.5707963267948966);
            }
            while (!((double)RadAngle < 1.5707963267948966));
        }
        if ((double)RadAngle < -1.5707963267948966)
        {
            do
            {
                RadAngle = (float)((double)RadAngle + 1.5707963267948966);
            }
            while (!((double)RadAngle > -1.5707963267948966));
        }
    }

    /// <summary>
    /// pts are screen coordinates. When FillIt is set, a polygon region is built. With a gradient,
    /// GradBmp is rotated to the shape's own zoomed width and height, and drawn at the zoomed
    /// top-left corner while clipped to the region. The region is then filled with the brush,
    /// deleted, and the clip removed. In every case the outline is stroked as a path with the pen
    /// currently selected in the canvas.
    /// </summary>
    public void PowerDrawShape(TCanvas MyCanvas, TPoint[] pts, int ptsCount, bool FillIt)
    {
        uint region;
        if (FillIt)
        {
            region = Windows.CreatePolygonRgn(pts, ptsCount, 2);
            if (FGradientStyle != TGradientStyle.gsNone)
            {
                TBitmap graphic = CAD.Units.CAD.RotImage(GradBmp, FAngle, (int)System.Math.Round(GetMyWidth() * ((DrawingCanvas)Owner).Zoom), (int)System.Math.Round(GetMyHeight() * ((DrawingCanvas)Owner).Zoom));
                Windows.SelectClipRgn(MyCanvas.Handle, region);
                MyCanvas.Draw((int)System.Math.Round((double)ZoomedValuePt(GetLeftTop()).X), (int)System.Math.Round((double)ZoomedValuePt(GetLeftTop()).Y), graphic);
                graphic.Free();
            }
            Windows.FillRgn(MyCanvas.Handle, region, FBrush.Handle);
            Windows.DeleteObject(region);
            Windows.SelectClipRgn(MyCanvas.Handle, 0u);
        }
        Windows.BeginPath(MyCanvas.Handle);
        MyCanvas.Polygon(pts);
        Windows.EndPath(MyCanvas.Handle);
        Windows.StrokePath(MyCanvas.Handle);
    }

    /// <summary>
    /// Writes the layout that LoadFromStream reads for XP.9 and XP.a: 4-byte float coordinates,
    /// both reserved values, user data and the three trailing flag bytes. Any change to the field
    /// order must be made in both methods.
    /// </summary>
    public virtual void SaveToStream(TStream AStream)
    {
        int count;
        byte byteValue;
        uint shapeNo;
        TFontStyles fontStyle;
        float reserved = 0f;
        string text = Name;
        count = text?.Length ?? 0;
        // The full length is written as 4 bytes, but WriteStrBuffer receives it as a byte.
        AStream.WriteBuffer(count, 4);
        ((DrawingCanvas)Owner).WriteStrBuffer(AStream, Name, (byte)count);
        AStream.WriteBuffer(ShapeId, 4);
        AStream.WriteBuffer(ShapeNo, 4);
        AStream.WriteBuffer(LayerID, 4);
        AStream.WriteBuffer(ParentShapeNo, 4);
        count = (ChildShapesNo?.Length ?? 0) - 1 + 1;
        AStream.WriteBuffer(count, 4);
        for (int i = 0; i <= count - 1; i++)
        {
            shapeNo = ChildShapesNo[i];
            AStream.WriteBuffer(shapeNo, 4);
        }
        count = (LinkShapesNo?.Length ?? 0) - 1 + 1;
        AStream.WriteBuffer(count, 4);
        for (int i = 0; i <= count - 1; i++)
        {
            shapeNo = LinkShapesNo[i];
            AStream.WriteBuffer(shapeNo, 4);
        }
        count = GetPointsCount();
        AStream.WriteBuffer(count, 4);
        for (int i = 0; i <= count - 1; i++)
        {
            AStream.WriteBuffer(ThePoints[i].X, 4);
            AStream.WriteBuffer(ThePoints[i].Y, 4);
        }
        count = GetLinkPointsCount();
        AStream.WriteBuffer(count, 4);
        for (int i = 0; i <= count - 1; i++)
        {
            AStream.WriteBuffer(LinkPoints[i].X, 4);
            AStream.WriteBuffer(LinkPoints[i].Y, 4);
        }
        AStream.WriteBuffer(TextOutPoint.X, 4);
        AStream.WriteBuffer(TextOutPoint.Y, 4);
        AStream.WriteBuffer(Tag, 4);
        AStream.WriteBuffer(FAngle, 4);
        ((DrawingCanvas)Owner).WriteBitmapBuffer(AStream, FBrush.Bitmap);
        count = (int)FBrush.Color;
        AStream.WriteBuffer(count, 4);
        byteValue = (byte)FBrush.Style;
        AStream.WriteBuffer(byteValue, 1);
        text = FCaption;
        count = text?.Length ?? 0;
        AStream.WriteBuffer(count, 4);
        ((DrawingCanvas)Owner).WriteStrBuffer(AStream, FCaption, (byte)count);
        AStream.WriteBuffer((int)FColorBegin, 4);
        AStream.WriteBuffer((int)FColorEnd, 4);
        text = FFont.Name;
        count = text?.Length ?? 0;
        AStream.WriteBuffer(count, 4);
        ((DrawingCanvas)Owner).WriteStrBuffer(AStream, FFont.Name, (byte)count);
        byteValue = (byte)FFont.Charset;
        AStream.WriteBuffer(byteValue, 1);
        AStream.WriteBuffer((int)FFont.Color, 4);
        count = FFont.Height;
        AStream.WriteBuffer(count, 4);
        count = FFont.Size;
        AStream.WriteBuffer(count, 4);
        byteValue = (byte)FFont.Pitch;
        AStream.WriteBuffer(byteValue, 1);
        AStream.WriteBuffer(FFont.PixelsPerInch, 4);
        fontStyle = FFont.Style;
        byteValue = (byte)fontStyle;
        AStream.WriteBuffer(byteValue, 1);
        AStream.WriteBuffer(reserved, 4);
        AStream.WriteBuffer(reserved, 4);
        byteValue = (byte)FGradientStyle;
        AStream.WriteBuffer(byteValue, 1);
        text = FInfo;
        count = text?.Length ?? 0;
        AStream.WriteBuffer(count, 4);
        ((DrawingCanvas)Owner).WriteStrBuffer(AStream, FInfo, (byte)count);
        count = (int)FPen.Color;
        AStream.WriteBuffer(count, 4);
        byteValue = (byte)FPen.Mode;
        AStream.WriteBuffer(byteValue, 1);
        byteValue = (byte)FPen.Style;
        AStream.WriteBuffer(byteValue, 1);
        count = FPen.Width;
        AStream.WriteBuffer(count, 4);
        int userDataCount = FUserData.GetCount();
        AStream.WriteBuffer(userDataCount, 4);
        for (int i = 0; i <= userDataCount - 1; i++)
        {
            text = FUserData.UserDataRecord[i].Key;
            count = text?.Length ?? 0;
            AStream.WriteBuffer(count, 4);
            ((DrawingCanvas)Owner).WriteStrBuffer(AStream, FUserData.UserDataRecord[i].Key, (byte)count);
            text = FUserData.UserDataRecord[i].Value;
            count = text?.Length ?? 0;
            AStream.WriteBuffer(count, 4);
            ((DrawingCanvas)Owner).WriteStrBuffer(AStream, FUserData.UserDataRecord[i].Value, (byte)count);
        }
        byteValue = (byte)(FIsFlipHorz ? 1 : 0);
        AStream.WriteBuffer(byteValue, 1);
        byteValue = (byte)(FIsFlipVert ? 1 : 0);
        AStream.WriteBuffer(byteValue, 1);
        byteValue = (byte)(FVisible ? 1 : 0);
        AStream.WriteBuffer(byteValue, 1);
    }

    /// <summary>
    /// After the helper renames the component, an empty or null Caption takes the new name. For
    /// example, renaming to "Shape1" with no caption sets Caption to "Shape1", while an existing
    /// caption is kept.
    /// </summary>
    public virtual void SetName([In][TComponentName] string NewName)
    {
        TComponentHelper.SetName(this, NewName);
        if (string.IsNullOrEmpty(Caption))
        {
            Caption = Name;
        }
    }

    /// <summary>
    /// Stores raw unzoomed coordinates; SetPointInZoom is the variant that divides by the zoom.
    /// </summary>
    public void SetPoint(int PointID, TMyPoint APoint)
    {
        ThePoints[PointID].X = APoint.X;
        ThePoints[PointID].Y = APoint.Y;
    }

    /// <summary>
    /// Takes screen coordinates and divides them by the zoom before storing; for example, (60, 30)
    /// at zoom 3 is stored as (20, 10).
    /// </summary>
    public void SetPointInZoom(int PointID, TMyPoint APoint)
    {
        ThePoints[PointID].X = (float)checked((double)APoint.X / (double)((DrawingCanvas)Owner).FZoom);
        ThePoints[PointID].Y = (float)checked((double)APoint.Y / (double)((DrawingCanvas)Owner).FZoom);
    }

    public void SetPointXInZoom(int PointID, float x)
    {
        ThePoints[PointID].X = (float)checked((double)x / (double)((DrawingCanvas)Owner).FZoom);
    }

    public void SetPointY(int PointID, float y)
    {
        ThePoints[PointID].Y = y;
    }

    public void SetPointYInZoom(int PointID, float y)
    {
        ThePoints[PointID].Y = (float)checked((double)y / (double)((DrawingCanvas)Owner).Zoom);
    }

    /// <summary>
    /// The members from here on forward component behaviour to TComponentHelper, passing this
    /// instance.
    /// </summary>
    [return: TComponentName]
    protected internal string GetName()
    {
        return TComponentHelper.GetName(this);
    }

    public bool stored_Name()
    {
        return TComponentHelper.stored_Name(this);
    }

    protected internal void ChangeName([In][TComponentName] string NewName)
    {
        TComponentHelper.ChangeName(this, NewName);
    }

    protected internal virtual void DefineProperties(TFiler Filer)
    {
        TComponentHelper.DefineProperties(this, Filer);
    }

    /// <summary>
    /// Explicit interface members call the virtual methods, so overrides in descendants take effect
    /// when the helpers call through the interface.
    /// </summary>
    void IPersistentHelperMembers.DefineProperties(TFiler Filer)
    {
        DefineProperties(Filer);
    }

    protected internal virtual void GetChildren(TGetChildProc Proc, Component Root)
    {
        TComponentHelper.GetChildren(this, Proc, Root);
    }

    void IComponentHelperMembers.GetChildren(TGetChildProc Proc, Component Root)
    {
        GetChildren(Proc, Root);
    }

    protected internal virtual Component GetChildOwner()
    {
        return TComponentHelper.GetChildOwner(this);
    }

    Component IComponentHelperMembers.GetChildOwner()
    {
        return GetChildOwner();
    }

    protected internal virtual Component GetChildParent()
    {
        return TComponentHelper.GetChildParent(this);
    }

    Component IComponentHelperMembers.GetChildParent()
    {
        return GetChildParent();
    }

    protected internal virtual MarshalByRefObject GetOwner()
    {
        return TComponentHelper.GetOwner(this);
    }

    MarshalByRefObject IPersistentHelperMembers.GetOwner()
    {
        return GetOwner();
    }

    protected internal TComponentSite GetSiteObject()
    {
        return TComponentHelper.GetSiteObject(this);
    }

    protected internal void HandleDisposed(object Sender, EventArgs Args)
    {
        TComponentHelper.HandleDisposed(this, Sender, Args);
    }

    protected internal virtual void Loaded()
    {
        TComponentHelper.Loaded(this);
    }

    void IComponentHelperMembers.Loaded()
    {
        Loaded();
    }

    protected internal virtual void Notification(Component AComponent, TOperation Operation)
    {
        TComponentHelper.Notification(this, AComponent, Operation);
    }

    void IComponentHelperMembers.Notification(Component AComponent, TOperation Operation)
    {
        Notification(AComponent, Operation);
    }

    protected internal virtual void PaletteCreated()
    {
        TComponentHelper.PaletteCreated(this);
    }

    void IComponentHelperMembers.PaletteCreated()
    {
        PaletteCreated();
    }

    protected internal virtual void ReadState(TReader Reader)
    {
        TComponentHelper.ReadState(this, Reader);
    }

    void IComponentHelperMembers.ReadState(TReader Reader)
    {
        ReadState(Reader);
    }

    protected internal void SetAncestor(bool Value)
    {
        TComponentHelper.SetAncestor(this, Value);
    }

    protected internal void SetDesigning(bool Value, [DefaultParameterValue(true)] bool SetChildren)
    {
        TComponentHelper.SetDesigning(this, Value, SetChildren);
    }

    protected internal void SetInline(bool Value)
    {
        TComponentHelper.SetInline(this, Value);
    }

    protected internal void SetDesignInstance(bool Value)
    {
        TComponentHelper.SetDesignInstance(this, Value);
    }

    protected internal virtual void SetChildOrder(Component Child, int Order)
    {
        TComponentHelper.SetChildOrder(this, Child, Order);
    }

    void IComponentHelperMembers.SetChildOrder(Component Child, int Order)
    {
        SetChildOrder(Child, Order);
    }

    protected internal virtual void Updating()
    {
        TComponentHelper.Updating(this);
    }

    void IComponentHelperMembers.Updating()
    {
        Updating();
    }

    protected internal virtual void Updated()
    {
        TComponentHelper.Updated(this);
    }

    void IComponentHelperMembers.Updated()
    {
        Updated();
    }

    protected internal virtual void ValidateRename(Component AComponent, [In] string CurName, [In] string NewName)
    {
        TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
    }

    void IComponentHelperMembers.ValidateRename(Component AComponent, string CurName, string NewName)
    {
        ValidateRename(AComponent, CurName, NewName);
    }

    protected internal virtual void ValidateContainer(Component AComponent)
    {
        TComponentHelper.ValidateContainer(this, AComponent);
    }

    void IComponentHelperMembers.ValidateContainer(Component AComponent)
    {
        ValidateContainer(AComponent);
    }

    protected internal virtual void ValidateInsert(Component AComponent)
    {
        TComponentHelper.ValidateInsert(this, AComponent);
    }

    void IComponentHelperMembers.ValidateInsert(Component AComponent)
    {
        ValidateInsert(AComponent);
    }

    protected internal virtual void WriteState(TWriter Writer)
    {
        TComponentHelper.WriteState(this, Writer);
    }

    void IComponentHelperMembers.WriteState(TWriter Writer)
    {
        WriteState(Writer);
    }

    public void DestroyComponents()
    {
        TComponentHelper.DestroyComponents(this);
    }

    public void Destroying()
    {
        TComponentHelper.Destroying(this);
    }

    public virtual bool ExecuteAction(TBasicAction Action)
    {
        return TComponentHelper.ExecuteAction(this, Action);
    }

    public Component FindComponent([In] string AName)
    {
        return TComponentHelper.FindComponent(this, AName);
    }

    public void FreeNotification(Component AComponent)
    {
        TComponentHelper.FreeNotification(this, AComponent);
    }

    public void RemoveFreeNotification(Component AComponent)
    {
        TComponentHelper.RemoveFreeNotification(this, AComponent);
    }

    public TComponentEnumerator GetEnumerator()
    {
        return TComponentHelper.GetEnumerator(this);
    }

    public virtual Component GetParentComponent()
    {
        return TComponentHelper.GetParentComponent(this);
    }

    public virtual string GetNamePath()
    {
        return TComponentHelper.GetNamePath(this);
    }

    public virtual bool HasParent()
    {
        return TComponentHelper.HasParent(this);
    }

    public void InsertComponent(Component AComponent)
    {
        TComponentHelper.InsertComponent(this, AComponent);
    }

    public void RemoveComponent(Component AComponent)
    {
        TComponentHelper.RemoveComponent(this, AComponent);
    }

    public virtual void SetParentComponent(Component Value)
    {
        TComponentHelper.SetParentComponent(this, Value);
    }

    public void SetSubComponent(bool IsSubComponent)
    {
        TComponentHelper.SetSubComponent(this, IsSubComponent);
    }

    public virtual bool UpdateAction(TBasicAction Action)
    {
        return TComponentHelper.UpdateAction(this, Action);
    }

    public bool IsImplementorOf([In][IInterface] object I)
    {
        return TComponentHelper.IsImplementorOf(this, I);
    }

    public bool ReferenceInterface([In][IInterface] object I, TOperation Operation)
    {
        return TComponentHelper.ReferenceInterface(this, I, Operation);
    }

    public static void ChangeComponentName(Component Instance, [In] string NewName)
    {
        TComponentHelper.ChangeComponentName(Instance, NewName);
    }

    public static void SetComponentParent(Component Instance, Component Parent)
    {
        TComponentHelper.SetComponentParent(Instance, Parent);
    }

    /// <summary>
    /// Persistence members forward to TPersistentHelper in the same way.
    /// </summary>
    protected internal virtual void AssignTo(MarshalByRefObject Dest)
    {
        TPersistentHelper.AssignTo(this, Dest);
    }

    void IPersistentHelperMembers.AssignTo(MarshalByRefObject Dest)
    {
        AssignTo(Dest);
    }

    public virtual void Assign(MarshalByRefObject Source)
    {
        TPersistentHelper.Assign(this, Source);
    }

    public virtual IDesignerNotify GetRootDesigner()
    {
        return TPersistentHelper.GetRootDesigner(this);
    }

    /// <summary>
    /// Object members forward to TObjectHelper. The static ones receive a ShapeClassRef in place of
    /// an instance.
    /// </summary>
    public void Free()
    {
        TObjectHelper.Free(this);
    }

    [return: TAliasType(typeof(ClassReference))]
    public ClassReference ClassType()
    {
        return TObjectHelper.ClassType(this);
    }

    [TMethod(4u)]
    public static string ClassName(ShapeClassRef Self)
    {
        return TObjectHelper.ClassName(Self);
    }

    [TMethod(4u)]
    public static bool ClassNameIs(ShapeClassRef Self, [In] string Name)
    {
        return TObjectHelper.ClassNameIs(Self, Name);
    }

    [TMethod(4u)]
    [return: TAliasType(typeof(ClassReference))]
    public static ClassReference ClassParent(ShapeClassRef Self)
    {
        return TObjectHelper.ClassParent(Self);
    }

    [TMethod(4u)]
    public static System.Type ClassInfo(ShapeClassRef Self)
    {
        return TObjectHelper.ClassInfo(Self);
    }

    [TMethod(4u)]
    public static bool InheritsFrom(ShapeClassRef Self, ClassReference AClass)
    {
        return TObjectHelper.InheritsFrom(Self, AClass);
    }

    [TMethod(4u)]
    public static MemberInfo MethodAddress(ShapeClassRef Self, [In] string AName)
    {
        return TObjectHelper.MethodAddress(Self, AName);
    }

    [TMethod(4u)]
    public static string MethodName(ShapeClassRef Self, MemberInfo ACode)
    {
        return TObjectHelper.MethodName(Self, ACode);
    }

    public object FieldAddress([In] string AName)
    {
        return TObjectHelper.FieldAddress(this, AName);
    }

    public void Dispatch(ref object Message)
    {
        TObjectHelper.Dispatch(this, ref Message);
    }

    /// <summary>
    /// Forces the class constructor of CAD.Units.CAD to run before TMyShape is first used, so the
    /// unit's static members are initialised in time for the gradient builders and geometry
    /// helpers.
    /// </summary>
    static TMyShape()
    {
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CAD.Units.CAD).TypeHandle);
    }

    /// <summary>
    /// Class-reference object for TMyShape: Shared is its single instance, and CreateShape builds a
    /// new shape for a given canvas. Descendant references can override CreateShape.
    /// </summary>
    [System.CLSCompliant(false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ShapeClassRef : ClassReference
    {
        public static ShapeClassRef Shared;

        /// <summary>
        /// Creates Shared and then makes sure TMyShape's own static constructor has run.
        /// </summary>
        static ShapeClassRef()
        {
            Shared = new ShapeClassRef();
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CAD.TMyShape).TypeHandle);
        }

        public ShapeClassRef()
        {
            // Records which type this reference describes, for the ClassReference base.
            this.FInstanceTypeHandle = typeof(TMyShape).TypeHandle;
        }

        public virtual object CreateShape(DrawingCanvas AOwner)
        {
            return new TMyShape(AOwner);
        }

        protected internal virtual void UpdateRegistry(bool Register, [In] string ClassID, [In] string ProgID)
        {
            TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
        }
    }
}
