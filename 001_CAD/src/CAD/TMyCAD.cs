/*
 * Layer and shape management for a graphic control that keeps its shapes in the MyShapes array and
 * its layers in the MyLayers array. A layer has an id, which is stored on each shape as LayerID,
 * and a number, which is its index in MyLayers; most lookups here convert between the two by
 * scanning the array. Deleting a layer first deletes its top-level shapes through DeleteShapeById,
 * which records undo entries and raises the shape-deleted event, and only then removes the layer
 * and resets FCurrentLayerId. Drawing, flipping, selection queries and point conversion all read
 * the same arrays, so any change to them must keep ids, indices and ShapeNo values consistent.
 */
using System;
using Elrevia.Vcl;
using Elrevia.Delphi;
using CAD.Units;
using Elrevia.Delphi.Units;
using Elrevia.Vcl.Units;

namespace CAD
{
    public partial class TMyCAD : Elrevia.Vcl.TGraphicControl
    {
        /// <summary>
        /// Returns false if the id matches no layer, or if any of the layer's shapes could not be
        /// deleted. The id is narrowed to Byte for the lookup, so layer ids are expected to fit in
        /// 0 to 255.
        /// </summary>
        public bool DeleteLayerByID(System.Int32 ALayerID)
        {
            System.Boolean _deleteLayerByID_result_ = default(System.Boolean);
            System.Int32 _n_;
            System.Int32 _i_;
            System.Int32 _j_;
            System.Int32 _k_;
            System.String _layerName_;
            System.Boolean _visible_;
            _deleteLayerByID_result_ = true;
            // The selection is cleared before any shape is removed, so WorkingShapes never holds a
            // shape that has just been deleted.
            RemoveAllWorkingShapes();
            this.WorkingShape = default(TMyShape);
            _n_ = GetLayerNoById((Byte) ALayerID);
            Int32[] LinkLineIds = default(System.Int32[]);
            if (_n_ == -1)
            {
                _deleteLayerByID_result_ = false;
            }
            else
            {
                // Only top-level shapes are collected (ParentShapeNo of -1). Ids are gathered
                // first and each one is then looked up again by DeleteShapeById, so the deletions
                // do not depend on the order or the indices of MyShapes while it changes.
                for (_i_ = 0,_j_ = GetShapesCount() - 1; _i_ <= _j_; _i_ += 1)
                {
                    if ((MyShapes[_i_].LayerID == ALayerID) && ((this.MyShapes[_i_].ParentShapeNo) == -1))
                    {
                        System.Array.Resize(ref LinkLineIds, (System.Int32) ((LinkLineIds != null ? LinkLineIds.Length : 0))-1 + 1 + 1);
                        LinkLineIds[((LinkLineIds != null ? LinkLineIds.Length : 0))-1] = (System.Int32) MyShapes[_i_].ShapeId;
                    }
                }
                for (_j_ = 0,_k_ = (LinkLineIds != null ? LinkLineIds.Length : 0) - 1; _j_ <= _k_; _j_ += 1)
                {
                    // The layer stays when any of its shapes is locked and was not removed.
                    _deleteLayerByID_result_ &= this.DeleteShapeById(LinkLineIds[_j_], true);
                }
                System.Array.Resize(ref LinkLineIds, 0);
                // Nothing is removed from MyLayers unless every collected shape was deleted.
                // Shapes that were deleted before a locked one was reached stay deleted.
                if (_deleteLayerByID_result_)
                {
                    // The id, name and visibility are copied before the array is compacted,
                    // because the event handler receives the removed layer's values after
                    // MyLayers[_n_] already holds the next layer.
                    _k_ = MyLayers[_n_].LayerId;
                    _layerName_ = MyLayers[_n_].LayerName;
                    _visible_ = MyLayers[_n_].Visible;
                    // Every later layer shifts down one slot, which overwrites index _n_ and
                    // leaves the last slot duplicated until the resize trims it. For example,
                    // removing index 1 of layers [A,B,C] gives [A,C,C] and then [A,C].
                    for (_i_ = _n_,_j_ = GetLayersCount() - 2; _i_ <= _j_; _i_ += 1)
                    {
                        MyLayers[_i_] = MyLayers[_i_ + 1];
                    }
                    System.Array.Resize(ref this.MyLayers, (System.Int32) (GetLayersCount() - 1));
                    if (this.FOnDeleteLayer != default(TLayerOp))
                    {
                        this.FOnDeleteLayer(_k_, _layerName_, _visible_);
                    }
                    // After a removal the current layer falls back to the first remaining layer,
                    // or to -1 when none are left.
                    if (GetLayersCount() == 0)
                    {
                        this.FCurrentLayerId = -1;
                    }
                    else
                    {
                        this.FCurrentLayerId = System.Convert.ToInt32(MyLayers[0].LayerId);
                    }
                    _deleteLayerByID_result_ = true;
                }
                this.Invalidate();
            }
            return _deleteLayerByID_result_;
        }

