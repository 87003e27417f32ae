/*
 * Handles undo, printing, export and selection for the drawing canvas. PushtoUndoRedoShapeList
 * stores saved shape copies that share one id per step. PopFromUndoRedoShapeList takes the newest
 * step and applies the opposite of each saved action. Print, PrintPreview and the sizing SaveToBmp
 * overload set FZoom for their drawing and put the old value back at the end. SaveToFile writes
 * through SaveToStream: a fixed-width header, then canvas settings and layers, then each shape
 * after its 16-character type name. SaveToDxf writes visible shapes that have no children, using
 * outlines from GetDxfOutline.
 */
using System;
using System.Linq;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
namespace CAD
{
	public partial class DrawingCanvas : TGraphicControl
	{
		/// <summary>
		/// Undoes the newest step, using every trailing entry that shares the last SavedUndoRedoId.
		/// It returns that id minus one (an id of 3 gives 2), or -1 when undo is off or the list is
		/// empty. The first loop undoes reorders, changes, adds and groups in place. Deleted shapes
		/// and ungrouped children are only collected there; they are rebuilt or regrouped once the
		/// whole step has been read.
		/// </summary>
		public int PopFromUndoRedoShapeList()
		{
			// Remap collects the shapes to regroup (ungroup entries) or to recreate (delete
			// entries). For deletes it also maps their old ShapeNo to the slots they will take.
			var Remap = default(ShapeRemapSet);
			var Result = default(int);
			var SavedActionCount = default(int);
			int ShapeId;
			bool ReGroupShapes;
			bool ShapeChange;
			// Holds one name per deleted shape, in the same order as the delete copies in
			// Remap.mShapes.
			string[] palTmpShapeName = null;
			Result = -1;
			if (FUndoRedoSize == 0) return Result;
			if ((UndoRedoShapes != null ? UndoRedoShapes.Length : 0) - 1 == -1) return Result;
			ReGroupShapes = false;
			ShapeChange = false;
			Array.Resize(ref Remap.mShapes, 0);
			Array.Resize(ref palTmpShapeName, 0);
			SavedActionCount = 0;
			RemoveAllWorkingShapes();
			ShapeId = UndoRedoShapes[(UndoRedoShapes != null ? UndoRedoShapes.Length : 0) - 1].SavedUndoRedoId;
			Result = ShapeId - 1;
			// Runs from the newest entry down and stops at the first entry of an older step, so a
			// step's entries are undone last-saved first.
			for (var i = (UndoRedoShapes != null ? UndoRedoShapes.Length : 0) - 1; i >= 0; i--)
			{
				if (UndoRedoShapes[i].SavedUndoRedoId != ShapeId) break;
				var palSavedShape = UndoRedoShapes[i].SavedShape;
				var palShapeNo = GetShapeNoById(palSavedShape.ShapeId);
				SavedActionCount++;
				// An ungroup step saved the group's children, so each entry names a former child
				// that is still live. These children are grouped together once, after the loop.
				if (String.Compare(UndoRedoShapes[i].SavedAction, "ACT_UNGROUP", StringComparison.Ordinal) == 0)
				{
					Array.Resize(ref Remap.mShapes, (Remap.mShapes != null ? Remap.mShapes.Length : 0) + 1);
					Remap.mShapes[(Remap.mShapes != null ? Remap.mShapes.Length : 0) - 1] = MyShapes[palShapeNo];
					ReGroupShapes = true;
				}

				if (String.Compare(UndoRedoShapes[i].SavedAction, "ACT_GROUP", StringComparison.Ordinal) == 0) UnGroupShape(MyShapes[palShapeNo], false);

				if (String.Compare(UndoRedoShapes[i].SavedAction, "ACT_ADD", StringComparison.Ordinal) == 0) DeleteShapeById((int)palSavedShape.ShapeId, false);

				// The saved copy is reused because the shape is gone from MyShapes. Its name is
				// stored as a byte buffer; each byte becomes one char and trailing NULs are
				// trimmed.
				if (String.Compare(UndoRedoShapes[i].SavedAction, "ACT_DELETE", StringComparison.Ordinal) == 0)
				{
					Array.Resize(ref Remap.mShapes, (Remap.mShapes != null ? Remap.mShapes.Length : 0) + 1);
					Remap.mShapes[(Remap.mShapes != null ? Remap.mShapes.Length : 0) - 1] = palSavedShape;
					Array.Resize(ref palTmpShapeName, (palTmpShapeName != null ? palTmpShapeName.Length : 0) + 1);
					palTmpShapeName[(palTmpShapeName != null ? palTmpShapeName.Length : 0) - 1] = new string(Array.ConvertAll(UndoRedoShapes[i].SavedShapeName.Data, b => (char)b)).TrimEnd('\0');
					ShapeChange = true;
				}

				if (String.Compare(UndoRedoShapes[i].SavedAction, "ACT_CHANGE", StringComparison.Ordinal) == 0)
				{
					// A change is undone by copying the saved state back onto the live shape
					// without its relations, then updating the shapes linked to it. If the ids
					// differ, the shape is left as it is.
					if (MyShapes[palShapeNo].ShapeId != palSavedShape.ShapeId)
						Dialogs.ShowMessage("reer");
					else
					{
						MyShapes[palShapeNo].AssignWithoutRelation(palSavedShape);
						ChangeLinkShapes(MyShapes[palShapeNo]);
					}
				}

				// Each ordering move is undone by its opposite. NeedSave false keeps the reverse
				// move from pushing a new step onto the list being popped.
				if (String.Compare(UndoRedoShapes[i].SavedAction, "ACT_BRINGTOFRONT", StringComparison.Ordinal) == 0)
					SendToBack(MyShapes[palShapeNo], false);

				if (String.Compare(UndoRedoShapes[i].SavedAction, "ACT_SENDTOBACK", StringComparison.Ordinal) == 0)
					BringToFront(MyShapes[palShapeNo], false);

				if (String.Compare(UndoRedoShapes[i].SavedAction, "ACT_BRINGTOFRONTBYSTEP", StringComparison.Ordinal) == 0)
					SendToBackByStep(MyShapes[palShapeNo], false);

				if (String.Compare(UndoRedoShapes[i].SavedAction, "ACT_SENDTOBACKBYSTEP", StringComparison.Ordinal) == 0)
					BringToFrontByStep(MyShapes[palShapeNo], false);
			}

			if (ReGroupShapes)
				GroupShapes(Remap.mShapes, false);

			if (ShapeChange)
			{
				// Before anything is recreated, links from the saved copies to shapes outside the
				// restored set are removed. Restored link lines are also detached from both ends.
				for (var i = 0; i <= (Remap.mShapes != null ? Remap.mShapes.Length : 0) - 1; i++)
				{
					if (Remap.mShapes[i].HasLinkShapes())
					{
						for (var j = 0; j <= (Remap.mShapes[i].LinkShapesNo != null ? Remap.mShapes[i].LinkShapesNo.Length : 0) - 1; j++)
							if (FindShapeIndex(ref Remap, Remap.mShapes[i].LinkShapesNo[j]) == -1) CAD.Units.CAD.RemoveLinklineShape(Remap.mShapes[i], (int)Remap.mShapes[i].LinkShapesNo[j]);
					}

					if (Remap.mShapes[i] is TMyLinkLine)
					{
						var palL = (TMyLinkLine)Remap.mShapes[i];
						palL.RemoveSrcLink();
						palL.RemoveDestLink();
					}
				}

				// The map is filled before any AddShape, so GetShapesCount() stays fixed while it
				// is built. With 10 shapes and old numbers 4 and 7 restored, the new numbers are
				// 10 and 11.
				Array.Resize(ref Remap.OldShapeNo, Remap.mShapes != null ? Remap.mShapes.Length : 0);
				Array.Resize(ref Remap.NewShapeNo, Remap.mShapes != null ? Remap.mShapes.Length : 0);
				for (var i = 0; i <= (Remap.mShapes != null ? Remap.mShapes.Length : 0) - 1; i++)
				{
					Remap.OldShapeNo[i] = (int)Remap.mShapes[i].ShapeNo;
					Remap.NewShapeNo[i] = GetShapesCount() + i;
				}

				for (var i = 0; i <= (Remap.mShapes != null ? Remap.mShapes.Length : 0) - 1; i++)
				{
					// A fresh instance of the saved class is filled from the copy. Its parent and
					// child numbers are then translated with the map, so a restored group points
					// at its restored children.
					var palShape = CreateShapeByName(Remap.mShapes[i].GetType().Name, null);
					palShape.AssignAShape(Remap.mShapes[i]);
					palShape.Name = palTmpShapeName[i];
					if (palShape.HasParentShape()) palShape.ParentShapeNo = MapOldShapeIndex(ref Remap, palShape.ParentShapeNo);
					if (palShape.HasChildShapes())
					{
						for (var j = 0; j <= (palShape.ChildShapesNo != null ? palShape.ChildShapesNo.Length : 0) - 1; j++)
							palShape.ChildShapesNo[j] = (uint)MapOldShapeIndex(ref Remap, (int)palShape.ChildShapesNo[j]);
					}

					if (palShape.HasLinkShapes())
					{
						// Restored shapes start with no links, and a restored link line is
						// attached to no shape at either end (-1).
						palShape.LinkShapesNo = new uint[0];
					}

					if (palShape is TMyLinkLine)
					{
						var palLine = (TMyLinkLine)palShape;
						palLine.StartSpNo = -1;
						palLine.EndSpNo = -1;
					}

					// This equals NewShapeNo[i], because shapes are appended in the order the map
					// was built.
					palShape.ShapeNo = (uint)GetShapesCount();
					AddShape(palShape, false, true);
				}
			}

			// Removes exactly the entries the first loop visited from the end, freeing each saved
			// copy before the array shrinks.
			for (var i = 0; i <= SavedActionCount - 1; i++)
			{
				UndoRedoShapes[(UndoRedoShapes != null ? UndoRedoShapes.Length : 0) - 1].SavedShape.Free();
				Array.Resize(ref UndoRedoShapes, (UndoRedoShapes != null ? UndoRedoShapes.Length : 0) - 1);
			}

			Array.Resize(ref Remap.mShapes, 0);
			Array.Resize(ref palTmpShapeName, 0);
			if (SavedActionCount > 0) Invalidate();

			return Result;
		}

