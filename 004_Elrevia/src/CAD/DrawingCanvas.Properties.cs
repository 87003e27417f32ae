/*
 * Adds to the drawing canvas control the ungrouping of a top-level group shape, the ways to make
 * layers visible again, and the published properties and events that wrap its private F-prefixed
 * fields. Property getters hand back the backing field, while setters pass the value to a matching
 * Set method, so any checking or redrawing tied to a change belongs to those setters. Enabled,
 * ShowHint, Visible and the click, drag and mouse-down events forward to the TGraphicControl base.
 * Events held in a single field keep one handler at a time: adding replaces it, and removing
 * clears it only when the same delegate object is passed.
 */
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Delphi.Classes;
using Elrevia.Vcl;

namespace CAD
{
    public partial class DrawingCanvas : TGraphicControl
    {
        /// <summary>
        /// 取消组合
        /// </summary>
        public void UnGroupShape(TMyShape AShape, bool NeedSaved = true)
        {
            // The whole method is a no-op unless AShape has children, has no parent of its own and
            // is not a TMyCombine, so a nested group or a combine shape is never taken apart here.
            if (AShape.HasChildShapes() && !AShape.HasParentShape() && !(AShape is TMyCombine))
            {
                // Processing stays true from before the working shapes are cleared until after the
                // repaint is requested, covering every step that changes the shape list.
                Processing = true;
                // Working shapes are dropped before the group structure changes, so none of them
                // is left referring to the group that is about to be deleted.
                RemoveAllWorkingShapes();
                // Each entry of ChildShapesNo is cast to int and used as a position in MyShapes,
                // not looked up as a ShapeId; with ChildShapesNo = {3, 7}, MyShapes[3] and
                // MyShapes[7] both get ParentShapeNo -1, the value that marks a shape with no
                // parent.
                for (int i = 0; i <= AShape.ChildShapesNo.Length - 1; i++)
                    MyShapes[(int)AShape.ChildShapesNo[i]].ParentShapeNo = -1;
                // The undo entry is pushed after the children are freed but while AShape still
                // holds its child list, so the recorded group still names the shapes it contained.
                if (NeedSaved)
                {
                    PushtoUndoRedoShapeList(new TMyShape[1] { AShape }, "ACT_UNGROUP");
                }
                // The child list is emptied before the delete, so the delete call sees a group
                // with no children, and the shapes just freed stay in MyShapes.
                AShape.ChildShapesNo = new uint[0];
                // The group itself is removed by its ShapeId, which can differ from its position
                // in MyShapes.
                DeleteShapeById((int)AShape.ShapeId, false);
                // Invalidate asks for a repaint so the ungrouped shapes show without the group
                // outline.
                Invalidate();
                Processing = false;
            }
        }

        /// <summary>
        /// 显示全部层
        /// </summary>
        public void VisibleAllLayer()
        {
            // The loop runs from 0 to GetLayersCount() - 1, so with zero layers it does nothing,
            // yet Invalidate still runs.
            for (int i = 0; i <= GetLayersCount() - 1; i++)
            {
                MyLayers[i].Visible = true;
            }
            Invalidate();
        }

        /// <summary>
        /// 按层ID显示层
        /// </summary>
        public void VisibleLayerByID(int LayerId)
        {
            // Every layer is checked with no early exit, so if two layers share an id both become
            // visible; if none matches, nothing changes but a repaint is still requested.
            for (int i = 0; i <= GetLayersCount() - 1; i++)
            {
                if (MyLayers[i].LayerId == LayerId)
                {
                    MyLayers[i].Visible = true;
                }
            }
            Invalidate();
        }

        /// <summary>
        /// 按层名称显示画布中的层
        /// </summary>
        public void VisibleLayerByName(string LayerName)
        {
            // Whatever id GetLayerIdByName returns goes straight to VisibleLayerByID, which
            // changes no layer when no layer carries that id.
            int LayerId = GetLayerIdByName(LayerName);
            VisibleLayerByID(LayerId);
        }