        /// <summary>
        /// The name is matched without regard to case. When several layers share the name, the id
        /// of the last match in MyLayers is used.
        /// </summary>
        public bool DeleteLayerByName(System.String ALayerName)
        {
            System.Boolean _deleteLayerByName_result_ = default(System.Boolean);
            System.Int32 _n_;
            _n_ = GetLayerIdByName(ALayerName);
            _deleteLayerByName_result_ = DeleteLayerByID(_n_);
            return _deleteLayerByName_result_;
        }

        /// <summary>
        /// AShapeId must belong to a shape in MyShapes, because the index returned by
        /// GetShapeNoById is used without a range check. The method returns false and changes
        /// nothing when that shape is locked.
        /// </summary>
        public bool DeleteShapeById(System.Int32 AShapeId, bool NeedSaved = true)
        {
            System.Boolean _deleteShapeById_result_ = default(System.Boolean);
            ShapeIdList _ashape_ = default(ShapeIdList);
            System.Int32 _n_;
            System.Int32 _i_;
            System.Int32 _j_;
            _n_ = GetShapeNoById((UInt32) AShapeId);
            if (MyShapes[_n_].Locked)
            {
                _deleteShapeById_result_ = false;
            }
            else
            {
                // The event is raised and the undo snapshot is pushed while the shape is still in
                // MyShapes, so both see it before it is removed.
                if (this.FOnShapeDeleted != null)
                {
                    this.FOnShapeDeleted(MyShapes[_n_]);
                }
                if (NeedSaved)
                {
                    TMyShape[] _tMyShapearray0_ = {MyShapes[_n_]};
                    PushtoUndoRedoShapeList(_tMyShapearray0_, "ACT_DELETE");
                }
                // DeleteShapebyNo fills _ashape_.ShapeIds through the ref argument, and each id it
                // lists is then removed with DeleteShape. The list is emptied before the call so
                // that no stale ids are carried over.
                System.Array.Resize(ref _ashape_.ShapeIds, 0);
                DeleteShapebyNo(ref _ashape_, this, _n_);
                for (_i_ = 0,_j_ = (_ashape_.ShapeIds != null ? _ashape_.ShapeIds.Length : 0) - 1; _i_ <= _j_; _i_ += 1)
                {
                    DeleteShape(this, (System.Int32) _ashape_.ShapeIds[_i_]);
                }
                System.Array.Resize(ref _ashape_.ShapeIds, 0);
                _deleteShapeById_result_ = true;
                RemoveAllWorkingShapes();
                this.WorkingShape = default(TMyShape);
            }
            return _deleteShapeById_result_;
        }
        /// <summary>
        /// 代码方式反选图形
        /// </summary>
        public void DeSelectedAllShapesByCode()
        {
            this.RemoveAllWorkingShapes();
            this.Invalidate();
        }