		/// <summary>
		/// Saves copies of AShapes as one undo step: every entry gets the same new SavedUndoRedoId,
		/// so PopFromUndoRedoShapeList undoes them together. Ids run 0, 1, 2 … from the oldest step.
		/// An ungroup saves the group's children, which PopFromUndoRedoShapeList groups again; a
		/// change or a delete saves each shape with all its descendants, so they can be restored;
		/// any other action saves the shapes alone. Once more than UndoRedoSize steps are held, the
		/// oldest step is freed and the other ids move down by one. Nothing is saved while
		/// UndoRedoSize is 0.
		/// </summary>
		public void PushtoUndoRedoShapeList(TMyShape[] AShapes, string Action)
		{
			var State = default(UndoRedoState);
			int OldestCount;
			if (FUndoRedoSize == 0) return;
			State.action = Action;
			State.MaxSavedUndoRedoId = 0;
			// The new step's id is one above the newest entry's id, or 0 when the list is empty.
			if ((UndoRedoShapes != null ? UndoRedoShapes.Length : 0) > 0)
				State.MaxSavedUndoRedoId = UndoRedoShapes[UndoRedoShapes.Length - 1].SavedUndoRedoId + 1;
			for (var i = 0; i <= (AShapes != null ? AShapes.Length : 0) - 1; i++)
			{
				if (String.Compare(Action, "ACT_UNGROUP", StringComparison.Ordinal) == 0)
					SaveChildUndoStates(this, ref State, AShapes[i]);
				else if (String.Compare(Action, "ACT_CHANGE", StringComparison.Ordinal) == 0 || String.Compare(Action, "ACT_DELETE", StringComparison.Ordinal) == 0)
					SaveUndoStateRecursive(this, ref State, AShapes[i]);
				else
					SaveUndoState(ref State, this, AShapes[i], Action);
			}

			// The newest id plus one is the number of steps held.
			if ((UndoRedoShapes != null ? UndoRedoShapes.Length : 0) > 0 && UndoRedoShapes[UndoRedoShapes.Length - 1].SavedUndoRedoId + 1 > FUndoRedoSize)
			{
				OldestCount = 0;
				// Frees every entry of the oldest step, then shifts the rest down and renumbers
				// them. With UndoRedoSize 2 and ids [0,0,1,2], the two id-0 entries go and [1,2]
				// becomes [0,1]. Only one step is dropped per push.
				while (OldestCount < UndoRedoShapes.Length && UndoRedoShapes[OldestCount].SavedUndoRedoId == UndoRedoShapes[0].SavedUndoRedoId)
				{
					UndoRedoShapes[OldestCount].SavedShape.Free();
					OldestCount++;
				}

				Array.Copy(UndoRedoShapes, OldestCount, UndoRedoShapes, 0, UndoRedoShapes.Length - OldestCount);
				Array.Resize(ref UndoRedoShapes, UndoRedoShapes.Length - OldestCount);
				for (var i = 0; i <= UndoRedoShapes.Length - 1; i++)
					UndoRedoShapes[i].SavedUndoRedoId--;
			}
		}