        /// <summary>
        /// Canvas re-exposes the base control's canvas under this class; Browsable(false) keeps it
        /// out of the designer's property list.
        /// </summary>
        [Browsable(false)]
        public TCanvas Canvas
        {
            get
            {
                TCanvas result = base.Canvas;
                return result;
            }
        }

        /// <summary>
        /// CurrentLayerId reads FCurrentLayerId directly but writes only through SetCurrentLayerId,
        /// so code outside the setter sees the field and the property agree.
        /// </summary>
        [Browsable(false)]
        public int CurrentLayerId
        {
            get
            {
                int result = FCurrentLayerId;
                return result;
            }
            set
            {
                SetCurrentLayerId(value);
            }
        }

        /// <summary>
        /// DiskFileVersion is hidden from the designer; its value lives in FDiskFileVersion and
        /// changes through SetDiskFileVersion.
        /// </summary>
        [Browsable(false)]
        public string DiskFileVersion
        {
            get
            {
                string result = FDiskFileVersion;
                return result;
            }
            // [param: In] puts InAttribute on the implicit value parameter; that attribute guides
            // interop marshaling and does not change an ordinary managed call.
            [param: In]
            set
            {
                SetDiskFileVersion(value);
            }
        }

        /// <summary>
        /// The arrow settings (angle, length, offset and style) each pair a backing field with its
        /// own Set method; length and offset are bytes, so they hold only 0 to 255.
        /// </summary>
        [Browsable(true)]
        public int ArrowAngle
        {
            get
            {
                int result = FArrowAngle;
                return result;
            }
            [param: In]
            set
            {
                SetArrowAngle(value);
            }
        }

        /// <summary>
        /// ArrowLength is a byte, so a value above 255 cannot reach SetArrowLength without an
        /// explicit cast, which would wrap it.
        /// </summary>
        [Browsable(true)]
        public byte ArrowLength
        {
            get
            {
                byte result = FArrowLength;
                return result;
            }
            [param: In]
            set
            {
                SetArrowLength(value);
            }
        }

        [Browsable(true)]
        public byte ArrowOffset
        {
            get
            {
                byte result = FArrowOffset;
                return result;
            }
            [param: In]
            set
            {
                SetArrowOffset(value);
            }
        }

        [Browsable(true)]
        public TArrowStyle ArrowStyle
        {
            get
            {
                TArrowStyle result = FArrowStyle;
                return result;
            }
            [param: In]
            set
            {
                SetArrowStyle(value);
            }
        }

        /// <summary>
        /// BkBitmap returns the stored bitmap object itself, so drawing onto the returned bitmap
        /// acts on the one the canvas holds without calling SetBkBitmap.
        /// </summary>
        [Browsable(true)]
        public TBitmap BkBitmap
        {
            get
            {
                TBitmap result = FBkBitmap;
                return result;
            }
            [param: In]
            set
            {
                SetBkBitmap(value);
            }
        }

        [Browsable(true)]
        public TBkBitmapMode BkBitmapMode
        {
            get
            {
                TBkBitmapMode result = FBkBitmapMode;
                return result;
            }
            [param: In]
            set
            {
                SetBkBitmapMode(value);
            }
        }

        /// <summary>
        /// Brush likewise returns the stored FBrush object; changing its members in place skips
        /// SetBrush.
        /// </summary>
        [Browsable(true)]
        public TBrush Brush
        {
            get
            {
                TBrush result = FBrush;
                return result;
            }
            [param: In]
            set
            {
                SetBrush(value);
            }
        }

        [Browsable(true)]
        public TColor ColorOfBackground
        {
            get
            {
                TColor result = FColorOfBackground;
                return result;
            }
            [param: In]
            set
            {
                SetColorOfBackground(value);
            }
        }

        [Browsable(true)]
        public TColor ColorOfHot
        {
            get
            {
                TColor result = FColorOfHot;
                return result;
            }
            [param: In]
            set
            {
                SetColorOfHot(value);
            }
        }