        /// <summary>
        /// Collects the shapes to draw, then makes four separate passes over them, so each stage
        /// finishes for every shape before the next stage starts: draw with a negative offset,
        /// marks, child shapes, then draw again with the positive offset. Shape positions are
        /// divided by FZoom to turn the rectangle's pixel offset into shape units.
        /// </summary>
        public void DrawAllShape(TCanvas MyCanvas, TRect ARect)
        {
            CanvasHolder MyInputArs = default(CanvasHolder);
            System.Int32 _i_;
            System.Int32 _j_;
            System.Char _ct_;
            System.Char _cl_;
            System.Char _ci_;
            MyInputArs.MyCanvas = MyCanvas;
            // WillDrawShapesNo is a field that is rebuilt on each call. It stores ShapeNo values,
            // which are later turned back into shapes with GetShapeByNo.
            System.Array.Resize(ref this.WillDrawShapesNo, 0);
            for (_i_ = 0,_j_ = GetShapesCount() - 1; _i_ <= _j_; _i_ += 1)
            {
                // Child shapes are skipped here because the DrawAShape_ChildShape pass draws them
                // through their parent. Shapes on hidden or unknown layers are skipped as well.
                if (!(MyShapes[_i_].HasParentShape()) && IsVisibleLayerByID(MyShapes[_i_].LayerID))
                {
                    // A shape is kept when it lies in the region or when it is larger than the
                    // region, so a shape that covers the whole view is still drawn.
                    if ((IsShapeBigthanRegion(ARect, MyShapes[_i_])) || (IsPtinRegion(ARect, MyShapes[_i_])))
                    {
                        System.Array.Resize(ref this.WillDrawShapesNo, (System.Int32) ((WillDrawShapesNo != null ? WillDrawShapesNo.Length : 0))-1 + 1 + 1);
                        WillDrawShapesNo[((WillDrawShapesNo != null ? WillDrawShapesNo.Length : 0))-1] = (UInt32) (MyShapes[_i_].ShapeNo);
                    }
                }
            }
            for (_i_ = 0,_j_ = (WillDrawShapesNo != null ? WillDrawShapesNo.Length : 0) - 1; _i_ <= _j_; _i_ += 1)
            {
                DrawAShape_draw(this, GetShapeByNo((System.Int32) WillDrawShapesNo[_i_]), -ARect.Left / FZoom, -ARect.Top / FZoom);
            }
            for (_i_ = 0,_j_ = (WillDrawShapesNo != null ? WillDrawShapesNo.Length : 0) - 1; _i_ <= _j_; _i_ += 1)
            {
                DrawAShape_MarkShow(ref MyInputArs, this, GetShapeByNo((System.Int32) WillDrawShapesNo[_i_]));
            }
            for (_i_ = 0,_j_ = (WillDrawShapesNo != null ? WillDrawShapesNo.Length : 0) - 1; _i_ <= _j_; _i_ += 1)
            {
                DrawAShape_ChildShape(this, ref MyInputArs, GetShapeByNo((System.Int32) WillDrawShapesNo[_i_]));
            }
            for (_i_ = 0,_j_ = (WillDrawShapesNo != null ? WillDrawShapesNo.Length : 0) - 1; _i_ <= _j_; _i_ += 1)
            {
                DrawAShape_draw(this, GetShapeByNo((System.Int32) WillDrawShapesNo[_i_]), ARect.Left / FZoom, ARect.Top / FZoom);
            }
            // After the last loop, _i_ equals the number of shapes selected for drawing. The text
            // is drawn when that number is greater than the total shape count minus 4; for
            // example, with 10 shapes it is drawn when 7 or more of them were selected, and with 3
            // or fewer shapes it is always drawn.
            if (_i_ > GetShapesCount() - 4)
            {
                MyInputArs.MyCanvas.Brush.Style = TBrushStyle.bsClear;
                MyInputArs.MyCanvas.Pen.Color = 0;
                MyInputArs.MyCanvas.Font.Name = "Arial";
                MyInputArs.MyCanvas.Font.Size = 9;
                MyInputArs.MyCanvas.TextOut(0, 0, "Trial");
                _ct_ = 'T';
                _cl_ = 'l';
                _ci_ = 'i';
                // The second text is placed at a random position inside the control's width and
                // height, so it moves on every repaint.
                MyInputArs.MyCanvas.TextOut(Elrevia.Delphi.Units.System.Random(this.Width), Elrevia.Delphi.Units.System.Random(this.Height), String.Concat(_ct_.ToString(), "r", _ci_.ToString(), "a", _cl_.ToString()));
            }
        }

        /// <summary>
        /// Null shapes and link lines are ignored. For any other shape, the undo snapshot is pushed
        /// before WillChangeHorizofshape runs, so the entry is recorded before the shape is
        /// changed.
        /// </summary>
        public void FlipHoriz(TMyShape AShape)
        {
            TMyShape[] _tMyShapearray0_ = {AShape};
            if (((AShape) != null && !((AShape) is TMyLinkLine)))
            {
                PushtoUndoRedoShapeList(_tMyShapearray0_, "ACT_CHANGE");
                WillChangeHorizofshape(this, AShape);
            }
        }

        /// <summary>
        /// Follows the same rules as FlipHoriz: null shapes and link lines are skipped, and the
        /// undo entry is pushed before WillChangeVertofshape is called.
        /// </summary>
        public void FlipVert(TMyShape AShape)
        {
            TMyShape[] _tMyShapearray0_ = {AShape};
            if (((AShape) != null && !((AShape) is TMyLinkLine)))
            {
                PushtoUndoRedoShapeList(_tMyShapearray0_, "ACT_CHANGE");
                WillChangeVertofshape(this, AShape);
            }
        }

        /// <summary>
        /// Returns -1 when no layer has the name. The loop does not stop at the first match, so
        /// when names repeat, the last matching layer's id is returned.
        /// </summary>
        public System.Int32 GetLayerIdByName(System.String ALayerName)
        {
            System.Int32 _netLayeridbyname_result_ = default(System.Int32);
            System.Int32 _i_;
            System.Int32 _j_;
            _netLayeridbyname_result_ = -1;
            for (_i_ = 0,_j_ = GetLayersCount() - 1; _i_ <= _j_; _i_ += 1)
            {
                if (Elrevia.Delphi.Units.System.CompareText(MyLayers[_i_].LayerName, ALayerName) == 0)
                {
                    _netLayeridbyname_result_ = System.Convert.ToInt32(MyLayers[_i_].LayerId);
                }
            }
            return _netLayeridbyname_result_;
        }

        /// <summary>
        /// ALayerNo is an index into MyLayers. Any value outside 0 to count minus 1 gives -1
        /// instead of throwing.
        /// </summary>
        public System.Int32 GetLayerIdByNo(System.Int32 ALayerNo)
        {
            System.Int32 _getlayeridbyno_result_ = default(System.Int32);
            _getlayeridbyno_result_ = -1;
            if (ALayerNo > -1 && ALayerNo < GetLayersCount())
            {
                _getlayeridbyno_result_ = System.Convert.ToInt32(MyLayers[ALayerNo].LayerId);
            }
            return _getlayeridbyno_result_;
        }