		/// <summary>
		/// Prints on the default printer at the printer's resolution. Background fill, background
		/// bitmap, border and header/footer come first, then the visible shapes. An empty or null
		/// ALayerIds prints every layer.
		/// </summary>
		public void Print(int[] ALayerIds, double UserScale = 1)
		{
			int i;
			int j;
			int k;
			var OldZoom = default(double);
			var Printer = default(TPrinter);
			ushort pwt = 0, pht = 0;
			var PPI = default(double);
			var Scale = default(double);
			OldZoom = FZoom;
			Printer = Elrevia.Vcl.Units.Printers.Printer();
			// The printer's pixels per inch (LOGPIXELSX, LOGPIXELSY) against the screen's.
			pwt = (ushort)Windows.GetDeviceCaps(Printer.Canvas.Handle, 88);
			pht = (ushort)Windows.GetDeviceCaps(Printer.Canvas.Handle, 90);
			// The smaller of the X and Y resolutions gives one scale for both directions. A
			// 600-dpi printer with a 96-dpi screen and UserScale 1 gives FZoom 6.25.
			PPI = System.Math.Min(pwt, pht) / (double)Forms.Screen.PixelsPerInch;
			Scale = UserScale * PPI;
			FZoom = Scale;
			Elrevia.Vcl.Units.Printers.Printer().Orientation = FPageOrientation;
			Elrevia.Vcl.Units.Printers.Printer().BeginDoc();
			if (FPrintBackground)
			{
				Printer.Canvas.Brush.Color = FColorOfBackground;
				Printer.Canvas.FillRect(Types.Rect(0, 0, Elrevia.Vcl.Units.Printers.Printer().PageWidth, Elrevia.Vcl.Units.Printers.Printer().PageHeight));
			}

			PrintBkBitmap(Scale);
			PrintBorder();
			PrintHeadFoot();
			if (GetShapesCount() > 0)
			{
				if ((ALayerIds != null ? ALayerIds.Length : 0) - 1 == -1)
				{
					for (i = 0; i <= GetShapesCount() - 1; i++)
					{
						if (MyShapes[i].Visible) MyShapes[i].Draw(Elrevia.Vcl.Units.Printers.Printer().Canvas);
					}
				}
				else
				{
					// Each visible shape is drawn once for every matching entry in ALayerIds, so a
					// layer id listed twice draws its shapes twice.
					for (i = 0; i <= GetShapesCount() - 1; i++)
					{
						for (j = 0; j <= (ALayerIds != null ? ALayerIds.Length : 0) - 1; j++)
						{
							k = ALayerIds[j];
							if (MyShapes[i].LayerID == k && MyShapes[i].Visible) MyShapes[i].Draw(Elrevia.Vcl.Units.Printers.Printer().Canvas);
						}
					}
				}
			}

			Printer.EndDoc();
			FZoom = OldZoom;
		}

