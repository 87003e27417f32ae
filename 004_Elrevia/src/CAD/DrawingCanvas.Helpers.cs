/*
 * Helpers for the drawing canvas. A nested factory builds DrawingCanvas instances, and static
 * routines take the canvas as Self. Hit tests check the zoomed bounds of shapes. Flip, scale and
 * undo walk group shapes recursively, using each entry of ChildShapesNo as an index into MyShapes.
 * Link-line routing picks turn directions and keeps a stack of direction-and-point entries in
 * LinkLineData. Lookups and remap routines translate old shape numbers into new ones. Each array
 * is grown or shrunk by building a new array, copying the kept entries and assigning it back.
 */
using Elrevia.Delphi;

namespace CAD
{
    	public partial class DrawingCanvas : Elrevia.Vcl.TGraphicControl	
	{
    		/// <summary>
    		/// Class-reference object for DrawingCanvas: it records the canvas type handle and
    		/// chains to the TGraphicControl class object as its parent, so the control can be
    		/// created through its class without naming the type.
    		/// </summary>
    		[System.Runtime.InteropServices.ComVisible(false)]
    		[System.CLSCompliant(false)]
    		public class ShapeEditorFactory : Elrevia.Vcl.TGraphicControl.GraphicControlClass
    		{
            		/// <summary>
            		/// Single shared factory, assigned by the static constructor before any member
            		/// of this class is used.
            		/// </summary>
            		public static DrawingCanvas.ShapeEditorFactory Instance26;

        		public ShapeEditorFactory()
        		{
            			FInstanceTypeHandle = typeof(DrawingCanvas).TypeHandle;
            			// Links this class object to its base's class object, giving the parent
            			// chain used for class-level lookups.
            			FClassParent = Elrevia.Vcl.TGraphicControl.GraphicControlClass.Instance;
        		}

            		static ShapeEditorFactory()
            		{
                		Instance26 = new DrawingCanvas.ShapeEditorFactory();
                		// Forces DrawingCanvas's own static initialisation to run once the factory
                		// exists, so both are ready together.
                		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DrawingCanvas).TypeHandle);
            		}