        /// <summary>
        /// Returns an empty string when no layer has the id. When ids repeat, the last match is
        /// used.
        /// </summary>
        public System.String GetLayerNameByID(Byte ALayerId)
        {
            System.String _getlayernamebyid_result_ = default(System.String);
            System.Int32 _i_;
            System.Int32 _j_;
            _getlayernamebyid_result_ = "";
            for (_i_ = 0,_j_ = GetLayersCount() - 1; _i_ <= _j_; _i_ += 1)
            {
                if (MyLayers[_i_].LayerId == ALayerId)
                {
                    _getlayernamebyid_result_ = MyLayers[_i_].LayerName;
                }
            }
            return _getlayernamebyid_result_;
        }

        /// <summary>
        /// Converts a layer id into an index in MyLayers, or -1 when it is not found. When ids
        /// repeat, the index of the last match is returned.
        /// </summary>
        public System.Int32 GetLayerNoById(Byte ALayerId)
        {
            System.Int32 _getlayernobyid_result_ = default(System.Int32);
            System.Int32 _i_;
            System.Int32 _j_;
            _getlayernobyid_result_ = -1;
            for (_i_ = 0,_j_ = GetLayersCount() - 1; _i_ <= _j_; _i_ += 1)
            {
                if (MyLayers[_i_].LayerId == ALayerId)
                {
                    _getlayernobyid_result_ = _i_;
                }
            }
            return _getlayernobyid_result_;
        }

        /// <summary>
        /// Combines the two lookups, name to id and then id to index. The result is narrowed to
        /// Byte, as is the id passed to GetLayerNoById.
        /// </summary>
        public Byte GetLayerNoByName(System.String ALayerName)
        {
            System.Int32 _n_;
            Byte _tcadgetlayernobyname_result_ = default(Byte);
            _n_ = GetLayerIdByName(ALayerName);
            _tcadgetlayernobyname_result_ = (Byte) GetLayerNoById((Byte) _n_);
            return _tcadgetlayernobyname_result_;
        }

        /// <summary>
        /// The array length is narrowed to Byte, so callers see the layer count as a value from 0
        /// to 255. A null array counts as 0.
        /// </summary>
        public System.Byte GetLayersCount()
        {
            Byte _getlayerscount_result_ = default(Byte);
            _getlayerscount_result_ =(Byte) ((MyLayers != null ? MyLayers.Length : 0)-1 + 1);
            return _getlayerscount_result_;
        }

        /// <summary>
        /// Reads the id of the final element of MyLayers. It is the largest id only as long as ids
        /// increase along the array. Returns -1 when there are no layers.
        /// </summary>
        public System.Int32 GetMaxLayerId()
        {
            System.Int32 _getmaxlayerid_result_ = default(System.Int32);
            if ((UInt32) (GetLayersCount()) > 0)
            {
                _getmaxlayerid_result_ = System.Convert.ToInt32(MyLayers[GetLayersCount() - 1].LayerId);
            }
            else
            {
                _getmaxlayerid_result_ = -1;
            }
            return _getmaxlayerid_result_;
        }

        public System.Int32 GetMemShapesCount()
        {
            System.Int32 _getmemshapescount_result_ = default(System.Int32);
            _getmemshapescount_result_ = (MemShapes != null ? MemShapes.Length : 0)-1 + 1;
            return _getmemshapescount_result_;
        }

        /// <summary>
        /// Converts a point between the control's corner-based coordinate modes by mirroring it
        /// against Width and/or Height. Mode0 leaves the point unchanged. For example, with Height
        /// 400 in Mode1, (10,100) becomes (10,300). An FXYMode value not handled by the switch
        /// returns the default point.
        /// </summary>
        public TMyPoint GetMyPointByMode(TMyPoint APoint)
        {
            TMyPoint _getmypointbymode_result_ = default(TMyPoint);
            switch (FXYMode)
            {
                case TXYMode.Mode0: //左下
                {
                    _getmypointbymode_result_ = CAD.Units.CAD.MyPoint(APoint.X, APoint.Y);
                }
                    break;
                case TXYMode.Mode1: //左上
                {
                    _getmypointbymode_result_ = CAD.Units.CAD.MyPoint(APoint.X, (Single) (this.Height - (Double) APoint.Y));
                }
                    break;
                case TXYMode.Mode2: //右上
                {
                    _getmypointbymode_result_ = CAD.Units.CAD.MyPoint((Single) (this.Width - (Double) APoint.X), (Single) (this.Height - (Double) APoint.Y));
                }
                    break;
                case TXYMode.Mode3: //右下
                {
                    _getmypointbymode_result_ = CAD.Units.CAD.MyPoint((Single) (this.Width - (Double) APoint.X), APoint.Y);
                }
                    break;
            }
            return _getmypointbymode_result_;
        }