		/// <summary>
		/// Renders the page into the caller's bitmap at ScaleforPreview, using the same layer rule
		/// as Print. The page size is in millimetres: 210 mm at 96 dpi and scale 1 gives 210 × 96 /
		/// 25.4 ≈ 793.7, rounded to 794 px.
		/// </summary>
		public void PrintPreview(int[] ALayerIds, TBitmap ABitmap, double ScaleforPreview = 1)
		{
			int i;
			int j;
			int k;
			var OldZoom = default(double);
			OldZoom = FZoom;
			FZoom = ScaleforPreview;
			ABitmap.Width = (int)System.Math.Round(FZoom * FPageWidth * Forms.Screen.PixelsPerInch / 25.4);
			ABitmap.Height = (int)System.Math.Round(FZoom * FPageHeight * Forms.Screen.PixelsPerInch / 25.4);
			DrawBackground(ABitmap);
			DrawBkBitmap(ABitmap, 0, 0, true);
			DrawBorder(ABitmap);
			DrawHeadFoot(ABitmap);
			if (GetShapesCount() > 0)
			{
				if ((ALayerIds != null ? ALayerIds.Length : 0) - 1 == -1)
				{
					for (i = 0; i <= GetShapesCount() - 1; i++)
					{
						if (MyShapes[i].Visible) MyShapes[i].Draw(ABitmap.Canvas);
					}
				}
				else
				{
					for (i = 0; i <= GetShapesCount() - 1; i++)
					{
						for (j = 0; j <= (ALayerIds != null ? ALayerIds.Length : 0) - 1; j++)
						{
							k = ALayerIds[j];
							if (MyShapes[i].LayerID == k && MyShapes[i].Visible) MyShapes[i].Draw(ABitmap.Canvas);
						}
					}
				}
			}

			FZoom = OldZoom;
		}

		public void ReleaseCursorClipArea()
		{
			Cursor = TCursor.crCross;
		}

		public void RenameShapeName(string OldName, string NewName)
		{
			// Renames only when OldName exists and NewName is not already found by GetShapeByName.
			// Equal names change nothing.
			if (String.Compare(OldName, NewName, StringComparison.Ordinal) == 0) return;
			if ((GetShapeByName(OldName) != null))
				if ((GetShapeByName(NewName) == null)) GetShapeByName(OldName).Name = NewName;
		}

		protected internal override void Resize()
		{
			// While Processing is set, neither the base resize nor the page recalculation runs.
			if (Processing) return;
			base.Resize();
			// Converts the control's pixels back to page millimetres: 794 px at 96 dpi and zoom 1
			// gives 210 mm. The page style is then derived from the new size.
			PageHeight = (uint)System.Math.Round(Height * 25.4 / (Forms.Screen.PixelsPerInch * FZoom));
			PageWidth = (uint)System.Math.Round(Width * 25.4 / (Forms.Screen.PixelsPerInch * FZoom));
			FPageStyle = GetPageStyleByWH(PageWidth, PageHeight);
		}