        		public override object CreateInstance(System.ComponentModel.Component AOwner)
        		{
            			// The owner is passed straight to the DrawingCanvas constructor.
            			object result = new DrawingCanvas(AOwner);
            			return result;
        		}
    		}

        /// <summary>
        /// Picks the next turn for an orthogonal link. After a horizontal leg it turns toward
        /// DestPt vertically, and after a vertical leg it turns toward DestPt horizontally.
        /// Example: LastDir dRight, SourcePt (0,0), DestPt (5,10) gives dbottom. The result is -1
        /// when the coordinate being compared is equal or LastDir is none of the four directions.
        /// </summary>
        private static int ResolveLinkDirection2([System.Runtime.InteropServices.In] ref EdgeOffsets offsets, Elrevia.Vcl.TPoint SourcePt, Elrevia.Vcl.TPoint DestPt, int LastDir)
        {
            int result = -1;
            if (((LastDir == LinkDirection.dRight) || (LastDir == LinkDirection.dLeft)))
            {
                if (DestPt.Y > SourcePt.Y)
                    {result = LinkDirection.dbottom;}
                else if (DestPt.Y < SourcePt.Y)
                    {result = LinkDirection.dTop;}
                else
                    {result = -1;}
            }

            if ((LastDir == LinkDirection.dTop) || (LastDir == LinkDirection.dbottom))
            {
                if (DestPt.X > SourcePt.X)
                    {result = LinkDirection.dRight;}
                else if (DestPt.X < SourcePt.X)
                    {result = LinkDirection.dLeft;}
                else
                    {result = -1;}
            }

            return result;
        }

        /// <summary>
        /// Hit test that skips link lines. Each shape's zoomed bounds are widened by OffSet on
        /// every side, so bounds 10..50 with OffSet 3 become 7..53. The loop has no break, so when
        /// shapes overlap the last match in MyShapes is returned; null means no hit.
        /// </summary>
        private static  TMyShape FindShapeAtPoint([System.Runtime.InteropServices.In] DrawingCanvas Self, Elrevia.Vcl.TPoint APoint, int OffSet)
        {
            int I, stop;
            TMyShape result = null;
            Elrevia.Vcl.TRect trect;
            I = 0;
            stop = Self.GetShapesCount() - 1;
            // The do-while runs only when the count is at least one. Stop is bumped to the count
            // so the loop ends after index count-1.
            if(stop >= I)
            {stop = stop + 1;
            do
            {
                if (!(Self.MyShapes[I] is TMyLinkLine))
                {
                    trect = CAD.Units.CAD.myRecttoRect(Self.GetShapesLTRBinZoom(new TMyShape[] {Self.MyShapes[I] }));
                    Elrevia.Vcl.Units.Windows.InflateRect(ref trect, OffSet, OffSet);
                    if (Elrevia.Vcl.Units.Types.PtInRect(trect, APoint))
                    {
                        result = Self.MyShapes[I];
                    }
                }
                I += 1;
            } while (I != stop);}
            return result;
        }

        /// <summary>
        /// Flips a shape and, depth-first, all of its children. Children are flipped before their
        /// parent. Locked is checked per shape, so a locked group still has its unlocked children
        /// flipped.
        /// </summary>
        private static void  FlipShapeHorizontal([System.Runtime.InteropServices.In] DrawingCanvas Self, TMyShape BShape)
        {
            int I, stop;
            if (BShape.HasChildShapes())
            {
                for (I = 0, stop = (((BShape.ChildShapesNo) != null ? BShape.ChildShapesNo.Length : 0) - 1); I <= stop; I++)
                {
                    FlipShapeHorizontal(Self, Self.MyShapes[((int)(BShape.ChildShapesNo[I]))]);
                }
            }

            if(!BShape.Locked)
            {
                BShape.FlipHoriz();
                // Links attached to the shape are refreshed after each flip so their ends follow
                // the new geometry.
                Self.ChangeLinkShapes(BShape);
            }
        }

        /// <summary>
        /// Same recursion as FlipShapeHorizontal, but about the vertical axis.
        /// </summary>
        private static void  FlipShapeVertical([System.Runtime.InteropServices.In] DrawingCanvas Self, TMyShape BShape)
        {
            int I, stop;
            if (BShape.HasChildShapes())
            {
                
                for (I = 0, stop = (((BShape.ChildShapesNo) != null ? BShape.ChildShapesNo.Length : 0) - 1); I <= stop; I++)
                {
                    FlipShapeVertical(Self, Self.MyShapes[((int)(BShape.ChildShapesNo[I]))]);
                }
            }

            if(!BShape.Locked)
            {
                BShape.FlipVert();
                Self.ChangeLinkShapes(BShape);
            }
        }

        /// <summary>
        /// Like FindShapeAtPoint, but only TMyCombine shapes are considered. It stops at the first
        /// hit, so the earliest matching shape in MyShapes wins.
        /// </summary>
        private static  TMyShape FindCombineAtPoint([System.Runtime.InteropServices.In] DrawingCanvas Self, Elrevia.Vcl.TPoint APoint, int OffSet)
        {
            int I, stop;
            TMyShape result = null;
            Elrevia.Vcl.TRect trect;
            I = 0;
            stop = Self.GetShapesCount() - 1;
            if(stop >= I)
            {stop = stop + 1;
            do
            {
                if (Self.MyShapes[I] is TMyCombine)
                {
                    trect = CAD.Units.CAD.myRecttoRect(Self.GetShapesLTRBinZoom(
                        new TMyShape[] {Self.MyShapes[I] }));
                    Elrevia.Vcl.Units.Windows.InflateRect(ref trect, OffSet, OffSet);
                    if (Elrevia.Vcl.Units.Types.PtInRect(trect, APoint))
                    {
                        result = Self.MyShapes[I];
                        break;
                    }
                }
                I += 1;
            } while (I != stop);}
            return result;
        }
        
        /// <summary>
        /// Pops the top of the GlobalDirections stack into ADirPoint and returns the new count.
        /// Example: with 3 entries, ADirPoint gets entry 2, the array is rebuilt with the first 2,
        /// and 2 is returned. When the array is empty or null, ADirPoint is left untouched and the
        /// result is -1.
        /// </summary>
        private static int PopGlobalDirection([System.Runtime.InteropServices.In] ref LinkLineData linkData, ref TDirAndPoint ADirPoint)
        {
            int result = -1;
            if ((((linkData.GlobalDirections) != null ? linkData.GlobalDirections.Length : 0) - 1 + 1) > 0)
            {

                ADirPoint = linkData.GlobalDirections[((linkData.GlobalDirections) != null ? linkData.GlobalDirections.Length : 0) - 1];
                {
                    ref LinkLineData target = ref linkData;
                    TDirAndPoint[] source = linkData.GlobalDirections;
                    int i = (((linkData.GlobalDirections) != null ? linkData.GlobalDirections.Length : 0) - 1);
                    TDirAndPoint[] buf = source;
                    int bufLength = i;
                    if (i < 0) bufLength = 0;
                    // The array is rebuilt one shorter rather than truncated in place, so the
                    // popped slot disappears from LinkLineData.
                    TDirAndPoint[] res = new TDirAndPoint[bufLength];
                    TDirAndPoint[] dest = res;
                    int maxLength;
                    if (i > 0 && buf != null) {
                        maxLength = buf.Length;
                        if (maxLength > i) maxLength = i;
                        if (maxLength > 0) System.Array.Copy(buf, dest, maxLength);
                    }
                    target.GlobalDirections = res;
                }

                result = ((linkData.GlobalDirections) != null ? linkData.GlobalDirections.Length : 0) - 1 + 1;
            }

            return result;
        }

        /// <summary>
        /// Pushes ADirPoint onto GlobalDirections and returns the new count. A null array counts as
        /// length 0, so the first push creates a one-element array and returns 1.
        /// </summary>
        private static int PushGlobalDirection([System.Runtime.InteropServices.In] ref LinkLineData linkData, TDirAndPoint ADirPoint)
        {
            int result;
            {
                ref LinkLineData target = ref linkData;
                TDirAndPoint[] source = linkData.GlobalDirections;
                int newLength = (((linkData.GlobalDirections) != null ? linkData.GlobalDirections.Length : 0) - 1 + 2);
                TDirAndPoint[] buf = source;
                int bufLength = newLength;
                if (newLength < 0) bufLength = 0;
                TDirAndPoint[] res = new TDirAndPoint[bufLength];
                TDirAndPoint[] dest = res;
                int maxLength;
                if (newLength > 0 && buf != null) {
                    maxLength = buf.Length;
                    if (maxLength > newLength) maxLength = newLength;
                    if (maxLength > 0) System.Array.Copy(buf, dest, maxLength);
                }
                target.GlobalDirections = res;
            }
            // The new last slot is written only after the grown array has replaced the old one.
            linkData.GlobalDirections[((linkData.GlobalDirections) != null ? linkData.GlobalDirections.Length : 0) - 1] = ADirPoint;
            result = ((linkData.GlobalDirections) != null ? linkData.GlobalDirections.Length : 0) - 1 + 1;
            return result;
        }
        
        /// <summary>
        /// Returns the next corner a link takes to go around AShape. When FLinklineAroundShape is
        /// off, SourcePoint and LastDirectoin pass through unchanged. For a TMyCombine, the zoomed
        /// bounds are padded by 20 on each side and the link turns toward whichever padded edge is
        /// nearer EndPoint. For any other shape with the flag on, the result stays at its default
        /// value.
        /// </summary>
        private static TDirAndPoint GetLinkPointAroundShape([System.Runtime.InteropServices.In] DrawingCanvas Self, TMyShape AShape, TMyPoint SourcePoint, TMyPoint EndPoint, Tdirections LastDirectoin)
        {
            TDirAndPoint result = default;
            TMyRect arect;

            if (!Self.FLinklineAroundShape)
            {
                result.Apoint = SourcePoint;
                result.Dir = LastDirectoin;
            }
            else if (AShape is TMyCombine)
            {
                arect = Self.GetShapesLTRBinZoom(new TMyShape[] {AShape});
                arect.Top = (float)(arect.Top - 20.0);
                arect.Bottom = (float)(arect.Bottom + 20.0);
                arect.Left = (float)(arect.Left - 20.0);
                arect.Right = (float)(arect.Right + 20.0);

                if (((LastDirectoin == Tdirections.dLeft) || (LastDirectoin == Tdirections.dRight)))
                {
                    // After a horizontal leg it turns vertically. Example: padded top 80 and
                    // bottom 220 with EndPoint.Y 90 gives |10| < |130|, so the link goes up to Y
                    // 80 with direction dTop. On a tie it goes to the bottom.
                    if ((float) System.Math.Abs(((float)(EndPoint.Y - arect.Top))) < (float) System.Math.Abs(((float)(EndPoint.Y - arect.Bottom))))
                    {
                        result.Apoint.X = SourcePoint.X;
                        result.Apoint.Y = arect.Top;
                        result.Dir = Tdirections.dTop;
                    }
                    else
                    {
                        result.Apoint.X = SourcePoint.X;
                        result.Apoint.Y = arect.Bottom;
                        result.Dir = Tdirections.dbottom;
                    }
                }
                else if ((LastDirectoin == Tdirections.dTop) || (LastDirectoin == Tdirections.dbottom))
                {
                    // After a vertical leg it picks the nearer padded side, left or right, and
                    // keeps SourcePoint's Y. On a tie it goes to the right.
                    if ((float) System.Math.Abs(((float)(EndPoint.X - arect.Left))) < (float) System.Math.Abs(((float)(EndPoint.X - arect.Right))))
                    {
                        result.Apoint.X = arect.Left;
                        result.Apoint.Y = SourcePoint.Y;
                        result.Dir = Tdirections.dLeft;
                    }
                    else
                    {
                        result.Apoint.X = arect.Right;
                        result.Apoint.Y = SourcePoint.Y;
                        result.Dir = Tdirections.dRight;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Inserts a routing point into LinkLinePts. The index passed is that of the last point, or
        /// the one before it when EndShape is set, so the trailing point or points stay at the end
        /// of the list.
        /// </summary>
        private static void  AddLinkLinePoint([System.Runtime.InteropServices.In] ref LinkLineData linkData, TMyPoint APoint)
        {
            if(linkData.EndShape == null)
            {
                CAD.Units.CAD.InsertAPointBeforeId(APoint, 
                    ((linkData.LinkLinePts) != null ? linkData.LinkLinePts.Length : 0) - 1, ref linkData.LinkLinePts);
            }
            else
            {
                CAD.Units.CAD.InsertAPointBeforeId(APoint,
                    ((linkData.LinkLinePts) != null ? linkData.LinkLinePts.Length : 0) - 1 - 1, ref linkData.LinkLinePts);
            }
        }
        
        /// <summary>
        /// Recursive quicksort that sorts holder.mGroupShape.ChildShapesNo in ascending order
        /// between indexes l and r inclusive. The pivot is the middle element's value. The caller
        /// must pass valid bounds within a non-empty array.
        /// </summary>
        private static void  QuickSortChildShapes([System.Runtime.InteropServices.In] ref GroupShapeHolder holder, int l, int r)
		{
            int i, j;
			int t;
			uint k;
            i = l;
			j = r;
			k = holder.mGroupShape.ChildShapesNo[(l + r) / 2];
			while (true)
			{
				// The scans stop at elements equal to the pivot, so the pivot acts as a sentinel
				// and i and j stay inside l..r.
				while (k > (long)(ulong)holder.mGroupShape.ChildShapesNo[i]) 
					i++;
				while (k < (long)(ulong)holder.mGroupShape.ChildShapesNo[j]) 
					j--;
				if (i <= j)
				{
					t = (int) holder.mGroupShape.ChildShapesNo[j];
					holder.mGroupShape.ChildShapesNo[j] = holder.mGroupShape.ChildShapesNo[i];
					holder.mGroupShape.ChildShapesNo[i] = (uint) t;
					i++;
					j--;
				}
				if (i > j)
					break;
			}

			// Each side is recursed into only when it still holds more than one element.
			if (l < j)
				QuickSortChildShapes(ref holder, l, j);
			if (i < r)
				QuickSortChildShapes(ref holder, i, r);
		}
        
        /// <summary>
        /// Linear scan for the layer whose LayerId equals ALayerId. There is no break, so a
        /// duplicated id yields the last index; -1 means not found.
        /// </summary>
        private static int FindLayerIndex([System.Runtime.InteropServices.In] ref LayerList layers, byte ALayerId)
		{
			int i, stop;
			int result = -1;

			for (i = 0, stop = (((layers.mLayers) != null ? layers.mLayers.Length : 0) - 1); i <= stop; i++)
			{
				if (layers.mLayers[i].LayerId == ALayerId)
					result = i;
			}
			return result;
		}
        
        /// <summary>
        /// Opens a modal string editor on a text shape's lines. The shape is changed only when the
        /// dialog returns OK. Shapes that are not TMyText are ignored.
        /// </summary>
        private static void  EditTextStrings(ref TMyShape AShape)
		{
			if(AShape is TMyText)
			{
				StrsEdit.TStringsForm AStringsForm = new StrsEdit.TStringsForm(null);
				try
				{
					AStringsForm.reStrings.Lines.Assign(((TMyText)AShape).Lines);
					if (AStringsForm.ShowModal() == Elrevia.Vcl.Units.Controls.mrOk)
					{
						((TMyText)AShape).Lines.Assign(AStringsForm.reStrings.Lines);
					}
				}
				finally
				{
					// The form is freed in finally, so it is released even if assigning the lines
					// raises an exception.
					AStringsForm.Free();
				}
			}
		}
        
        /// <summary>
        /// Resets a text shape's four points to the corners of its bounds, clockwise from top-left.
        /// These are the unzoomed bounds from GetShapesLTRB, not the zoomed ones used by the hit
        /// tests.
        /// </summary>
        private static void  UpdateTextPoints([System.Runtime.InteropServices.In] DrawingCanvas Self, ref TMyShape AShape)
		{
			TMyRect ARect;
			if(AShape is TMyText)
			{
				ARect = Self.GetShapesLTRB(new TMyShape[] {AShape});

				((TMyText)AShape).SetPoint(
					0, CAD.Units.CAD.MyPoint(ARect.Left, ARect.Top));

				((TMyText)AShape).SetPoint(
					1, CAD.Units.CAD.MyPoint(ARect.Right, ARect.Top));

				((TMyText)AShape).SetPoint(
					2, CAD.Units.CAD.MyPoint(ARect.Right, ARect.Bottom));

				((TMyText)AShape).SetPoint(
					3, CAD.Units.CAD.MyPoint(ARect.Left, ARect.Bottom));
			}
		}
        
        /// <summary>
        /// Returns the index of the first MemShapes entry whose ShapeNo matches, or -1.
        /// </summary>
        private static int FindMemShapeIndex([System.Runtime.InteropServices.In] DrawingCanvas Self, uint AShapeNo)
		{
			int i, stop;
			int result = -1;

			for (i = 0, stop = (Self.GetMemShapesCount() - 1); i <= stop; i++)
			{
				if (Self.MemShapes[i].ShapeNo == AShapeNo) 
				{
					result = i;
					break;
				}
			}
			return result;
		}
        
        /// <summary>
        /// Translates an old shape number through the parallel OldShapeNo/NewShapeNo arrays. There
        /// is no break, so the last match wins. An unmapped number yields 0.
        /// </summary>
        private static uint MapOldShapeNo([System.Runtime.InteropServices.In] ref ShapeNoMap map, uint AOldNo)
		{
			int i, stop;
			uint result = default;

			for (i = 0, stop = ((map.OldShapeNo) != null ? map.OldShapeNo.Length : 0) - 1; i <= stop; i++)
			{
				if (map.OldShapeNo[i] == (long)(ulong)AOldNo)
				{
					result = (uint)(map.NewShapeNo[i]);
				}
			}
			return result;
		}
        
        /// <summary>
        /// Rewrites every child number of the shape in place through MapOldShapeNo. Children
        /// missing from the map become 0.
        /// </summary>
        private static void  RemapChildShapeNos([System.Runtime.InteropServices.In] ref ShapeNoMap map, ref TMyShape rAShape)
		{
			int I, stop;
			for (I = 0, stop = ((rAShape.ChildShapesNo) != null ? rAShape.ChildShapesNo.Length : 0) - 1; I <= stop; I++)
			{
				rAShape.ChildShapesNo[I] = MapOldShapeNo(ref map, rAShape.ChildShapesNo[I]);
			}
		}
        
        /// <summary>
        /// Appends one undo/redo snapshot to Self.UndoRedoShapes. A fresh shape of AShape's own
        /// class is created and filled from AShape.
        /// </summary>
        private static void  SaveUndoState([System.Runtime.InteropServices.In] ref UndoRedoState state, [System.Runtime.InteropServices.In] DrawingCanvas Self, TMyShape AShape, string Action)
		{
			TSavedShape[] buf;
			int bufLength;
			TSavedShape[] res;
			int i;
			int last;
			byte[] nameBuf;

			buf = Self.UndoRedoShapes;
			bufLength = ((Self.UndoRedoShapes) != null ? Self.UndoRedoShapes.Length : 0) - 1 + 2;
			res = new TSavedShape[bufLength];
			i = 0;
			if (buf != null)
			{
				i = buf.Length;
				if (i > bufLength) i = bufLength;
				if (i > 0) System.Array.Copy(buf, res, i);
			}
			while (i < bufLength)
			{
				// Slots past the copied entries are initialised explicitly, since a newly
				// allocated record array holds only zeroed fields.
				res[i].__Initialize__();
				i++;
			}
			Self.UndoRedoShapes = res;
			last = Self.UndoRedoShapes.Length - 1;
			Self.UndoRedoShapes[last].SavedShape = Self.CreateShapeByName(
				TMyShape.ClassName(Elrevia.Delphi.TObjectHelper.ClassType(AShape) as TMyShape.ShapeClassRef), Self);
			Self.UndoRedoShapes[last].SavedShape.AssignAShape(AShape);
			// The snapshot keeps no link numbers; only the shape's own data is restored from it.
			Self.UndoRedoShapes[last].SavedShape.LinkShapesNo = new uint[0];
			// Every snapshot taken under the same MaxSavedUndoRedoId belongs to one undo step.
			Self.UndoRedoShapes[last].SavedUndoRedoId = state.MaxSavedUndoRedoId;
			nameBuf = new byte[256];
			// The name goes through a 256-byte buffer holding at most 255 characters before it is
			// copied into the fixed-size SavedShapeName field.
			Elrevia.Delphi.Units.System.StringToBuffer(ref nameBuf, 255, AShape.Name);
			Elrevia.Delphi.Units.System.CopyBuffer(ref Self.UndoRedoShapes[last].SavedShapeName.Data, nameBuf);
			Self.UndoRedoShapes[last].SavedAction = Action;
		}
        
        /// <summary>
        /// Saves only the direct children of XShape, not XShape itself and not deeper descendants,
        /// all under state.action.
        /// </summary>
        private static void SaveChildUndoStates([System.Runtime.InteropServices.In] DrawingCanvas Self, [System.Runtime.InteropServices.In] ref UndoRedoState state, TMyShape XShape)
		{
			int I, stop;

			for (I = 0, stop = (((XShape.ChildShapesNo) != null ? XShape.ChildShapesNo.Length : 0) - 1); I <= stop; I++)
			{
				SaveUndoState(ref state, Self, Self.MyShapes[((int)(XShape.ChildShapesNo[I]))], state.action);
			}
		}
        
        /// <summary>
        /// Saves XShape first and then every descendant, depth-first, so a parent's snapshot
        /// precedes its children's within the same undo step.
        /// </summary>
        private static void SaveUndoStateRecursive([System.Runtime.InteropServices.In] DrawingCanvas Self, [System.Runtime.InteropServices.In] ref UndoRedoState state, TMyShape XShape)
		{
			int I, stop;

			SaveUndoState(ref state, Self, XShape, state.action);
			if(XShape.HasChildShapes())
			{
				for (I = 0, stop = (((XShape.ChildShapesNo) != null ? XShape.ChildShapesNo.Length : 0) - 1); I <= stop; I++)
				{
					SaveUndoStateRecursive(Self, ref state, Self.MyShapes[((int)(XShape.ChildShapesNo[I]))]);
				}
			}
		}
        
        /// <summary>
        /// Scales children before their parent, with the same ratios and reference points
        /// throughout. Locked shapes keep their size, but their unlocked children are still scaled.
        /// </summary>
        private static void  ScaleShapeRecursive([System.Runtime.InteropServices.In] DrawingCanvas Self, TMyShape AShape, [Elrevia.Delphi.Extended] double ScaleRatioX, [Elrevia.Delphi.Extended] double ScaleRatioY, TMyPoint ReferPoint, TMyPoint oldCenterPoint, TMyPoint newCenterPoint)
		{
			if(AShape.HasChildShapes())
			{
				int I, stop;
				for (I = 0, stop = (((AShape.ChildShapesNo) != null ? AShape.ChildShapesNo.Length : 0) - 1); I <= stop; I++)
				{
					ScaleShapeRecursive(Self, Self.MyShapes[((int)(AShape.ChildShapesNo[I]))], ScaleRatioX, ScaleRatioY, 
						ReferPoint, oldCenterPoint, newCenterPoint);
				}
			}
			
			if(!AShape.Locked)
			{
				AShape.SizeChangeValueByScale(ScaleRatioX, ScaleRatioY, ReferPoint,
					oldCenterPoint, newCenterPoint);
			}
		}
        
        /// <summary>
        /// Performs the same first-match search as FindMemShapeIndex, returning -1 when no entry
        /// matches.
        /// </summary>
        private static int FindMemShapeIndexCopy([System.Runtime.InteropServices.In] DrawingCanvas Self, uint AShapeNo)
		{
			int i, stop;
			int result = -1;

			for (i = 0, stop = (Self.GetMemShapesCount() - 1); i <= stop; i++)
			{
				if (Self.MemShapes[i].ShapeNo == AShapeNo) 
				{
					result = i;
					break;
				}
			}
			return result;
		}
        
        /// <summary>
        /// Performs the same last-match lookup as MapOldShapeNo, over a ShapeNoRemap. Unmapped
        /// numbers give 0.
        /// </summary>
        private static uint MapOldShapeNoUnsigned([System.Runtime.InteropServices.In] ref ShapeNoRemap remap, uint AOldNo)
		{
			int i, stop;
			uint result = default;

			for (i = 0, stop = ((remap.OldShapeNo) != null ? remap.OldShapeNo.Length : 0) - 1; i <= stop; i++)
			{
				if(remap.OldShapeNo[i] == (long)(ulong)AOldNo)
				{
					result = (uint)(remap.NewShapeNo[i]);
				}
			}
			return result;
		}
        
        /// <summary>
        /// Rewrites child numbers in place through MapOldShapeNoUnsigned.
        /// </summary>
        private static void  RemapChildShapeNosUnsigned([System.Runtime.InteropServices.In] ref ShapeNoRemap remap, ref TMyShape rAShape)
		{
			int I, stop;
			for (I = 0, stop = ((rAShape.ChildShapesNo) != null ? rAShape.ChildShapesNo.Length : 0) - 1; I <= stop; I++)
			{
				rAShape.ChildShapesNo[I] = MapOldShapeNoUnsigned(ref remap, rAShape.ChildShapesNo[I]);
			}
		}
        
        /// <summary>
        /// Signed variant of the old-to-new lookup. The last match wins and the result is 0 when
        /// nothing matches.
        /// </summary>
        private static int MapOldShapeIndex([System.Runtime.InteropServices.In] ref ShapeRemapSet remapSet, int AOldNo)
		{
			int i, stop;
			int result = default;

			for (i = 0, stop = ((remapSet.OldShapeNo) != null ? remapSet.OldShapeNo.Length : 0) - 1; i <= stop; i++)
			{
				if (remapSet.OldShapeNo[i] == AOldNo)
				{
					result = remapSet.NewShapeNo[i];
				}
			}
			return result;
		}
        
        private static void  RemapChildIndexes([System.Runtime.InteropServices.In] ref ShapeRemapSet remapSet, ref TMyShape rAShape)
		{
			int I, stop;
			for (I = 0, stop = ((rAShape.ChildShapesNo) != null ? rAShape.ChildShapesNo.Length : 0) - 1; I <= stop; I++)
			{
				// Child numbers are cast to int for the lookup and back to uint for storage.
				rAShape.ChildShapesNo[I] = (uint)MapOldShapeIndex(ref remapSet, (int)rAShape.ChildShapesNo[I]);
			}
		}
        
        /// <summary>
        /// Returns the position of the first entry in remapSet.mShapes with the given ShapeNo, or
        /// -1.
        /// </summary>
        private static int FindShapeIndex([System.Runtime.InteropServices.In] ref ShapeRemapSet remapSet, uint AShapeNo)
		{
			int i, stop;
			int result = -1;

			for (i = 0, stop = ((remapSet.mShapes) != null ? remapSet.mShapes.Length : 0) - 1; i <= stop; i++)
			{
				if (remapSet.mShapes[i].ShapeNo == AShapeNo) 
				{
					result = i;
					break;
				}
			}
			return result;
		}
	}
}