        /// <summary>
        /// Integer counterpart of GetMyPointByMode, with the same four mirrorings applied to a
        /// TPoint.
        /// </summary>
        public TPoint GetPointByMode(TPoint APoint)
        {
            TPoint _getpointbymode_result_ = default(TPoint);
            switch (FXYMode)
            {
                case TXYMode.Mode0:
                {
                    _getpointbymode_result_ = Elrevia.Vcl.Units.Types.Point(APoint.X, APoint.Y);
                }
                    break;
                case TXYMode.Mode1:
                {
                    _getpointbymode_result_ = Elrevia.Vcl.Units.Types.Point(APoint.X, this.Height - APoint.Y);
                }
                    break;
                case TXYMode.Mode2:
                {
                    _getpointbymode_result_ = Elrevia.Vcl.Units.Types.Point(this.Width - APoint.X, this.Height - APoint.Y);
                }
                    break;
                case TXYMode.Mode3:
                {
                    _getpointbymode_result_ = Elrevia.Vcl.Units.Types.Point(this.Width - APoint.X, APoint.Y);
                }
                    break;
            }
            return _getpointbymode_result_;
        }

        /// <summary>
        /// Flips the Y of APoint and CPoint against Height and uses CenterPoint as it is. R is the
        /// distance from the flipped APoint to the center; A1 is the angle in degrees of CPoint
        /// around the center, and A2 is that of APoint.
        /// </summary>
        public void GetRA1A2By3Points(TMyPoint APoint, TMyPoint BPoint, TMyPoint CPoint, TMyPoint CenterPoint, ref double R,ref double A1,ref double A2)
        {
            System.Double _temp_;
            System.Double _aa_;
            System.Double _cc_;
            System.Double _tempa_;
            _temp_ = APoint.X;
            _aa_ = this.Height - APoint.Y;
            _cc_ = CPoint.X;
            _tempa_ = this.Height - CPoint.Y;
            R = Elrevia.Delphi.Units.System.Sqrt((_temp_ - CenterPoint.X) * (_temp_ - CenterPoint.X) + (_aa_ - CenterPoint.Y) * (_aa_ - CenterPoint.Y));
            // Points directly above or below the center get 90 or 270 here, because the atan
            // branches below only run when X differs from the center. If a point is exactly at the
            // center, its angle is not assigned and keeps the caller's value.
            if (_cc_ == (System.Double) (CenterPoint.X) && _tempa_ < CenterPoint.Y)
            {
                A1 = 270;
            }
            if (_cc_ == (System.Double) (CenterPoint.X) && _tempa_ > CenterPoint.Y)
            {
                A1 = 90;
            }
            if (_temp_ == (System.Double) (CenterPoint.X) && _aa_ < CenterPoint.Y)
            {
                A2 = 270;
            }
            if (_temp_ == (System.Double) (CenterPoint.X) && _aa_ > CenterPoint.Y)
            {
                A2 = 90;
            }
            // Right of the center, atan gives -90 to 90 degrees; left of it, adding 180 gives 90
            // to 270. For example, with center (0,0), Height 100 and CPoint (10,90), the flipped
            // point is (10,10) and A1 is 45. For APoint (-10,90), the flipped point is (-10,10)
            // and A2 is 180 - 45 = 135.
            if (_cc_ > (System.Double) (CenterPoint.X))
            {
                A1 = (System.Math.Atan((_tempa_ - CenterPoint.Y) / (_cc_ - CenterPoint.X)) * 180 / 3.141592653589793);
            }
            if (_cc_ < (System.Double) (CenterPoint.X))
            {
                A1 = (180 + System.Math.Atan((_tempa_ - CenterPoint.Y) / (_cc_ - CenterPoint.X)) * 180 / 3.141592653589793);
            }
            if (_temp_ < (System.Double) (CenterPoint.X))
            {
                A2 = (180 + System.Math.Atan((_aa_ - CenterPoint.Y) / (_temp_ - CenterPoint.X)) * 180 / 3.141592653589793);
            }
            if (_temp_ > (System.Double) (CenterPoint.X))
            {
                A2 = (System.Math.Atan((_aa_ - CenterPoint.Y) / (_temp_ - CenterPoint.X)) * 180 / 3.141592653589793);
            }
        }

        /// <summary>
        /// Returns a shape only when exactly one shape is selected. With no selection, or with
        /// several selected shapes, it returns null.
        /// </summary>
        public TMyShape GetSelectedShape()
        {
            TMyShape _getselectedshape_result_ = default(TMyShape);
            _getselectedshape_result_ = default(TMyShape);
            if (this.GetWorkingShapesCount() == 1)
            {
                _getselectedshape_result_ = this.WorkingShapes[0];
            }
            return _getselectedshape_result_;
        }