		public void Rotate(TMyShape AShape, float AAngle)
		{
			if (AShape == null) return;
			// The handler runs before SetAngle, so it still sees the old angle. Linked shapes are
			// updated afterwards. No undo step is pushed here.
			if (FOnShapeCodeRotating != null) FOnShapeCodeRotating.Invoke(AShape, AAngle);
			AShape.SetAngle(AAngle);
			ChangeLinkShapes(AShape);
			Invalidate();
		}

		public void SaveToBmp(string BmpFileName)
		{
			// Renders the control-sized area at the current zoom: background bitmap first, then
			// all shapes. The bitmap is freed even if saving fails.
			var Bmp = new TBitmap();
			try
			{
				Bmp.Width = Width;
				Bmp.Height = Height;
				DrawBkBitmap(Bmp, 0, 0, false);
				DrawAllShape(Bmp.Canvas, Types.Rect(0, 0, Width, Height));
				Bmp.SaveToFile(BmpFileName);
			}
			finally
			{
				Bmp.Free();
			}
		}

		public void SaveToBmp(TBitmap Bmp, int NewWidth, int NewHeight)
		{
			// The caller's bitmap is resized, and the zoom is set to the smaller of the two ratios
			// so the drawing fits both ways. A 400×300 control into 800×900 gives ratios 2 and 3,
			// so FZoom becomes 2. The caller keeps ownership of Bmp.
			var OldZoom = FZoom;
			Bmp.Width = NewWidth;
			Bmp.Height = NewHeight;
			if (NewWidth / (double)Width > NewHeight / (double)Height)
			{
				FZoom = NewHeight / (double)Height;
			}
			else
			{
				FZoom = NewWidth / (double)Width;
			}

			DrawBkBitmap(Bmp, 0, 0, false);
			DrawAllShape(Bmp.Canvas, Types.Rect(0, 0, Width, Height));
			FZoom = OldZoom;
		}

		/// <summary>
		/// Writes the visible shapes as an R12 DXF drawing: one ENTITIES section in unzoomed units,
		/// Y pointing up, each entity on the DXF layer named after its shape's layer. A text shape
		/// gives one TEXT per line; any other shape gives a POLYLINE along its outline, closed for
		/// rectangles. Groups and combines write nothing themselves: their children do.
		/// </summary>
		public void SaveToDxf(string FileName)
		{
			var Dxf = new System.Text.StringBuilder();
			// Top is the canvas height in unzoomed units. Writing Top − y flips screen Y, which
			// points down, into DXF Y, which points up.
			double Top = Height / FZoom;
			// Each group code and its value go on their own CRLF lines. Values use the invariant
			// culture, so decimals always use a point.
			Action<int, object> Pair = (Code, Value) => Dxf.Append(Code).Append("\r\n").Append(Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture)).Append("\r\n");
			Pair(0, "SECTION");
			Pair(2, "ENTITIES");
			for (int i = 0; i <= GetShapesCount() - 1; i++)
			{
				TMyShape AShape = MyShapes[i];
				if (!AShape.Visible || AShape.HasChildShapes()) continue;
				string Layer = GetLayerNameByID((byte)AShape.LayerID);
				if (AShape is TMyText)
				{
					// Each line's baseline is one font height further down the text's own (rotated)
					// left edge; DXF turns angles the other way round.
					TStrings Lines = ((TMyText)AShape).Lines;
					double H = System.Math.Abs(AShape.Font.Height), A = AShape.Angle;
					for (int j = 0; j <= Lines.Count - 1; j++)
					{
						Pair(0, "TEXT"); Pair(8, Layer);
						Pair(10, AShape.GetPoint(0).X - H * (j + 1) * System.Math.Sin(A)); Pair(20, Top - AShape.GetPoint(0).Y - H * (j + 1) * System.Math.Cos(A));
						Pair(40, H); Pair(1, Lines[j]); Pair(50, -A * 180 / System.Math.PI);
					}
					continue;
				}
				// Group 66 = 1 says vertices follow, and 70 = 1 closes the polyline. Ellipses stay
				// open because their outline already returns to its first point.
				Pair(0, "POLYLINE"); Pair(8, Layer); Pair(66, 1); Pair(70, AShape is TMyRectangle && !(AShape is TMyEllipse) ? 1 : 0);
				foreach (TMyPoint P in GetDxfOutline(AShape))
				{
					Pair(0, "VERTEX"); Pair(8, Layer); Pair(10, P.X); Pair(20, Top - P.Y);
				}
				Pair(0, "SEQEND");
			}
			Pair(0, "ENDSEC");
			Pair(0, "EOF");
			System.IO.File.WriteAllText(FileName, Dxf.ToString());
		}