        /// <summary>
        /// CrossLine carries a DefaultValue of short -1 while the property itself is a bool.
        /// </summary>
        [Browsable(true)]
        [DefaultValue((short)(-1))]
        public bool CrossLine
        {
            get
            {
                bool result = FCrossLine;
                return result;
            }
            [param: In]
            set
            {
                SetCrossLine(value);
            }
        }

        /// <summary>
        /// DragMode reads FDragMode but its setter calls SetDragShapeMode, so the name of the
        /// setter differs from the property name.
        /// </summary>
        [Browsable(true)]
        public TDragMode DragMode
        {
            get
            {
                TDragMode result = FDragMode;
                return result;
            }
            [param: In]
            set
            {
                SetDragShapeMode(value);
            }
        }

        /// <summary>
        /// Enabled is exposed as a get_/set_/stored_ method trio rather than a property; all three
        /// pass straight through to the base control.
        /// </summary>
        public bool get_Enabled()
        {
            bool result = base.Enabled;
            return result;
        }

        public void set_Enabled(bool Value)
        {
            base.Enabled = Value;
        }

        /// <summary>
        /// stored_Enabled returns the base control's own answer on whether Enabled is stored.
        /// </summary>
        public bool stored_Enabled()
        {
            bool result = base.stored_Enabled();
            return result;
        }

        /// <summary>
        /// Font is backed by FCADFont and SetCADFont, a separate font object from any font the base
        /// control holds.
        /// </summary>
        [Browsable(true)]
        public TFont Font
        {
            get
            {
                TFont result = FCADFont;
                return result;
            }
            [param: In]
            set
            {
                SetCADFont(value);
            }
        }

        /// <summary>
        /// GridOperation has no [param: In] on its setter, unlike most properties here; the setter
        /// still goes through SetGridOperation.
        /// </summary>
        [Browsable(true)]
        public TGridObject GridOperation
        {
            get
            {
                TGridObject result = FGridOperation;
                return result;
            }
            set
            {
                SetGridOperation(value);
            }
        }

        [Browsable(true)]
        [DefaultValue((short)(-1))]
        public bool HotShow
        {
            get
            {
                bool result = FHotShow;
                return result;
            }
            [param: In]
            set
            {
                SetHotShow(value);
            }
        }

        /// <summary>
        /// HotSize is a byte with a designer default of 4, held in FHotSize and changed through
        /// SetHotSize.
        /// </summary>
        [Browsable(true)]
        [DefaultValue((short)4)]
        public byte HotSize
        {
            get
            {
                byte result = FHotSize;
                return result;
            }
            [param: In]
            set
            {
                SetHotSize(value);
            }
        }

        /// <summary>
        /// LabelValue and LabelXY hold TLabel references that the canvas keeps; the getter hands
        /// back the same label object that was assigned through the setter.
        /// </summary>
        [Browsable(true)]
        public TLabel LabelValue
        {
            get
            {
                TLabel result = FLabelValue;
                return result;
            }
            [param: In]
            set
            {
                SetLabelValue(value);
            }
        }

        [Browsable(true)]
        public TLabel LabelXY
        {
            get
            {
                TLabel result = FLabelXY;
                return result;
            }
            [param: In]
            set
            {
                SetLabelXY(value);
            }
        }

        [Browsable(true)]
        public bool LinklineAroundShape
        {
            get
            {
                bool result = FLinklineAroundShape;
                return result;
            }
            set
            {
                SetLinklineAroundShape(value);
            }
        }

        /// <summary>
        /// LinkLineDrawStyle has a designer default of 0, given as a short rather than as a member
        /// of TLinkLineDrawStyle.
        /// </summary>
        [Browsable(true)]
        [DefaultValue((short)0)]
        public TLinkLineDrawStyle LinkLineDrawStyle
        {
            get
            {
                TLinkLineDrawStyle result = FLinkLineDrawStyle;
                return result;
            }
            set
            {
                SetLinkLineDrawStyle(value);
            }
        }