        /// <summary>
        /// Returns the WorkingShapes array itself, not a copy, so changing its elements changes the
        /// selection.
        /// </summary>
        public TMyShape[] GetSelectedShapes()
        {
            TMyShape[] _getselectedshapes_result_ = default(TMyShape[]);
            _getselectedshapes_result_ = WorkingShapes;
            return _getselectedshapes_result_;
        }

        public System.Int32 GetSelectedShapesCount()
        {
            System.Int32 _getselectedshapescount_result_ = default(System.Int32);
            _getselectedshapescount_result_ = GetWorkingShapesCount();
            return _getselectedshapescount_result_;
        }

        /// <summary>
        /// Ids outside 0 to NextShapeId minus 1 return null without a scan. Inside that range, the
        /// first shape with the id is returned, or null if none has it.
        /// </summary>
        public TMyShape GetShapeByID([System.Runtime.InteropServices.In] System.Int32 ShapeID)
        {
            System.Int32 _i_;
            System.Int32 _j_;
            TMyShape _getshapebyid_result_ = default(TMyShape);
            if (ShapeID >= 0 && ShapeID < NextShapeId)
            {
                for (_i_ = 0,_j_ = GetShapesCount() - 1; _i_ <= _j_; _i_ += 1)
                {
                    if ((Int64) (MyShapes[_i_].ShapeId) == ShapeID)
                    {
                        _getshapebyid_result_ = MyShapes[_i_];
                        break;
                    }
                }
            }
            else
            {
                _getshapebyid_result_ = default(TMyShape);
            }
            return _getshapebyid_result_;
        }
        /// <summary>
        /// 通过图形的名字获取图形
        /// </summary>
        public TMyShape GetShapeByName([System.Runtime.InteropServices.In] System.String AName)
        {
            System.Int32 _i_;
            System.Int32 _j_;
            TMyShape _getshapebyname_result_ = default(TMyShape);
            _getshapebyname_result_ = default(TMyShape);
            // The comparison ignores case, and the first shape with a matching name wins.
            for (_i_ = 0,_j_ = GetShapesCount() - 1; _i_ <= _j_; _i_ += 1)
            {
                if (Elrevia.Delphi.Units.System.CompareText(MyShapes[_i_].Name, AName) == 0)
                {
                    _getshapebyname_result_ = MyShapes[_i_];
                    break;
                }
            }
            return _getshapebyname_result_;
        }
        /// <summary>
        /// 通过图形在画布中的数组下标获取图形
        /// </summary>
        public TMyShape GetShapeByNo(System.Int32 AShapeNo)
        {
            TMyShape _getshapebyno_result_ = default(TMyShape);
            if (AShapeNo >= 0 && AShapeNo < GetShapesCount())
            {
                _getshapebyno_result_ = MyShapes[AShapeNo];
            }
            else
            {
                _getshapebyno_result_ = default(TMyShape);
            }
            return _getshapebyno_result_;
        }
        /// <summary>
        /// 输入图形的ID，得到图形的数组下标
        /// </summary>
        public System.Int32 GetShapeNoById(UInt32 AShapeId)
        {
            System.Int32 _i_;
            System.Int32 _j_;
            System.Int32 _getshapenobyid_result_ = default(System.Int32);
            _getshapenobyid_result_ = -1;
            // Returns the matching shape's ShapeNo rather than the loop index, so callers that
            // index MyShapes with the result rely on ShapeNo equalling the array position. Returns
            // -1 when no shape has the id; when ids repeat, the last match is used.
            for (_i_ = 0,_j_ = GetShapesCount() - 1; _i_ <= _j_; _i_ += 1)
            {
                if (MyShapes[_i_].ShapeId == AShapeId)
                {
                    _getshapenobyid_result_ = (System.Int32) MyShapes[_i_].ShapeNo;
                }
            }
            return _getshapenobyid_result_;
        }

        public System.Int32 GetShapesCount()
        {
            System.Int32 _getshapescount_result_ = default(System.Int32);
            _getshapescount_result_ =(MyShapes != null ? MyShapes.Length : 0)-1 + 1;
            return _getshapescount_result_;
        }

        /// <summary>
        /// Counts shapes whose LayerID equals the id, including child shapes. An unknown id gives
        /// 0.
        /// </summary>
        public System.Int32 GetShapesCountInALayer(System.Int32 ALayerId)
        {
            System.Int32 _getshapescountinalayer_result_ = default(System.Int32);
            System.Int32 _i_;
            System.Int32 _j_;
            _getshapescountinalayer_result_ = 0;
            for (_i_ = 0,_j_ = GetShapesCount() - 1; _i_ <= _j_; _i_ += 1)
            {
                if (MyShapes[_i_].LayerID == ALayerId)
                {
                    _getshapescountinalayer_result_ += 1;
                }
            }
            return _getshapescountinalayer_result_;
        }