		/// <summary>
		/// The outline SaveToDxf writes, unzoomed: an ellipse as its 72-step drawing, an elliptic
		/// arc as it is drawn, a bezier as 12 points a segment, any other shape as its points.
		/// </summary>
		internal TMyPoint[] GetDxfOutline(TMyShape AShape)
		{
			var Result = new System.Collections.Generic.List<TMyPoint>();
			if (AShape is TMyEllipse)
			{
				TMyPoint C = AShape.GetCenterPoint();
				double w = AShape.GetMyWidth() / 2d, h = AShape.GetMyHeight() / 2d, co = System.Math.Cos(AShape.Angle), sn = System.Math.Sin(AShape.Angle);
				// 73 points five degrees apart, so the first and last coincide. Each point on the
				// half-axes is rotated by the shape angle about the centre.
				for (int i = 0; i <= 72; i++)
				{
					double X = w * System.Math.Sin(i * System.Math.PI / 36), Y = h * System.Math.Cos(i * System.Math.PI / 36);
					Result.Add(CAD.Units.CAD.MyPoint((float)(X * co - Y * sn + C.X), (float)(X * sn + Y * co + C.Y)));
				}
			}
			else if (AShape is TMyElliArc)
			{
				foreach (TPoint P in ((TMyElliArc)AShape).GetOutline(AShape.GetPoint(0), AShape.GetPoint(1), AShape.GetPoint(2)))
					Result.Add(CAD.Units.CAD.PtToMyPt(P));
			}
			else if (AShape is TMyPolyBezier)
			{
				Result.Add(AShape.GetPoint(0));
				// Each cubic segment takes four points and shares its end point with the next
				// segment. Seven points give two segments and 1 + 24 output points; points that do
				// not complete a segment are ignored.
				for (int i = 0; i + 3 <= AShape.GetPointsCount() - 1; i += 3)
				{
					TMyPoint P0 = AShape.GetPoint(i), P1 = AShape.GetPoint(i + 1), P2 = AShape.GetPoint(i + 2), P3 = AShape.GetPoint(i + 3);
					for (int j = 1; j <= 12; j++)
					{
						double t = j / 12d, u = 1 - t;
						Result.Add(CAD.Units.CAD.MyPoint((float)(u * u * u * P0.X + 3 * u * u * t * P1.X + 3 * u * t * t * P2.X + t * t * t * P3.X),
							(float)(u * u * u * P0.Y + 3 * u * u * t * P1.Y + 3 * u * t * t * P2.Y + t * t * t * P3.Y)));
					}
				}
			}
			else
			{
				for (int i = 0; i <= AShape.GetPointsCount() - 1; i++) Result.Add(AShape.GetPoint(i));
			}
			return Result.ToArray();
		}

		public bool SaveToFile(string FileName)
		{
			var Result = default(bool);
			// fmCreate creates the file, or empties an existing one, before writing. SaveToStream
			// reports failure by returning false rather than throwing, and the stream is freed
			// either way.
			var FileStream = new TFileStream(FileName, Classes.fmCreate);
			try
			{
				Result = SaveToStream(FileStream);
				// The changed flag is cleared only when the drawing was written.
				if (Result) this.Global_Changed = false;
			}
			finally
			{
				FileStream.Free();
			}

			return Result;
		}

		/// <summary>
		/// Writes the same data as SaveToFile but leaves Global_Changed as it is.
		/// </summary>
		public bool SaveToFileold(string FileName)
		{
			var Result = default(bool);
			var FileStream = new TFileStream(FileName, Classes.fmCreate);
			try
			{
				Result = SaveToStream(FileStream);
			}
			finally
			{
				FileStream.Free();
			}

			return Result;
		}

		public void SaveToJpg(string JpgFileName, int Quality = 80)
		{
			// Renders like SaveToBmp, then encodes the bitmap as JPEG at Quality (default 80).
			// Both objects are freed even when saving fails.
			var Bmp = new TBitmap();
			var Jpg = new TJPEGImage();
			try
			{
				Bmp.Width = Width;
				Bmp.Height = Height;
				DrawBkBitmap(Bmp, 0, 0, false);
				DrawAllShape(Bmp.Canvas, Types.Rect(0, 0, Width, Height));
				Jpg.Assign(Bmp);
				Jpg.CompressionQuality = Quality;
				Jpg.SaveToFile(JpgFileName);
			}
			finally
			{
				Jpg.Free();
				Bmp.Free();
			}
		}