        [Browsable(true)]
        public bool OperateAllLayer
        {
            get
            {
                bool result = FOperateAllLayer;
                return result;
            }
            set
            {
                SetOperateAllLayer(value);
            }
        }

        /// <summary>
        /// The page head and foot each have text, alignment, font and a byte distance from the page
        /// edge, with designer defaults of 2 for alignment and 15 for the distance.
        /// </summary>
        [Browsable(true)]
        public string PageFoot
        {
            get
            {
                string result = FPageFoot;
                return result;
            }
            [param: In]
            set
            {
                SetPageFoot(value);
            }
        }

        [Browsable(true)]
        [DefaultValue((short)2)]
        public TAlignment PageFootAlignment
        {
            get
            {
                TAlignment result = FPageFootAlignment;
                return result;
            }
            [param: In]
            set
            {
                SetPageFootAlignment(value);
            }
        }

        [Browsable(true)]
        public TFont PageFootFont
        {
            get
            {
                TFont result = FPageFootFont;
                return result;
            }
            [param: In]
            set
            {
                SetPageFootFont(value);
            }
        }

        [Browsable(true)]
        [DefaultValue((short)15)]
        public byte PageFootToBottom
        {
            get
            {
                byte result = FPageFootToBottom;
                return result;
            }
            [param: In]
            set
            {
                SetPageFootToBottom(value);
            }
        }

        [Browsable(true)]
        public string PageHead
        {
            get
            {
                string result = FPageHead;
                return result;
            }
            [param: In]
            set
            {
                SetPageHead(value);
            }
        }

        [Browsable(true)]
        [DefaultValue((short)2)]
        public TAlignment PageHeadAlignment
        {
            get
            {
                TAlignment result = FPageHeadAlignment;
                return result;
            }
            [param: In]
            set
            {
                SetPageHeadAlignment(value);
            }
        }

        [Browsable(true)]
        public TFont PageHeadFont
        {
            get
            {
                TFont result = FPageHeadFont;
                return result;
            }
            [param: In]
            set
            {
                SetPageHeadFont(value);
            }
        }

        [Browsable(true)]
        [DefaultValue((short)15)]
        public byte PageHeadToTop
        {
            get
            {
                byte result = FPageHeadToTop;
                return result;
            }
            [param: In]
            set
            {
                SetPageHeadToTop(value);
            }
        }

        /// <summary>
        /// PageHeight and PageWidth are uint, so a negative size cannot be stored; a negative int
        /// would need an explicit cast and would wrap to a large value.
        /// </summary>
        [Browsable(true)]
        public uint PageHeight
        {
            get
            {
                uint result = FPageHeight;
                return result;
            }
            [param: In]
            set
            {
                SetPageHeight(value);
            }
        }

        [Browsable(true)]
        public TPrinterOrientation PageOrientation
        {
            get
            {
                TPrinterOrientation result = FPageOrientation;
                return result;
            }
            [param: In]
            set
            {
                SetPageOrientation(value);
            }
        }

        [Browsable(true)]
        public TPageStyle PageStyle
        {
            get
            {
                TPageStyle result = FPageStyle;
                return result;
            }
            [param: In]
            set
            {
                SetPageStyle(value);
            }
        }

        [Browsable(true)]
        public uint PageWidth
        {
            get
            {
                uint result = FPageWidth;
                return result;
            }
            [param: In]
            set
            {
                SetPageWidth(value);
            }
        }

        [Browsable(true)]
        public TPen Pen
        {
            get
            {
                TPen result = FPen;
                return result;
            }
            [param: In]
            set
            {
                SetPen(value);
            }
        }

        [Browsable(true)]
        public bool PrintABorder
        {
            get
            {
                bool result = FPrintABorder;
                return result;
            }
            [param: In]
            set
            {
                SetPrintABorder(value);
            }
        }

