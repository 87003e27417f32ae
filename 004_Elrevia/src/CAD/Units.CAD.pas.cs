/*
 * Handles coordinates, shape and layer lookup, and loading for a drawing canvas control. Points
 * are mirrored against the control's Width and Height according to the current axis mode. Lookups,
 * bounds, locking and merging all work over the shared MyShapes, WorkingShapes and MyLayers
 * arrays, and the NextShapeId and NextLayerId counters. LoadFromFile checks the header text before
 * it hands an open stream to LoadFromStream. LoadFromStream clears every existing shape, layer and
 * undo record, reads a fixed binary layout, then sets the ID counters one above the largest loaded
 * IDs.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;

namespace CAD
{
    public partial class DrawingCanvas : TGraphicControl
    {
        public TMyPoint GetMyPointByMode(TMyPoint APoint)
        {
            // If FXYMode matches none of the four modes, the default point is returned unchanged.
            TMyPoint Result = default(TMyPoint);
            TXYMode mode = FXYMode;
            if (mode == TXYMode.Mode0)
            {
                Result = Units.CAD.MyPoint(APoint.X, APoint.Y);
            }
            else
            {
                if (mode == TXYMode.Mode1)
                {
                    // Mode1 mirrors only the vertical axis. For example, with Height 400, the
                    // point (10, 30) becomes (10, 370).
                    Result = Units.CAD.MyPoint(APoint.X, (float)(Height - APoint.Y));
                }
                else
                {
                    if (mode == TXYMode.Mode2)
                    {
                        // Mode2 mirrors both axes against the control's current Width and Height,
                        // so the result moves if the control is resized.
                        Result = Units.CAD.MyPoint((float)(Width - APoint.X), (float)(Height - APoint.Y));
                    }
                    else
                    {
                        if (mode == TXYMode.Mode3)
                        {
                            Result = Units.CAD.MyPoint((float)(Width - APoint.X), APoint.Y);
                        }
                    } // end if
                } // end if
            } // end if
            return Result;
        }
        /// <summary>
        /// This is the integer counterpart of GetMyPointByMode, with the same four mirrorings. An
        /// unmatched mode yields a default TPoint.
        /// </summary>
        public TPoint GetPointByMode(TPoint APoint)
        {
            TPoint Result = default(TPoint);
            switch (FXYMode)
            {
                case TXYMode.Mode0:
                    Result = Types.Point(APoint.X, APoint.Y);
                    break;
                case TXYMode.Mode1:
                    Result = Types.Point(APoint.X, Height - APoint.Y);
                    break;
                case TXYMode.Mode2:
                    Result = Types.Point(Width - APoint.X, Height - APoint.Y);
                    break;
                case TXYMode.Mode3:
                    Result = Types.Point(Width - APoint.X, APoint.Y);
                    break;
            }
            return Result;
        }
        public void GetRA1A2By3Points(
            TMyPoint APoint, TMyPoint BPoint,
            TMyPoint CPoint, TMyPoint CenterPoint,
            ref double R, ref double A1, ref double A2)
        {
            // The y values of A and C are flipped against Height, but CenterPoint is used as
            // given, so the caller must pass the centre already in flipped coordinates. R is the
            // distance from A to that centre.
            double ax = APoint.X;
            double ay = (double)Height - APoint.Y;
            double cx = CPoint.X;
            double cy = (double)Height - CPoint.Y;
            R = System.Math.Sqrt((ax - CenterPoint.X) * (ax - CenterPoint.X) +
                (ay - CenterPoint.Y) * (ay - CenterPoint.Y));
            // When C lies straight above or below the centre, Atan cannot be used because the
            // division would be by zero, so a fixed 90 or 270 degrees is assigned. If C coincides
            // with the centre, A1 keeps whatever value the caller passed in.
            if ((cx == CenterPoint.X) && (cy < CenterPoint.Y))
            {
                A1 = 270.0;
            }
            if ((cx == CenterPoint.X) && (cy > CenterPoint.Y))
            {
                A1 = 90.0;
            }
            if ((ax == CenterPoint.X) && (ay < CenterPoint.Y))
            {
                A2 = 270.0;
            }
            if ((ax == CenterPoint.X) && (ay > CenterPoint.Y))
            {
                A2 = 90.0;
            }
            // A1 is C's angle in degrees. Atan only covers -90 to 90, so points left of the centre
            // get 180 added. For example, C at (-1, 1) relative to the centre gives atan(-1) =
            // -45, and 180 - 45 = 135. The overall range is -90 to 270.
            if (cx > CenterPoint.X)
            {
                A1 = System.Math.Atan((cy - CenterPoint.Y) / (cx - CenterPoint.X)) * 180 / System.Math.PI;
            }
            if (cx < CenterPoint.X)
            {
                A1 = 180.0 + System.Math.Atan((cy - CenterPoint.Y) / (cx - CenterPoint.X)) * 180 / System.Math.PI;
            }
            // A2 is A's angle, computed the same way as A1.
            if (ax < CenterPoint.X)
            {
                A2 = 180.0 + System.Math.Atan((ay - CenterPoint.Y) / (ax - CenterPoint.X)) * 180 / System.Math.PI;
            }
            if (ax > CenterPoint.X)
            {
                A2 = System.Math.Atan((ay - CenterPoint.Y) / (ax - CenterPoint.X)) * 180 / System.Math.PI;
            }
        }
        public TMyShape GetSelectedShape()
        {
            // A shape is returned only when exactly one shape is working. With zero or several,
            // the result is null.
            TMyShape Result = null;
            if (GetWorkingShapesCount() == 1)
            {
                Result = WorkingShapes[0];
            }
            return Result;
        }
        public TMyShape[] GetSelectedShapes()
        {
            // Returns the WorkingShapes array itself rather than a copy, so changes the caller
            // makes to its elements affect the canvas.
            TMyShape[] Result = WorkingShapes;
            return Result;
        }
        public int GetSelectedShapesCount()
        {
            int Result = GetWorkingShapesCount();
            return Result;
        }
        public TMyShape GetShapeByID(int ShapeID)
        {
            TMyShape Result = default(TMyShape);
            int i;
            // An ID outside 0 to NextShapeId-1 is rejected at once. An ID inside that range that
            // matches no shape also returns the default, which is null.
            if ((ShapeID >= 0) && (ShapeID < NextShapeId))
            {
                // The limit is set to count-1 and then incremented, so the do-while visits indexes
                // 0 through count-1. The guard skips the loop when there are no shapes. The other
                // loops in this class follow the same pattern.
                int limit = GetShapesCount() - 1; i = 0;
                if (limit >= i)
                {
                    limit++;
                    do
                    {
                        if (MyShapes[i].ShapeId == ShapeID)
                        {
                            Result = MyShapes[i];
                            break;
                        }
                        i = i + 1;
                    } while (i != limit);
                } // end if
            }
            else
            {
                Result = null;
            } // end if
            return Result;
        }
        public TMyShape GetShapeByName(string AName)
        {
            TMyShape Result = null;
            int i;
            int limit = GetShapesCount() - 1; i = 0;
            if (limit >= i)
            {
                limit++;
                do
                {
                    // Null names on either side are treated as empty. string.Equals compares
                    // ordinally, so the match is case-sensitive. The first matching shape wins.
                    if (string.Equals(MyShapes[i].Name ?? string.Empty, AName ?? string.Empty))
                    {
                        Result = MyShapes[i];
                        break;
                    }
                    i = i + 1;
                } while (i != limit);
            } // end if
            return Result;
        }
        public TMyShape GetShapeByNo(int AShapeNo)
        {
            TMyShape Result;
            // AShapeNo is a position in MyShapes, not a shape ID. Out-of-range positions give
            // null.
            if ((AShapeNo >= 0) && (AShapeNo < GetShapesCount()))
            {
                Result = MyShapes[AShapeNo];
            }
            else
            {
                Result = null;
            } // end if
            return Result;
        }
        public int GetShapeNoById(uint AShapeId)
        {
            int Result = -1;
            int i;
            int limit = GetShapesCount() - 1; i = 0;
            if (limit >= i)
            {
                limit++;
                do
                {
                    // The loop has no break, so if several shapes share an ID, the ShapeNo of the
                    // last one is returned. The result is -1 when none match.
                    if (MyShapes[i].ShapeId == AShapeId)
                    {
                        Result = (int)MyShapes[i].ShapeNo;
                    }
                    i = i + 1;
                } while (i != limit);
            } // end if
            return Result;
        }
        public int GetShapesCount()
        {
            // A null MyShapes array counts as zero shapes.
            int Result = (MyShapes != null ? MyShapes.Length : 0) - 1 + 1;
            return Result;
        }
        public int GetShapesCountInALayer(int ALayerId)
        {
            int Result = 0;
            int i;
            int limit = GetShapesCount() - 1; i = 0;
            if (limit >= i)
            {
                limit++;
                do
                {
                    // Counts shapes whose LayerID equals ALayerId. The result is 0 for an unknown
                    // layer or an empty canvas.
                    if (MyShapes[i].LayerID == ALayerId)
                    {
                        Result = Result + 1;
                    }
                    i = i + 1;
                } while (i != limit);
            } // end if
            return Result;
        }
        public TMyRect GetShapesLTRB(params TMyShape[] AShapes)
        {
            // With no shapes passed, the result is the all-zero rectangle.
            TMyRect Result = default(TMyRect);
            Result.Left = 0.0F;
            Result.Top = 0.0F;
            Result.Right = 0.0F;
            Result.Bottom = 0.0F;
            double MinX;
            double MaxX;
            double MinY;
            double MaxY;
            TMyShape tmpSha;
            int j;
            int i;
            if (((AShapes == null) ? (0) : (AShapes.Length)) - 1 != -1)
            {
                // The extremes are seeded from the first point of the first shape, so that shape
                // must hold at least one point. Seeding from a real point rather than zero keeps
                // the box correct for negative or far-off coordinates.
                MinX = AShapes[0].ThePoints[0].X;
                MaxX = AShapes[0].ThePoints[0].X;
                MinY = AShapes[0].ThePoints[0].Y;
                MaxY = AShapes[0].ThePoints[0].Y;
                int shapeLimit = ((AShapes == null) ? (0) : (AShapes.Length)) - 1; i = 0;
                if (shapeLimit >= i)
                {
                    shapeLimit++;
                    do
                    {
                        tmpSha = AShapes[i];
                        int pointLimit = tmpSha.GetPointsCount() - 1; j = 0;
                        if (pointLimit >= j)
                        {
                            pointLimit++;
                            do
                            {
                                if (tmpSha.ThePoints[j].X < MinX)
                                {
                                    MinX = tmpSha.ThePoints[j].X;
                                }
                                if (tmpSha.ThePoints[j].X > MaxX)
                                {
                                    MaxX = tmpSha.ThePoints[j].X;
                                }
                                if (tmpSha.ThePoints[j].Y < MinY)
                                {
                                    MinY = tmpSha.ThePoints[j].Y;
                                }
                                if (tmpSha.ThePoints[j].Y > MaxY)
                                {
                                    MaxY = tmpSha.ThePoints[j].Y;
                                }
                                j = j + 1;
                            } while (j != pointLimit);
                        } // end if
                        i = i + 1;
                    } while (i != shapeLimit);
                } // end if
                // Left/Top hold the minimum x/y and Right/Bottom the maximum, narrowed from double
                // to float.
                Result.Left = (float)MinX;
                Result.Top = (float)MinY;
                Result.Right = (float)MaxX;
                Result.Bottom = (float)MaxY;
            } // end if
            return Result;
        }
        public int GroupWorkingShape()
        {
            // Groups the current working shapes, passing true as GroupShapes' flag, and returns
            // GroupShapes' result unchanged.
            int Result = GroupShapes(WorkingShapes, true);
            return Result;
        }
        public bool InVisibleLayerByID(int LayerId)
        {
            int i;
            int limit = (int)GetLayersCount() - 1; i = 0;
            if (limit >= i)
            {
                limit++;
                do
                {
                    // Every layer carrying this ID is hidden, not just the first. The canvas is
                    // then invalidated so it repaints.
                    if (MyLayers[i].LayerId == LayerId)
                    {
                        MyLayers[i].Visible = false;
                    }
                    i = i + 1;
                } while (i != limit);
            } // end if
            Invalidate();
            // The return value is the default false whatever happened above.
            bool Result = default(bool);
            return Result;
        }
        public void InVisibleLayerByName(string LayerName)
        {
            int LayerId;
            // The name is resolved to an ID first, and whatever ID comes back is passed straight
            // to InVisibleLayerByID.
            LayerId = GetLayerIdByName(LayerName);
            InVisibleLayerByID(LayerId);
        }
        /// <summary>
        /// Searches for a link number that both shapes share. The first common entry, taken in
        /// AShape's order, ends the search.
        /// </summary>
        public int IsLinked(TMyShape AShape, TMyShape BShape)
        {
            int Result = -1;
            int j;
            int i;
            int TEMP;
            int aLimit = ((AShape.LinkShapesNo != null ? AShape.LinkShapesNo.Length : 0)) - 1; i = 0;
            if (aLimit >= i)
            {
                aLimit++;
                do
                {
                    TEMP = (int)AShape.LinkShapesNo[i];
                    int bLimit = ((BShape.LinkShapesNo != null ? BShape.LinkShapesNo.Length : 0)) - 1; j = 0;
                    if (bLimit >= j)
                    {
                        bLimit++;
                        do
                        {
                            if (BShape.LinkShapesNo[j] == TEMP)
                            {
                                // The link entry is used as a position in MyShapes, and the ID of
                                // the shape at that position is returned. The result is -1 when
                                // the two shapes share no link.
                                Result = (int)MyShapes[TEMP].ShapeId;
                                return Result;
                            }
                            j = j + 1;
                        } while (j != bLimit);
                    } // end if
                    i = i + 1;
                } while (i != aLimit);
            } // end if
            return Result;
        }
        public bool IsTCADFile(string FileName)
        {
            TFileStream fs;
            bool Result;
            // The stream is opened with mode 0 and freed in the finally block even if reading
            // fails.
            fs = new TFileStream(FileName, (ushort)UInt16.MinValue);
            try
            {
                string Hdr;
                // Only the first 64-character header block is read. Its trimmed text must equal
                // the expected component name exactly.
                Hdr = Units.CAD.ReadStrBuffer(fs, 64);
                if (SysUtils.Trim(Hdr) == "Crystal Component")
                {
                    Result = true;
                }
                else
                {
                    Result = false;
                }
            } // end of try-finally
            finally
            {
                fs.Free();
            }
            return Result;
        }
        public bool IsVisibleLayerByID(int LayerId)
        {
            int i;
            bool Result = false;
            int limit = (int)GetLayersCount() - 1; i = 0;
            if (limit >= i)
            {
                limit++;
                do
                {
                    if (MyLayers[i].LayerId == LayerId)
                    {
                        Result = MyLayers[i].Visible;
                        break;
                    }
                    i = i + 1;
                } while (i != limit);
            } // end if
            return Result;
        }
        public bool LoadFromFile(string FileName)
        {
            bool Result;
            // The header is checked with a separate open before any shapes are deleted, so a file
            // that fails the check leaves the canvas untouched.
            if (IsTCADFile(FileName))
            {
                try
                {
                    TFileStream fs = new TFileStream(FileName, (ushort)UInt16.MinValue);
                    try
                    {
                        this.DeleteAllShapes();
                        Result = LoadFromStream(fs);
                    } // end of try-finally
                    finally
                    {
                        fs.Free();
                    }
                }
                catch (Exception)
                {
                    // Any exception during the open or the load is turned into a false result, and
                    // the finally block has already freed the stream.
                    Result = false;
                }
            }
            else
            {
                Result = false;
            } // end if
            return Result;
        }
        public bool LoadFromStream(TStream Stream)
        {
            bool Result;
            int i;
            TMyShape tmpShape;
            int ShapeId;
            string tmps;
            string VersionHeader;
            string TempHeader;
            string UnitHeader;
            int indxi = 0;
            int LayerId;
            byte TheUnit = 0;
            int Mode = 0;
            int LayersCount = 0;
            int ShapesCount = 0;
            TBitmap TempBitmap;
            int Index;
            // IsLoading stays true for the whole load and is reset at the end whether or not an
            // exception occurred.
            IsLoading = true;
            // Memory shapes are freed and the array emptied, then zoom, selection, working shapes,
            // shapes and layers are all cleared. This happens before anything is read, so a failed
            // read leaves an emptied canvas.
            int memLimit = GetMemShapesCount() - 1; i = 0;
            if (memLimit >= i)
            {
                memLimit++;
                do
                {
                    MemShapes[i].Free();
                    i = i + 1;
                } while (i != memLimit);
            } // end if
            MemShapes = new TMyShape[0];
            FZoom = 1.0;
            Result = true;
            ShapeId = 0;
            LayerId = 0;
            this.DeSelectedAllShapesByCode();
            this.RemoveAllWorkingShapes();
            this.DeleteAllShapes();
            MyLayers = new LayerRec[0];
            try
            {
                // Reading starts at position 0 and follows a fixed layout. First come a 64-byte
                // version block, 64 skipped bytes, a 16-byte file version and a 10-byte unit
                // header. Then come 64 more skipped bytes, the background colour, Width and Height
                // as 4-byte integers, and a 1-byte unit.
                Stream.Position = 0;
                VersionHeader = Units.CAD.ReadStrBuffer(Stream, 64);
                tmps = Units.CAD.ReadStrBuffer(Stream, 64);
                TempHeader = Units.CAD.ReadStrBuffer(Stream, 16);
                FDiskFileVersion = SysUtils.Trim(TempHeader);
                UnitHeader = Units.CAD.ReadStrBuffer(Stream, 10);
                tmps = Units.CAD.ReadStrBuffer(Stream, 64);
                Stream.ReadBuffer(ref indxi, 4);
                FColorOfBackground = (TColor)indxi;
                Stream.ReadBuffer(ref indxi, 4);
                // Width and Height are applied before the bitmap is read, so the CopyRect below
                // uses the loaded size.
                Width = indxi;
                Stream.ReadBuffer(ref indxi, 4);
                Height = indxi;
                Stream.ReadBuffer(ref TheUnit, 1);
                FUnit = (TUnits)TheUnit;
                TempBitmap = null;
                ReadBitmapBuffer(Stream, ref TempBitmap);
                if (TempBitmap != null)
                {
                    SetBkBitmap(TempBitmap);
                    Canvas.CopyRect(
                        Types.Rect(0, 0, Width, Height),
                        TempBitmap.Canvas,
                        Types.Rect(0, 0, Width, Height));
                }
                else
                {
                    SetBkBitmap(null);
                } // end if
                Stream.ReadBuffer(ref Mode, 4);
                // The mode is stored as 4 bytes, but only its low byte is used for the enum.
                FBkBitmapMode = (TBkBitmapMode)((byte)Mode);
                Stream.ReadBuffer(ref FRatio, 8);
                Stream.ReadBuffer(ref LayersCount, 4);
                if (LayersCount > 0)
                {
                    int layerLimit = LayersCount - 1; indxi = 0;
                    if (layerLimit >= indxi)
                    {
                        layerLimit++;
                        do
                        {
                            // MyLayers grows by one entry each pass. Each layer record is a 4-byte
                            // name length, the name, a 4-byte ID and a 4-byte visibility flag.
                            Array.Resize(ref MyLayers, (int)GetLayersCount() + 1);
                            Stream.ReadBuffer(ref Mode, 4);
                            // The length is cast to byte, so lengths above 255 wrap. For example,
                            // 300 reads 44 characters.
                            MyLayers[indxi].LayerName = Units.CAD.ReadStrBuffer(Stream, (byte)Mode);
                            Stream.ReadBuffer(ref Mode, 4);
                            MyLayers[indxi].LayerId = Mode;
                            // LayerId tracks the largest layer ID seen, which sets NextLayerId
                            // after loading.
                            if (LayerId < MyLayers[indxi].LayerId)
                            {
                                LayerId = MyLayers[indxi].LayerId;
                            }
                            Stream.ReadBuffer(ref Mode, 4);
                            // Only the value 1 means visible. Any other value hides the layer.
                            if (Mode == 1)
                            {
                                MyLayers[indxi].Visible = true;
                            }
                            else
                            {
                                MyLayers[indxi].Visible = false;
                            } // end if
                            indxi = indxi + 1;
                        } while (indxi != layerLimit);
                    } // end if
                } // end if
                Stream.ReadBuffer(ref FCurrentLayerId, 4);
                Stream.ReadBuffer(ref ShapesCount, 4);
                // Each shape record starts with a 16-byte type name, so a count larger than the
                // remaining bytes divided by 16 cannot be satisfied. For example, 100 bytes left
                // allows at most 6 shapes. The load then stops with an exception before the array
                // is sized.
                if (ShapesCount > (Stream.Size - Stream.Position) / 16)
                {
                    throw new EndOfStreamException();
                }
                Array.Resize(ref MyShapes, System.Math.Max(ShapesCount, 0));
                if (ShapesCount != 0)
                {
                    int shapeLimit = ShapesCount - 1; indxi = 0;
                    if (shapeLimit >= indxi)
                    {
                        shapeLimit++;
                        do
                        {
                            tmps = Units.CAD.ReadStrBuffer(Stream, 16);
                            // The trimmed type name chooses which shape class is created. The
                            // shape then reads its own data from the stream, and its centre point
                            // is recomputed from the loaded points.
                            tmpShape = CreateShapeByName(SysUtils.Trim(tmps), null);
                            tmpShape.LoadFromStream(Stream);
                            tmpShape.CenterPoint = tmpShape.ComputeCenterPoint();
                            if (ShapeId < tmpShape.ShapeId)
                            {
                                ShapeId = (int)tmpShape.ShapeId;
                            }
                            Index = indxi;
                            // Each shape is added at the same index it had in the file.
                            AddShapeforLoadfromStream(Index, tmpShape, true);
                            indxi = indxi + 1;
                        } while (indxi != shapeLimit);
                    } // end if
                } // end if
                TempBitmap?.Free();
                // The next IDs are one above the largest ID loaded. With no shapes or layers they
                // start at 1.
                NextShapeId = ShapeId + 1;
                NextLayerId = LayerId + 1;
                Invalidate();
                // Undo history is cleared because earlier records refer to shapes that no longer
                // exist.
                this.ClearAllUndoStuff();
            }
            catch (Exception)
            {
                // Any read or parse error makes the result false. The canvas keeps whatever was
                // cleared or partly loaded before the error.
                Result = false;
            }
            IsLoading = false;
            return Result;
        }
        public void LockUnLockforShapes(TMyShape AShape, bool Value)
        {
            int i;
            // Child shapes are reached through ChildShapesNo, used as positions in MyShapes. They
            // are locked or unlocked recursively before the shape itself.
            if (AShape.HasChildShapes())
            {
                int limit = ((AShape.ChildShapesNo != null ? AShape.ChildShapesNo.Length : 0)) - 1; i = 0;
                if (limit >= i)
                {
                    limit++;
                    do
                    {
                        LockUnLockforShapes(MyShapes[(int)AShape.ChildShapesNo[i]], Value);
                        i = i + 1;
                    } while (i != limit);
                } // end if
            } // end if
            AShape.FLocked = Value;
        }
        public bool MergeLayers(int LayerId1, int LayerId2)
        {
            int i;
            bool Result = false;
            // Merging a layer into itself is refused, and the result is false.
            if (LayerId1 != LayerId2)
            {
                int firstLimit = (int)GetLayersCount() - 1; i = 0;
                if (firstLimit >= i)
                {
                    firstLimit++;
                    do
                    {
                        // Both layer IDs must exist. If either is missing, the result is false and
                        // nothing changes.
                        if (MyLayers[i].LayerId == LayerId1)
                        {
                            Result = true;
                        }
                        i = i + 1;
                    } while (i != firstLimit);
                } // end if
                if (Result)
                {
                    Result = false;
                    int secondLimit = (int)GetLayersCount() - 1; i = 0;
                    if (secondLimit >= i)
                    {
                        secondLimit++;
                        do
                        {
                            if (MyLayers[i].LayerId == LayerId2)
                            {
                                Result = true;
                            }
                            i = i + 1;
                        } while (i != secondLimit);
                    } // end if
                    if (Result)
                    {
                        int shapeLimit = GetShapesCount() - 1; i = 0;
                        if (shapeLimit >= i)
                        {
                            shapeLimit++;
                            do
                            {
                                // Every shape on the second layer is moved onto the first before
                                // that layer is deleted, so no shape is left pointing at a removed
                                // layer.
                                if (MyShapes[i].LayerID == LayerId2)
                                {
                                    MyShapes[i].LayerID = LayerId1;
                                }
                                i = i + 1;
                            } while (i != shapeLimit);
                        } // end if
                        // The merged layer becomes current. The final result is whatever
                        // DeleteLayerByID returns for the emptied second layer.
                        FCurrentLayerId = LayerId1;
                        Result = DeleteLayerByID(LayerId2);
                    } // end if
                } // end if
            } // end if
            return Result;
        }
    } // end of DrawingCanvas
    // ------------------------DrawingCanvas------------------------

} // namespace CAD