		/// <summary>
		/// Writes, in order: text fields of 64, 64, 16, 10 and 64 bytes; the background colour; the
		/// width and height divided by zoom; the unit byte; the background bitmap and its mode; and
		/// FRatio as 8 bytes. Then come the layers, the current layer id, and each shape. Any
		/// exception returns false, possibly after part of the data was written. A reader has to
		/// follow the same order.
		/// </summary>
		public bool SaveToStream(TStream Stream)
		{
			var Result = default(bool);
			int Len;
			var InString = default(string);
			int Units;
			byte BUnits;
			var Count = default(int);
			int ShapeCount;
			string AVersionString, AProductCode, ACopyright;
			string dtime;
			string AProductNote;
			try
			{
				Result = true;
				AProductCode = "Crystal Component";
				ACopyright = "TCAD for Elrevia Delphi & C++ Builder";
				dtime = "20040831  ";
				AVersionString = "XP.a";
				AProductNote = "";
				Len = AProductCode != null ? AProductCode.Length : 0;
				for (InString = ""; Len <= 64; Len++)
					InString += " ";
				AProductCode += InString;
				WriteStrBuffer(Stream, AProductCode, 64);
				Len = ACopyright != null ? ACopyright.Length : 0;
				for (; Len <= 64; Len++)
					InString += " ";
				ACopyright += InString;
				WriteStrBuffer(Stream, ACopyright, 64);
				Len = AVersionString != null ? AVersionString.Length : 0;
				for (; Len <= 16; Len++)
					InString += " ";
				AVersionString += InString;
				WriteStrBuffer(Stream, AVersionString, 16);
				Len = dtime != null ? dtime.Length : 0;
				for (; Len <= 10; Len++)
					InString += " ";
				dtime += InString;
				WriteStrBuffer(Stream, dtime, 10);
				Len = AProductNote != null ? AProductNote.Length : 0;
				for (; Len <= 64; Len++)
					AProductNote += " ";
				WriteStrBuffer(Stream, AProductNote, 64);
				Stream.WriteBuffer((int)FColorOfBackground, 4);
				Units = (int)System.Math.Round(Width / FZoom);
				Stream.WriteBuffer(Units, 4);
				Units = (int)System.Math.Round(Height / FZoom);
				Stream.WriteBuffer(Units, 4);
				BUnits = (byte)FUnit;
				Stream.WriteBuffer(BUnits, 1);
				WriteBitmapBuffer(Stream, BkBitmap);
				Len = (int)FBkBitmapMode;
				Stream.WriteBuffer(Len, 4);
				Stream.WriteBuffer(FRatio, 8);
				Count = GetLayersCount();
				Stream.WriteBuffer(Count, 4);
				if (Count > 0)
				{
					for (Len = 0; Len <= Count - 1; Len++)
					{
						// Each layer is written as: name length, name, id, then visibility as a
						// 4-byte 1 or 0.
						Units = MyLayers[Len].LayerName != null ? MyLayers[Len].LayerName.Length : 0;
						Stream.WriteBuffer(Units, 4);
						WriteStrBuffer(Stream, MyLayers[Len].LayerName, (byte)Units);
						Stream.WriteBuffer(MyLayers[Len].LayerId, 4);
						if (MyLayers[Len].Visible)
						{
							Units = 1;
						}
						else
						{
							Units = 0;
						}

						Stream.WriteBuffer(Units, 4);
					}
				}

				Stream.WriteBuffer(FCurrentLayerId, 4);
				ShapeCount = GetShapesCount();
				Stream.WriteBuffer(ShapeCount, 4);
				if (GetShapesCount() > 0)
				{
					for (Len = 0; Len <= GetShapesCount() - 1; Len++)
					{
						// The type name is space-padded to 16 bytes ahead of each shape's own
						// data, so a reader can create the right class before loading it.
						WriteStrBuffer(Stream, CAD.Units.CAD.AppendSpace(MyShapes[Len].GetType().Name, 16), 16);
						MyShapes[Len].SaveToStream(Stream);
					}
				}
			}
			catch
			{
				Result = false;
			}

			return Result;
		}

		public void SaveToWmf(string WmfFileName)
		{
			// The metafile canvas is freed before SaveToFile, because a VCL metafile receives its
			// drawing only when its canvas is released.
			var Mf = new TMetafile();
			TMetafileCanvas MCanvas;
			try
			{
				Mf.Height = Height;
				Mf.Width = Width;
				MCanvas = new TMetafileCanvas(Mf, 0);
				try
				{
					DrawAllShape(MCanvas, Types.Rect(0, 0, Width, Height));
				}
				finally
				{
					MCanvas.Free();
				}

				Mf.SaveToFile(WmfFileName);
			}
			finally
			{
				Mf.Free();
			}
		}

		public void SelectAllShapes()
		{
			int i;
			for (i = 0; i <= GetShapesCount() - 1; i++)
			{
				// Only shapes without a parent are selected, so a group is selected as a whole
				// rather than child by child.
				if (!MyShapes[i].HasParentShape()) AddWorkingShapes(MyShapes[i]);
			}

			SelectAllWorkingShapes();
		}