        /// <summary>
        /// Returns the bounding box of every point of the given shapes, where Top is the smallest Y
        /// and Bottom the largest. For example, points (1,5) and (3,2) give Left 1, Top 2, Right 3,
        /// Bottom 5. With no shapes, all four sides are 0.
        /// </summary>
        public TMyRect GetShapesLTRB(params TMyShape[] AShapes)
        {
            System.Int32 _i_;
            System.Double _l_;
            System.Double _t_;
            System.Double _r_;
            System.Double _b_;
            TMyShape _ashape_;
            System.Int32 _j_;
            System.Int32 _k_;
            System.Int32 _n_;
            TMyRect _getshapesltrb_result_ = default(TMyRect);
            _getshapesltrb_result_.Left = 0;
            _getshapesltrb_result_.Top = 0;
            _getshapesltrb_result_.Right = 0;
            _getshapesltrb_result_.Bottom = 0;
            if ((AShapes != null ? AShapes.Length : 0) - 1 != -1)
            {
                // The bounds are seeded from the first point of the first shape, so that shape
                // must have at least one point. The sums are kept in double and narrowed to Single
                // at the end.
                _l_ = AShapes[0].ThePoints[0].X;
                _r_ = AShapes[0].ThePoints[0].X;
                _t_ = AShapes[0].ThePoints[0].Y;
                _b_ = AShapes[0].ThePoints[0].Y;
                for (_i_ = 0,_n_ = (AShapes != null ? AShapes.Length : 0) - 1; _i_ <= _n_; _i_ += 1)
                {
                    _ashape_ = AShapes[_i_];
                    for (_j_ = 0,_k_ = _ashape_.GetPointsCount() - 1; _j_ <= _k_; _j_ += 1)
                    {
                        if (_ashape_.ThePoints[_j_].X < _l_)
                        {
                            _l_ = _ashape_.ThePoints[_j_].X;
                        }
                        if (_ashape_.ThePoints[_j_].X > _r_)
                        {
                            _r_ = _ashape_.ThePoints[_j_].X;
                        }
                        if (_ashape_.ThePoints[_j_].Y < _t_)
                        {
                            _t_ = _ashape_.ThePoints[_j_].Y;
                        }
                        if (_ashape_.ThePoints[_j_].Y > _b_)
                        {
                            _b_ = _ashape_.ThePoints[_j_].Y;
                        }
                    }
                }
                _getshapesltrb_result_.Left = (Single) (_l_);
                _getshapesltrb_result_.Top = (Single) (_t_);
                _getshapesltrb_result_.Right = (Single) (_r_);
                _getshapesltrb_result_.Bottom = (Single) (_b_);
            }
            return _getshapesltrb_result_;
        }

        /// <summary>
        /// Groups the current selection by passing WorkingShapes to GroupShapes with true, and
        /// returns whatever GroupShapes returns.
        /// </summary>
        public System.Int32 GroupWorkingShape()
        {
            System.Int32 _groupworkingshape_result_ = default(System.Int32);
            _groupworkingshape_result_ = GroupShapes(WorkingShapes, true);
            return _groupworkingshape_result_;
        }
        /// <summary>
        /// 不显示哪个层
        /// </summary>
        public bool InVisibleLayerByID(System.Int32 LayerId)
        {
            System.Int32 _i_;
            System.Int32 _j_;
            System.Boolean _invisiblelayerbyid_result_ = default(System.Boolean);
            // Hides every layer with the id, not only the first one, and then repaints. An unknown
            // id changes no layer but still repaints.
            for (_i_ = 0,_j_ = GetLayersCount() - 1; _i_ <= _j_; _i_ += 1)
            {
                if (MyLayers[_i_].LayerId == LayerId)
                {
                    MyLayers[_i_].Visible = false;
                }
            }
            this.Invalidate();
            return _invisiblelayerbyid_result_;
        }

        /// <summary>
        /// Looks up the layer id from the name, matched without regard to case, and hides that
        /// layer.
        /// </summary>
        public void InVisibleLayerByName(System.String LayerName)
        {
            System.Int32 _n_;
            _n_ = GetLayerIdByName(LayerName);
            InVisibleLayerByID(_n_);
        }

        /// <summary>
        /// Searches both shapes' LinkShapesNo lists for the first shared entry. Each entry is used
        /// as an index into MyShapes, and the ShapeId at that index is returned. For example, lists
        /// {4,7} and {7} return MyShapes[7].ShapeId. Returns -1 when the lists share nothing or
        /// either one is empty.
        /// </summary>
        public System.Int32 IsLinked(TMyShape AShape, TMyShape BShape)
        {
            System.Int32 _result_;
            System.Int32 _i_;
            System.Int32 _j_;
            System.Int32 _k_;
            System.Int32 _l_;
            System.Int32 _m_;
            _result_ = -1;
            for (_i_ = 0,_j_ = (AShape.LinkShapesNo != null ? AShape.LinkShapesNo.Length : 0) - 1; _i_ <= _j_; _i_ += 1)
            {
                _k_ = System.Convert.ToInt32(AShape.LinkShapesNo[_i_]);
                for (_l_ = 0,_m_ = (BShape.LinkShapesNo != null ? BShape.LinkShapesNo.Length : 0) - 1; _l_ <= _m_; _l_ += 1)
                {
                    if (BShape.LinkShapesNo[_l_] == (UInt32) _k_)
                    {
                        _result_ = (System.Int32) MyShapes[_k_].ShapeId;
                        return _result_;
                    }
                }
            }
            return _result_;
        }