        /// <summary>
        /// All four print border distances are bytes with a designer default of 20, each with its
        /// own Set method.
        /// </summary>
        [Browsable(true)]
        [DefaultValue((short)20)]
        public byte PrintABorderToBottom
        {
            get
            {
                byte result = FPrintABorderToBottom;
                return result;
            }
            [param: In]
            set
            {
                SetPrintABorderToBottom(value);
            }
        }

        [Browsable(true)]
        [DefaultValue((short)20)]
        public byte PrintABorderToLeft
        {
            get
            {
                byte result = FPrintABorderToLeft;
                return result;
            }
            [param: In]
            set
            {
                SetPrintABorderToLeft(value);
            }
        }

        [Browsable(true)]
        [DefaultValue((short)20)]
        public byte PrintABorderToRight
        {
            get
            {
                byte result = FPrintABorderToRight;
                return result;
            }
            [param: In]
            set
            {
                SetPrintABorderToRight(value);
            }
        }

        [Browsable(true)]
        [DefaultValue((short)20)]
        public byte PrintABorderToTop
        {
            get
            {
                byte result = FPrintABorderToTop;
                return result;
            }
            [param: In]
            set
            {
                SetPrintABorderToTop(value);
            }
        }

        [Browsable(true)]
        public bool PrintBackground
        {
            get
            {
                bool result = FPrintBackground;
                return result;
            }
            [param: In]
            set
            {
                SetPrintBackground(value);
            }
        }

        /// <summary>
        /// Ratio is a double held in FRatio and changed only through SetRatio.
        /// </summary>
        [Browsable(true)]
        public double Ratio
        {
            get
            {
                double result = FRatio;
                return result;
            }
            [param: In]
            set
            {
                SetRatio(value);
            }
        }

        [Browsable(true)]
        public bool ResizeEnable
        {
            get
            {
                bool result = FResizeEnable;
                return result;
            }
            [param: In]
            set
            {
                SetResizeEnable(value);
            }
        }

        [Browsable(true)]
        public bool ReturnToSelecting
        {
            get
            {
                bool result = FReturnToSelecting;
                return result;
            }
            [param: In]
            set
            {
                SetReturnToSelecting(value);
            }
        }

        /// <summary>
        /// RotateConstraintDegree has no [param: In] on its setter and is an int, so negative
        /// values are accepted by the property itself and passed on to SetRotateConstraintDegree.
        /// </summary>
        [Browsable(true)]
        public int RotateConstraintDegree
        {
            get
            {
                int result = FRotateConstraintDegree;
                return result;
            }
            set
            {
                SetRotateConstraintDegree(value);
            }
        }

        [Browsable(true)]
        public bool RotateEnable
        {
            get
            {
                bool result = FRotateEnable;
                return result;
            }
            [param: In]
            set
            {
                SetRotateEnable(value);
            }
        }

        [Browsable(true)]
        public TDrawTool ShapeTool
        {
            get
            {
                TDrawTool result = FShapeTool;
                return result;
            }
            [param: In]
            set
            {
                SetShapeTool(value);
            }
        }

        /// <summary>
        /// ShowHint follows the same get_/set_/stored_ pattern as Enabled and forwards each call to
        /// the base control.
        /// </summary>
        public bool get_ShowHint()
        {
            bool result = base.ShowHint;
            return result;
        }

        public void set_ShowHint(bool Value)
        {
            base.ShowHint = Value;
        }

        public bool stored_ShowHint()
        {
            bool result = base.stored_ShowHint();
            return result;
        }

        /// <summary>
        /// ShowHotLink reads FShowHotLink directly and writes through SetShowHotLink.
        /// </summary>
        public bool get_ShowHotLink()
        {
            bool result = FShowHotLink;
            return result;
        }

        public void set_ShowHotLink(bool Value)
        {
            SetShowHotLink(Value);
        }

        /// <summary>
        /// stored_ShowHotLink always returns true, so ShowHotLink is always reported as stored
        /// whatever its value.
        /// </summary>
        public bool stored_ShowHotLink()
        {
            bool result = true;
            return result;
        }