		public void SelectAllShapesByLayerId(int ALayerId)
		{
			int i;
			// Nothing is selected when there is no current layer (-1), even if ALayerId names a
			// real layer.
			if (CurrentLayerId == -1) return;
			for (i = 0; i <= GetShapesCount() - 1; i++)
			{
				if (MyShapes[i].LayerID == ALayerId && !MyShapes[i].HasParentShape()) AddWorkingShapes(MyShapes[i]);
			}

			SelectAllWorkingShapes();
		}

		public bool SelectShapeByCode(int ShapeID, bool RemovePrevSelectedShape = true)
		{
			TMyShape TempShape;
			var Result = true;
			TempShape = GetShapeByID(ShapeID);
			if (TempShape != null)
			{
				// The handler gets the first selected shape, or null when nothing is selected,
				// plus the new shape, before the selection changes. No event fires if that first
				// entry is null.
				if (FOnShapeSelected != null)
				{
					if (GetWorkingShapesCount() == 0)
					{
						FOnShapeSelected.Invoke(null, TempShape);
					}
					else if (WorkingShapes[0] != null)
					{
						FOnShapeSelected.Invoke(WorkingShapes[0], TempShape);
					}
				}

				if (RemovePrevSelectedShape) RemoveAllWorkingShapes();
				AddWorkingShapes(TempShape);
				Invalidate();
			}
			else
				Result = false;

			return Result;
		}

		public void SendToBack(TMyShape AShape, bool NeedSave = true)
		{
			TMyShape PrevShape;
			if (AShape == null) return;
			// Swaps repeatedly with the previous single or root shape until there is none. The
			// shape thus ends below every top-level shape. It repaints and pushes ACT_SENDTOBACK
			// even when no swap was needed.
			PrevShape = GetPrevSingleorRootShape((int)AShape.ShapeNo);
			if (PrevShape != null)
			{
				do
				{
					SwapShape(AShape, PrevShape);
					PrevShape = GetPrevSingleorRootShape((int)AShape.ShapeNo);
				}
				while ((PrevShape != null));
			}

			Invalidate();
			if (NeedSave)
			{
				PushtoUndoRedoShapeList(new[]
				{
					AShape
				}, "ACT_SENDTOBACK");
			}
		}

		public void SendToBackByStep(TMyShape AShape, bool NeedSave = true)
		{
			TMyShape PrevShape;
			if (AShape == null) return;
			// Makes one swap. When the shape is already at the back, nothing is repainted or
			// pushed to undo.
			PrevShape = GetPrevSingleorRootShape((int)AShape.ShapeNo);
			if (PrevShape != null)
			{
				SwapShape(AShape, PrevShape);
				Invalidate();
				if (NeedSave)
				{
					PushtoUndoRedoShapeList(new[]
					{
						AShape
					}, "ACT_SENDTOBACKBYSTEP");
				}
			}
		}

		public void SetLayerNameByID(string NewLayerName, int ALayerID)
		{
			int i;
			for (i = 0; i <= GetLayersCount() - 1; i++)
			{
				// Renames every layer with this id, not just the first one found.
				if (MyLayers[i].LayerId == ALayerID) MyLayers[i].LayerName = NewLayerName;
			}
		}

		public void SetLayerNameByName(string NewLayerName, string OldLayerName)
		{
			int i;
			for (i = 0; i <= GetLayersCount() - 1; i++)
			{
				if (String.Compare(MyLayers[i].LayerName, OldLayerName, StringComparison.Ordinal) == 0) MyLayers[i].LayerName = NewLayerName;
			}
		}

		public bool SetMyImage(int ShapeID, TBitmap ABitmap)
		{
			TMyImage TempMyImage;
			TMyShape TempShape;
			var Result = default(bool);
			TempShape = GetShapeByID(ShapeID);
			// The exact type name is compared, so classes derived from TMyImage are rejected.
			if (String.Compare(TempShape.GetType().Name, "TMyImage", StringComparison.Ordinal) == 0)
			{
				try
				{
					TempMyImage = (TempShape as TMyImage);
					TempMyImage.SetBitmap(ABitmap);
					// After a successful SetBitmap the passed bitmap is freed, so the caller must
					// not use it afterwards.
					ABitmap.Free();
					Result = true;
					Invalidate();
				}
				catch
				{
					Result = false;
				}
			}
			else
			{
				Result = false;
			}

			return Result;
		}

		public void SizeShape(TMyShape AShape, int ASelectedHotId, TMyPoint AMovPt)
		{
			if ((AShape == null)) return;
			if (ASelectedHotId <= -1) return;
			// Hot ids from 0 up to GetPointsCount()-1 are accepted; anything outside that range is
			// ignored.
			if (ASelectedHotId > AShape.GetPointsCount() - 1) return;
			AShape.SelectedHotId = ASelectedHotId;
			// Passes the chosen hot point's zoomed position as the start and AMovPt as the target.
			SizeChangeValueforShapes(AShape, AShape.GetPointInZoom(ASelectedHotId), AMovPt);
			Invalidate();
		}
	}
}