        public bool IsTCADFile(System.String FileName)
        {
            // The stream is created before the try block, so an error while opening the file
            // reaches the caller without any Free call. An error while reading still frees the
            // stream in the finally block.
            TFileStream _stream_ = new TFileStream(FileName, (UInt16) 0);
            Boolean _result_ = default(System.Boolean);
            try
            {
                System.String _s_;
                // Reads a fixed 64-character header, trims it, and compares it without regard to
                // case against the signature text. Only an exact match after trimming counts as
                // this file type.
                _s_ = CAD.Units.CAD.ReadStrBuffer(_stream_, 64);
                if (Elrevia.Delphi.Units.System.CompareText(Elrevia.Vcl.Units.SysUtils.Trim(_s_), "Crystal Component") == 0)
                {
                    _result_ = true;
                }
                else
                {
                    _result_ = false;
                }
            }
            finally
            {
                _stream_.Free();
            }
            return _result_;
        }

        /// <summary>
        /// Returns false for an id that matches no layer. When ids repeat, only the first matching
        /// layer's flag is read.
        /// </summary>
        public bool IsVisibleLayerByID(System.Int32 LayerId)
        {
            System.Int32 _i_;
            System.Int32 _j_;
            System.Boolean _isvisiblelayerbyid_result_ = default(System.Boolean);
            _isvisiblelayerbyid_result_ = false;
            for (_i_ = 0,_j_ = GetLayersCount() - 1; _i_ <= _j_; _i_ += 1)
            {
                if (MyLayers[_i_].LayerId == LayerId)
                {
                    _isvisiblelayerbyid_result_ = MyLayers[_i_].Visible;
                    break;
                }
            }
            return _isvisiblelayerbyid_result_;
        }

        /// <summary>
        /// Walks the ChildShapesNo indices recursively, so the whole group is updated at every
        /// depth. Children are set before the shape itself. The FLocked field is written directly.
        /// </summary>
        public void LockUnLockforShapes(TMyShape AShape, System.Boolean Value)
        {
            System.Int32 _i_;
            System.Int32 _j_;
            if ((AShape.HasChildShapes()))
            {
                for (_i_ = 0,_j_ = (AShape.ChildShapesNo != null ? AShape.ChildShapesNo.Length : 0) - 1; _i_ <= _j_; _i_ += 1)
                {
                    LockUnLockforShapes(MyShapes[(System.Int32) AShape.ChildShapesNo[_i_]], Value);
                }
            }
            AShape.FLocked = Value;
        }

        /// <summary>
        /// Returns false when the two ids are equal or when either layer does not exist. Otherwise
        /// every shape on LayerId2 is moved to LayerId1, which leaves LayerId2 empty, so
        /// DeleteLayerByID removes it without deleting or locking out any shape.
        /// </summary>
        public bool MergeLayers(System.Int32 LayerId1, System.Int32 LayerId2)
        {
            System.Boolean _mergelayers_result_ = default(System.Boolean);
            System.Int32 _i_;
            System.Int32 _j_;
            _mergelayers_result_ = false;
            if (LayerId1 != LayerId2)
            {
                for (_i_ = 0,_j_ = GetLayersCount() - 1; _i_ <= _j_; _i_ += 1)
                {
                    if (MyLayers[_i_].LayerId == LayerId1)
                    {
                        _mergelayers_result_ = true;
                    }
                }
                if (_mergelayers_result_)
                {
                    _mergelayers_result_ = false;
                    for (_i_ = 0,_j_ = GetLayersCount() - 1; _i_ <= _j_; _i_ += 1)
                    {
                        if (MyLayers[_i_].LayerId == LayerId2)
                        {
                            _mergelayers_result_ = true;
                        }
                    }
                    if (_mergelayers_result_)
                    {
                        for (_i_ = 0,_j_ = GetShapesCount() - 1; _i_ <= _j_; _i_ += 1)
                        {
                            if (MyShapes[_i_].LayerID == LayerId2)
                            {
                                MyShapes[_i_].LayerID = LayerId1;
                            }
                        }
                        // When DeleteLayerByID finds and removes the layer, it sets
                        // FCurrentLayerId again, to the first remaining layer, so this assignment
                        // only holds if that deletion does not reach that step.
                        this.FCurrentLayerId = LayerId1;
                        _mergelayers_result_ = DeleteLayerByID(LayerId2);
                    }
                }
            }
            return _mergelayers_result_;
        }
    }
}