        [Browsable(true)]
        public bool Snap
        {
            get
            {
                bool result = FSnap;
                return result;
            }
            [param: In]
            set
            {
                SetSnap(value);
            }
        }

        /// <summary>
        /// SnapPixels is read from FSnapPixels and written through SetSnapPixels.
        /// </summary>
        public byte get_SnapPixels()
        {
            byte result = FSnapPixels;
            return result;
        }

        public void set_SnapPixels([param: In] byte Value)
        {
            SetSnapPixels(Value);
        }

        /// <summary>
        /// stored_SnapPixels always returns false, so SnapPixels is never reported as stored,
        /// whatever value it holds.
        /// </summary>
        public bool stored_SnapPixels()
        {
            bool result = false;
            return result;
        }

        /// <summary>
        /// SnapShape carries a DefaultValue of short 0 while the property is a bool.
        /// </summary>
        [Browsable(true)]
        [DefaultValue((short)0)]
        public bool SnapShape
        {
            get
            {
                bool result = FSnapShape;
                return result;
            }
            set
            {
                SetSnapShape(value);
            }
        }

        /// <summary>
        /// TheUNIT is backed by FUnit and changed through SetUnit, so the property name and the
        /// field name differ.
        /// </summary>
        [Browsable(true)]
        public TUnits TheUNIT
        {
            get
            {
                TUnits result = FUnit;
                return result;
            }
            [param: In]
            set
            {
                SetUnit(value);
            }
        }

        /// <summary>
        /// UndoRedoSize is a byte with a designer default of 10, so it holds at most 255; the
        /// setter hands it to SetUndoRedoSize.
        /// </summary>
        [Browsable(true)]
        [DefaultValue((short)10)]
        public byte UndoRedoSize
        {
            get
            {
                byte result = FUndoRedoSize;
                return result;
            }
            [param: In]
            set
            {
                SetUndoRedoSize(value);
            }
        }

        /// <summary>
        /// Version has only a getter, so outside code can read FVersion but cannot change it
        /// through this property.
        /// </summary>
        [Browsable(true)]
        public string Version
        {
            get
            {
                string result = FVersion;
                return result;
            }
        }

        /// <summary>
        /// Visible is forwarded to the base control the same way as Enabled and ShowHint.
        /// </summary>
        public bool get_Visible()
        {
            bool result = base.Visible;
            return result;
        }

        public void set_Visible(bool Value)
        {
            base.Visible = Value;
        }

        /// <summary>
        /// stored_Visible returns whatever the base control decides about storing Visible.
        /// </summary>
        public bool stored_Visible()
        {
            bool result = base.stored_Visible();
            return result;
        }

        [Browsable(true)]
        public TXYMode XYMode
        {
            get
            {
                TXYMode result = FXYMode;
                return result;
            }
            [param: In]
            set
            {
                SetXYMode(value);
            }
        }

        /// <summary>
        /// Zoom is a double read from FZoom; every change goes through SetZoom.
        /// </summary>
        [Browsable(true)]
        public double Zoom
        {
            get
            {
                double result = FZoom;
                return result;
            }
            [param: In]
            set
            {
                SetZoom(value);
            }
        }

        /// <summary>
        /// get_/set_ for OnActionToolToSelecting read and write the single FOnActionToolToSelecting
        /// field directly, bypassing the event's remove check.
        /// </summary>
        public TActionToolToSelecting get_OnActionToolToSelecting()
        {
            TActionToolToSelecting result = FOnActionToolToSelecting;
            return result;
        }

        public void set_OnActionToolToSelecting(TActionToolToSelecting Value)
        {
            FOnActionToolToSelecting = Value;
        }

        /// <summary>
        /// The event holds one handler: a second += replaces the first instead of adding to it.
        /// </summary>
        public event TActionToolToSelecting OnActionToolToSelecting
        {
            add
            {
                set_OnActionToolToSelecting(value);
            }
            remove
            {
                // Removal uses ReferenceEquals, so it clears the field only when the exact
                // delegate object stored is passed back; a newly created delegate for the same
                // method is a different object and leaves the handler in place.
                if (ReferenceEquals(get_OnActionToolToSelecting(), value))
                {
                    set_OnActionToolToSelecting(null);
                }
            }
        }

        public TChildhapeSelected get_OnChildShapeSelected()
        {
            TChildhapeSelected result = FOnChildShapeSelected;
            return result;
        }

        public void set_OnChildShapeSelected(TChildhapeSelected Value)
        {
            FOnChildShapeSelected = Value;
        }

        /// <summary>
        /// OnChildShapeSelected follows the same one-handler rule: adding replaces, and removing
        /// clears only the identical delegate object.
        /// </summary>
        public event TChildhapeSelected OnChildShapeSelected
        {
            add
            {
                set_OnChildShapeSelected(value);
            }
            remove
            {
                if (ReferenceEquals(get_OnChildShapeSelected(), value))
                {
                    set_OnChildShapeSelected(null);
                }
            }
        }

        /// <summary>
        /// OnClick's get_, set_ and stored_ methods pass straight to the base control's own
        /// versions.
        /// </summary>
        public TNotifyEvent get_OnClick()
        {
            TNotifyEvent result = base.get_OnClick();
            return result;
        }

        public void set_OnClick(TNotifyEvent Value)
        {
            base.set_OnClick(Value);
        }

        public bool stored_OnClick()
        {
            bool result = base.stored_OnClick();
            return result;
        }

        /// <summary>
        /// The new OnClick event hides the base event but forwards += and -= to it, so adding and
        /// removing follow the base event's rules rather than the single-field rule used by events
        /// backed by fields in this class.
        /// </summary>
        public new event TNotifyEvent OnClick
        {
            add
            {
                base.OnClick += value;
            }
            remove
            {
                base.OnClick -= value;
            }
        }

        /// <summary>
        /// OnDblClick forwards to the base like OnClick but has no stored_ method in this class.
        /// </summary>
        public TNotifyEvent get_OnDblClick()
        {
            TNotifyEvent result = base.get_OnDblClick();
            return result;
        }

        public void set_OnDblClick(TNotifyEvent Value)
        {
            base.set_OnDblClick(Value);
        }

        public new event TNotifyEvent OnDblClick
        {
            add
            {
                base.OnDblClick += value;
            }
            remove
            {
                base.OnDblClick -= value;
            }
        }

        /// <summary>
        /// OnDeleteLayer keeps one TLayerOp handler in FOnDeleteLayer; get_ and set_ read and write
        /// that field with no check.
        /// </summary>
        public TLayerOp get_OnDeleteLayer()
        {
            TLayerOp result = FOnDeleteLayer;
            return result;
        }

        public void set_OnDeleteLayer(TLayerOp Value)
        {
            FOnDeleteLayer = Value;
        }

        /// <summary>
        /// Adding a handler overwrites any earlier one; removing clears the field only when the
        /// stored delegate object is passed.
        /// </summary>
        public event TLayerOp OnDeleteLayer
        {
            add
            {
                set_OnDeleteLayer(value);
            }
            remove
            {
                if (ReferenceEquals(get_OnDeleteLayer(), value))
                {
                    set_OnDeleteLayer(null);
                }
            }
        }

        /// <summary>
        /// OnDragDrop and OnDragOver hide the base events but forward both getters, setters and +=
        /// / -= to the base control.
        /// </summary>
        public TDragDropEvent get_OnDragDrop()
        {
            TDragDropEvent result = base.get_OnDragDrop();
            return result;
        }

        public void set_OnDragDrop(TDragDropEvent Value)
        {
            base.set_OnDragDrop(Value);
        }

        public new event TDragDropEvent OnDragDrop
        {
            add
            {
                base.OnDragDrop += value;
            }
            remove
            {
                base.OnDragDrop -= value;
            }
        }

        public TDragOverEvent get_OnDragOver()
        {
            TDragOverEvent result = base.get_OnDragOver();
            return result;
        }

        public void set_OnDragOver(TDragOverEvent Value)
        {
            base.set_OnDragOver(Value);
        }

        public new event TDragOverEvent OnDragOver
        {
            add
            {
                base.OnDragOver += value;
            }
            remove
            {
                base.OnDragOver -= value;
            }
        }

        /// <summary>
        /// OnMouseDown forwards to the base in the same way, so its handlers live in the base
        /// control, not in a field of this class.
        /// </summary>
        public TMouseEvent get_OnMouseDown()
        {
            TMouseEvent result = base.get_OnMouseDown();
            return result;
        }

        public void set_OnMouseDown(TMouseEvent Value)
        {
            base.set_OnMouseDown(Value);
        }

        public new event TMouseEvent OnMouseDown
        {
            add
            {
                base.OnMouseDown += value;
            }
            remove
            {
                base.OnMouseDown -= value;
            }
        }

        /// <summary>
        /// OnMouseEnter, unlike OnMouseDown, is stored in this class's own FOnMouseEnter field and
        /// holds one handler at a time.
        /// </summary>
        public TNotifyEvent get_OnMouseEnter()
        {
            TNotifyEvent result = FOnMouseEnter;
            return result;
        }

        public void set_OnMouseEnter(TNotifyEvent Value)
        {
            FOnMouseEnter = Value;
        }

        public event TNotifyEvent OnMouseEnter
        {
            add
            {
                set_OnMouseEnter(value);
            }
            remove
            {
                if (ReferenceEquals(get_OnMouseEnter(), value))
                {
                    set_OnMouseEnter(null);
                }
            }
        }

        /// <summary>
        /// OnMouseEnterShape is stored in FOnEnterShape; the event name and the field name differ.
        /// </summary>
        public TEnterLeaveShape get_OnMouseEnterShape()
        {
            TEnterLeaveShape result = FOnEnterShape;
            return result;
        }

        public void set_OnMouseEnterShape(TEnterLeaveShape Value)
        {
            FOnEnterShape = Value;
        }

        /// <summary>
        /// Adding replaces any earlier shape-enter handler; removing clears it only for the
        /// identical delegate object.
        /// </summary>
        public event TEnterLeaveShape OnMouseEnterShape
        {
            add
            {
                set_OnMouseEnterShape(value);
            }
            remove
            {
                if (ReferenceEquals(get_OnMouseEnterShape(), value))
                {
                    set_OnMouseEnterShape(null);
                }
            }
        }

        /// <summary>
        /// OnMouseLeave is held in FOnMouseLeave, separate from any mouse-leave handling in the
        /// base control.
        /// </summary>
        public TNotifyEvent get_OnMouseLeave()
        {
            TNotifyEvent result = FOnMouseLeave;
            return result;
        }

        public void set_OnMouseLeave(TNotifyEvent Value)
        {
            FOnMouseLeave = Value;
        }

        /// <summary>
        /// The same one-handler rule applies: += overwrites, and -= clears only when the stored
        /// delegate is given back.
        /// </summary>
        public event TNotifyEvent OnMouseLeave
        {
            add
            {
                set_OnMouseLeave(value);
            }
            remove
            {
                if (ReferenceEquals(get_OnMouseLeave(), value))
                {
                    set_OnMouseLeave(null);
                }
            }
        }

        /// <summary>
        /// OnMouseLeaveShape is reached only through this get/set pair on FOnLeaveShape; assigning
        /// replaces the current handler, and assigning null clears it.
        /// </summary>
        public TEnterLeaveShape get_OnMouseLeaveShape()
        {
            TEnterLeaveShape result = FOnLeaveShape;
            return result;
        }

        public void set_OnMouseLeaveShape(TEnterLeaveShape Value)
        {
            FOnLeaveShape = Value;
        }
    }
}
