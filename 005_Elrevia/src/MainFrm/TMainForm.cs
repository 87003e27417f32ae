/*
 * Main window of a shape-library editor: shapes drawn on the MyCAD1 canvas are saved by name into
 * a library held by LibManager, and entries are reloaded from LibListView. MyCAD1ShapeSelected
 * copies the selected shape into the inspector controls, and their change handlers write edits
 * back and repaint; with nothing selected, the pen and brush controls edit the canvas defaults.
 * IsOldFile, IsOldShape, mCurrentLibName and mCurrentShapeName decide whether saving replaces an
 * entry, appends one or asks for a file. FormCreate must run first, since it creates LibManager
 * and mUserDataRecords.
 */
#pragma warning disable 109
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using Elrevia.Delphi.Units;
using Math = System.Math;
namespace MainFrm
{
	[TUnitName("MainFrm")]
	public class TMainForm : TForm
	{
		public TActionManager ActionManager1 = null!;
		public TActionToolBar ActionToolBar1 = null!;
		public TActionMainMenuBar ActionMainMenuBar1 = null!;
		public TAction FileNew = null!;
		public TAction FileNewShape = null!;
		public TAction FileSave = null!;
		public TAction FileExit = null!;
		public TImageList ImageList1 = null!;
		public TPanel Panel1 = null!;
		public TStatusBar StatusBar1 = null!;
		public TSpeedButton sbSelecting = null!;
		public TSpeedButton sbRotateSelecting = null!;
		public TSpeedButton sbLine = null!;
		public TSpeedButton sbEllipse = null!;
		public TSpeedButton sbRectangle = null!;
		public TSpeedButton sbPolyLine = null!;
		public TSpeedButton sbPolygon = null!;
		public TSpeedButton sbPolyBezier = null!;
		public TSpeedButton sbElliArc = null!;
		public TSpeedButton sbText = null!;
		public TSpeedButton sbImage = null!;
		public TSpeedButton sbLinkPoint = null!;
		public TSpeedButton sbDrag = null!;
		public TSpeedButton sbAbout = null!;
		public TSpeedButton sbZoomin = null!;
		public TSpeedButton sbZoomout = null!;
		public TSpeedButton SpeedButton2 = null!;
		public TSpeedButton SpeedButton3 = null!;
		public TSpeedButton sbAddAPoint = null!;
		public TSpeedButton sbRemoveAPoint = null!;
		public TScrollBox ScrollBox1 = null!;
		public TSplitter Splitter1 = null!;
		public TFileOpen FileOpen = null!;
		public TFileSaveAs FileSaveLib = null!;
		public TAction EditUserData = null!;
		public TAction EditCopy = null!;
		public TAction EditCut = null!;
		public TAction EditPaste = null!;
		public TAction EditUndo = null!;
		public TAction EditDelete = null!;
		public TAction EditGroup = null!;
		public TAction EditUngroup = null!;
		public TAction EditSendToBack = null!;
		public TAction EditBringToFront = null!;
		public TAction EditSendToBackByStep = null!;
		public TAction EditBringToFrontByStep = null!;
		public TAction EditFlipHorizontal = null!;
		public TAction EditFlipVertical = null!;
		public TAction AlignLeft = null!;
		public TAction AlignRight = null!;
		public TAction AlignTop = null!;
		public TAction AlignBottom = null!;
		public TAction AlignHorizontalCenter = null!;
		public TAction AlignVerticalCenter = null!;
		public TAction OptionsToggleGrid = null!;
		public TAction OptionsLineGrid = null!;
		public TAction OptionsPixelGrid = null!;
		public TAction OptionsSnapToGrid = null!;
		public TAction OptionsSnapToShape = null!;
		public TAction OptionsTurboOption = null!;
		public TAction ZoomZoomin = null!;
		public TAction ZoomZoomout = null!;
		public TAction ZoomNicefit = null!;
		public TAction WindowsInspector = null!;
		public TAction HelpAbout = null!;
		public TAction HelpOrder = null!;
		public TAction HelpHome = null!;
		public TPageControl PageControl1 = null!;
		public CAD.DrawingCanvas MyCAD1 = null!;
		public TTabSheet tsLibrary = null!;
		public TListView LibListView = null!;
		public TTabSheet tsInspector = null!;
		public TComboBox cbZoom = null!;
		public TLabel lblLabelXY = null!;
		public TLabel lblLabelValue = null!;
		public TOpenPictureDialog OpenPictureDialog1 = null!;
		public TImageList LibImageList = null!;
		public TSaveDialog FileSaveDialog = null!;
		public TPopupMenu PopupMenu1 = null!;
		public TMenuItem Viewstyle1 = null!;
		public TMenuItem N1 = null!;
		public TMenuItem Icon1 = null!;
		public TMenuItem List1 = null!;
		public TMenuItem Rename1 = null!;
		public TMenuItem Delete1 = null!;
		public TGroupBox gbElliArc = null!;
		public TLabel lblArcMode = null!;
		public TLabel lblArcStyle = null!;
		public TComboBox cbArcMode = null!;
		public TComboBox cbArcStyle = null!;
		public TGroupBox gbImage = null!;
		public TSpeedButton sbLoad = null!;
		public TLabel lblBrightness = null!;
		public TLabel lblContrast = null!;
		public TCheckBox cbGrayscale = null!;
		public TCheckBox cbBorder = null!;
		public TCheckBox cbTransparent = null!;
		public TSpinEdit seBrightness = null!;
		public TSpinEdit seContrast = null!;
		public TGroupBox gbShare = null!;
		public TLabel lblAngle = null!;
		public TLabel lblInfo = null!;
		public TEdit edtAngle = null!;
		public TEdit edtInfo = null!;
		public TCheckBox cbLock = null!;
		public TCheckBox cbFlipHorizontal = null!;
		public TCheckBox cbFlipVertical = null!;
		public TGroupBox GroupBox1 = null!;
		public TLabel lblPenStyle = null!;
		public TLabel lblPenColor = null!;
		public TLabel lblPenWidth = null!;
		public TLabel lblBrushStyle = null!;
		public TLabel lblBrushColor = null!;
		public TComboBox cbPenStyle = null!;
		public TColorBox clrPenColor = null!;
		public TSpinEdit sePenWidth = null!;
		public TComboBox cbBrushStyle = null!;
		public TColorBox clrBrushColor = null!;
		public TGroupBox gbText = null!;
		public TLabel Label1 = null!;
		public TLabel Label2 = null!;
		public TLabel Label3 = null!;
		public TCheckBox cbIsBorder = null!;
		public TCheckBox cbIsSolid = null!;
		public TComboBox cbHAlignment = null!;
		public TComboBox cbVAlignment = null!;
		public TMemo Memo1 = null!;
		public TCheckBox cbWordWrap = null!;
		public TGroupBox gbLine = null!;
		public TLabel lblArrowAngle = null!;
		public TLabel lblArrowLength = null!;
		public TLabel lblArrowOffset = null!;
		public TLabel lblArrowStyle = null!;
		public TEdit edtArrowAngle = null!;
		public TEdit edtArrowLength = null!;
		public TEdit edtArrowOffset = null!;
		public TComboBox cbArrowStyle = null!;
		/// <summary>
		/// Set by MyCAD1MouseDown while a zoom button is down and cleared on mouse up;
		/// MyCAD1MouseMove draws the drag rectangle only while it is true.
		/// </summary>
		internal bool mDown;
		internal bool mSaved;
		/// <summary>
		/// Corner where the zoom drag started; mDes holds the opposite corner of the rectangle last
		/// drawn, which MyCAD1MouseMove needs in order to erase it.
		/// </summary>
		internal TPoint mOrg;
		internal TPoint mDes;
		/// <summary>
		/// Library entry name the canvas is bound to; "NoNameShape" until a shape is named, loaded
		/// or saved. DisplayStatus shows it and FileSaveExecute uses it as the entry to replace.
		/// </summary>
		internal string mCurrentShapeName = null!;
		/// <summary>
		/// Full path used when saving the library; starts as the program folder plus "NoNameLib"
		/// until a file is opened or chosen in a save dialog.
		/// </summary>
		internal string mCurrentLibName = null!;
		/// <summary>
		/// True once the library has a file behind it, after opening or after overwriting in the
		/// save dialog; FileSaveExecute then saves to mCurrentLibName without asking.
		/// </summary>
		internal bool IsOldFile;
		/// <summary>
		/// True when the canvas holds an entry already in the library, so FileSaveExecute replaces
		/// that entry instead of asking for a new name.
		/// </summary>
		internal bool IsOldShape;
		/// <summary>
		/// Created in FormCreate and freed in FormDestroy; holds the library's named shape groups
		/// and reads and writes the library file.
		/// </summary>
		public CAD.TLibManager LibManager = null!;
		/// <summary>
		/// User data for the shape on the canvas; passed by ref into GetCmbShape when an entry is
		/// loaded and cleared whenever the canvas is reset to an unnamed shape.
		/// </summary>
		public CAD.TUserData mUserDataRecords = null!;
		/// <summary>
		/// Replaces the picture of the selected image shape, addressed by its ShapeId; cancelling
		/// the dialog changes nothing. TempBMP is freed right after SetMyImage, so this method
		/// keeps no reference to it.
		/// </summary>
		public void sbLoadClick(object Sender)
		{
			if (OpenPictureDialog1.Execute())
			{
				TBitmap TempBMP;
				TempBMP = CAD.Units.CAD.LoadGraphicsFile(OpenPictureDialog1.FileName);
				MyCAD1.SetMyImage((int)MyCAD1.GetSelectedShape().ShapeId, TempBMP);
				TempBMP.Free();
			}
		}
		/// <summary>
		/// The image handlers rely on gbImage being visible only for a TMyImage selection, as
		/// MyCAD1ShapeSelected arranges; for any other shape the conditional cast yields null
		/// before the assignment.
		/// </summary>
		public void cbGrayscaleClick(object Sender)
		{
			((((MyCAD1.GetSelectedShape()) is CAD.TMyImage) ? (CAD.TMyImage?)(MyCAD1.GetSelectedShape()) : default))!.GrayScale = cbGrayscale.Checked;
			MyCAD1.Repaint();
		}
		public void cbTransparentClick(object Sender)
		{
			((((MyCAD1.GetSelectedShape()) is CAD.TMyImage) ? (CAD.TMyImage?)(MyCAD1.GetSelectedShape()) : default))!.Transparent = cbTransparent.Checked;
			MyCAD1.Repaint();
		}
		public void cbBorderClick(object Sender)
		{
			((((MyCAD1.GetSelectedShape()) is CAD.TMyImage) ? (CAD.TMyImage?)(MyCAD1.GetSelectedShape()) : default))!.Border = cbBorder.Checked;
			MyCAD1.Repaint();
		}
		/// <summary>
		/// Spin edit values go straight to the shape; seContrast and seBrightness are loaded from
		/// the shape in MyCAD1ShapeSelected.
		/// </summary>
		public void seContrastChange(object Sender)
		{
			((((MyCAD1.GetSelectedShape()) is CAD.TMyImage) ? (CAD.TMyImage?)(MyCAD1.GetSelectedShape()) : default))!.Contrast = seContrast.Value;
			MyCAD1.Repaint();
		}
		public void seBrightnessChange(object Sender)
		{
			((((MyCAD1.GetSelectedShape()) is CAD.TMyImage) ? (CAD.TMyImage?)(MyCAD1.GetSelectedShape()) : default))!.Brightness = seBrightness.Value;
			MyCAD1.Repaint();
		}
		/// <summary>
		/// Key 13 is Enter: the memo lines are copied into the selected text shape only then, so
		/// typing alone does not change the shape. Like the other text handlers it relies on gbText
		/// being shown only for a TMyText selection.
		/// </summary>
		public void Memo1KeyDown(object Sender, ref ushort Key, TShiftState Shift)
		{
			if (Key == 13)
			{
				((((MyCAD1.GetSelectedShape()) is CAD.TMyText) ? (CAD.TMyText?)(MyCAD1.GetSelectedShape()) : default))!.Lines!.Assign(Memo1.Lines);
				MyCAD1.Repaint();
			}
		}
		/// <summary>
		/// ItemIndex is cast through byte to the enum, so the combo's items must follow
		/// TVAlignment's order; an ItemIndex of -1 would become 255.
		/// </summary>
		public void cbVAlignmentChange(object Sender)
		{
			((((MyCAD1.GetSelectedShape()) is CAD.TMyText) ? (CAD.TMyText?)(MyCAD1.GetSelectedShape()) : default))!.VAlignment = (CAD.TVAlignment)(byte)cbVAlignment.ItemIndex;
			MyCAD1.Repaint();
		}
		/// <summary>
		/// Same index-to-enum mapping for TAlignment; cbHAlignment's items must follow the enum's
		/// order.
		/// </summary>
		public void cbHAlignmentChange(object Sender)
		{
			((((MyCAD1.GetSelectedShape()) is CAD.TMyText) ? (CAD.TMyText?)(MyCAD1.GetSelectedShape()) : default))!.HAlignment = (TAlignment)(byte)cbHAlignment.ItemIndex;
			MyCAD1.Repaint();
		}
		public void cbWordWrapClick(object Sender)
		{
			((((MyCAD1.GetSelectedShape()) is CAD.TMyText) ? (CAD.TMyText?)(MyCAD1.GetSelectedShape()) : default))!.WordWrap = cbWordWrap.Checked;
			MyCAD1.Repaint();
		}
		public void cbIsSolidClick(object Sender)
		{
			((((MyCAD1.GetSelectedShape()) is CAD.TMyText) ? (CAD.TMyText?)(MyCAD1.GetSelectedShape()) : default))!.IsSolid = cbIsSolid.Checked;
			MyCAD1.Repaint();
		}
		public void cbIsBorderClick(object Sender)
		{
			((((MyCAD1.GetSelectedShape()) is CAD.TMyText) ? (CAD.TMyText?)(MyCAD1.GetSelectedShape()) : default))!.IsBorder = cbIsBorder.Checked;
			MyCAD1.Repaint();
		}
		/// <summary>
		/// Arc style and mode follow the same rule: the combo item order must match TArcStyle and
		/// TArcMode, and gbElliArc is shown only for TMyElliArc selections.
		/// </summary>
		public void cbArcStyleChange(object Sender)
		{
			((((MyCAD1.GetSelectedShape()) is CAD.TMyElliArc) ? (CAD.TMyElliArc?)(MyCAD1.GetSelectedShape()) : default))!.ArcStyle = (CAD.TArcStyle)(byte)cbArcStyle.ItemIndex;
			MyCAD1.Repaint();
		}
		public void cbArcModeChange(object Sender)
		{
			((((MyCAD1.GetSelectedShape()) is CAD.TMyElliArc) ? (CAD.TMyElliArc?)(MyCAD1.GetSelectedShape()) : default))!.ArcMode = (CAD.TArcMode)(byte)cbArcMode.ItemIndex;
			MyCAD1.Repaint();
		}
		/// <summary>
		/// Arrow style applies to TMyLine shapes that are not TMyPolygon, the only case in which
		/// MyCAD1ShapeSelected shows gbLine.
		/// </summary>
		public void cbArrowStyleChange(object Sender)
		{
			((((MyCAD1.GetSelectedShape()) is CAD.TMyLine) ? (CAD.TMyLine?)(MyCAD1.GetSelectedShape()) : default))!.ArrowStyle = (CAD.TArrowStyle)(byte)cbArrowStyle.ItemIndex;
			MyCAD1.Repaint();
		}
		/// <summary>
		/// The value is stored only on Enter, but Repaint runs for every key. The byte cast keeps
		/// the low eight bits in C#'s default unchecked context, so typing 300 stores 44.
		/// </summary>
		public void edtArrowOffsetKeyDown(object Sender, ref ushort Key, TShiftState Shift)
		{
			if (Key == 13)
			{
				((((MyCAD1.GetSelectedShape()) is CAD.TMyLine) ? (CAD.TMyLine?)(MyCAD1.GetSelectedShape()) : default))!.ArrowOffset = (byte)SysUtils.StrToInt(edtArrowOffset.Text);
			}
			MyCAD1.Repaint();
		}
		/// <summary>
		/// Same as the offset handler: Enter stores the length through a byte cast, and any key
		/// repaints.
		/// </summary>
		public void edtArrowLengthKeyDown(object Sender, ref ushort Key, TShiftState Shift)
		{
			if (Key == 13)
			{
				((((MyCAD1.GetSelectedShape()) is CAD.TMyLine) ? (CAD.TMyLine?)(MyCAD1.GetSelectedShape()) : default))!.ArrowLength = (byte)SysUtils.StrToInt(edtArrowLength.Text);
			}
			MyCAD1.Repaint();
		}
		/// <summary>
		/// Unlike offset and length, the arrow angle is stored as an int with no byte cast, so
		/// values above 255 are kept.
		/// </summary>
		public void edtArrowAngleKeyDown(object Sender, ref ushort Key, TShiftState Shift)
		{
			if (Key == 13)
			{
				((((MyCAD1.GetSelectedShape()) is CAD.TMyLine) ? (CAD.TMyLine?)(MyCAD1.GetSelectedShape()) : default))!.ArrowAngle = SysUtils.StrToInt(edtArrowAngle.Text);
			}
			MyCAD1.Repaint();
		}
		/// <summary>
		/// The flip and lock checkboxes write to whatever GetSelectedShape returns; gbShare, which
		/// holds them, is hidden when nothing is selected.
		/// </summary>
		public void cbFlipVerticalClick(object Sender)
		{
			MyCAD1.GetSelectedShape()!.IsFlipVert = cbFlipVertical.Checked;
			MyCAD1.Repaint();
		}
		public void cbFlipHorizontalClick(object Sender)
		{
			MyCAD1.GetSelectedShape()!.IsFlipHorz = cbFlipHorizontal.Checked;
			MyCAD1.Repaint();
		}
		public void cbLockClick(object Sender)
		{
			MyCAD1.GetSelectedShape()!.Locked = cbLock.Checked;
			MyCAD1.Repaint();
		}
		/// <summary>
		/// Info is stored on Enter; MyCAD1ShapeSelected hides this edit for TMyRuleLine shapes.
		/// </summary>
		public void edtInfoKeyDown(object Sender, ref ushort Key, TShiftState Shift)
		{
			if (Key == 13)
			{
				MyCAD1.GetSelectedShape()!.Info = edtInfo.Text;
			}
			MyCAD1.Repaint();
		}
		/// <summary>
		/// The edit shows degrees but Angle is kept in radians: typing 90 stores 90 * π / 180 ≈
		/// 1.5708, and MyCAD1ShapeSelected turns it back into a rounded whole number of degrees.
		/// </summary>
		public void edtAngleKeyDown(object Sender, ref ushort Key, TShiftState Shift)
		{
			if (Key == 13)
			{
				MyCAD1.GetSelectedShape()!.Angle = (float)(SysUtils.StrToFloat(edtAngle.Text) * Math.PI / 180);
			}
			MyCAD1.Repaint();
		}
		/// <summary>
		/// Each pen and brush handler edits the canvas's own Pen or Brush when nothing is selected,
		/// the values MyCAD1Click and LoadProperty load into these controls; otherwise it edits the
		/// selected shape.
		/// </summary>
		public void clrBrushColorChange(object Sender)
		{
			if (MyCAD1.GetSelectedShape() == null)
			{
				MyCAD1.Brush.Color = clrBrushColor.Selected;
			}
			else
			{
				MyCAD1.GetSelectedShape()!.Brush.Color = clrBrushColor.Selected;
			}
			MyCAD1.Repaint();
		}
		/// <summary>
		/// The brush style index maps to TBrushStyle by position, so the combo must list the styles
		/// in enum order; cbPenStyle follows the same rule for TPenStyle.
		/// </summary>
		public void cbBrushStyleChange(object Sender)
		{
			if (MyCAD1.GetSelectedShape() == null)
			{
				MyCAD1.Brush.Style = (TBrushStyle)(byte)cbBrushStyle.ItemIndex;
			}
			else
			{
				MyCAD1.GetSelectedShape()!.Brush.Style = (TBrushStyle)(byte)cbBrushStyle.ItemIndex;
			}
			MyCAD1.Repaint();
		}
		public void sePenWidthChange(object Sender)
		{
			if (MyCAD1.GetSelectedShape() == null)
			{
				MyCAD1.Pen.Width = sePenWidth.Value;
			}
			else
			{
				MyCAD1.GetSelectedShape()!.Pen.Width = sePenWidth.Value;
			}
			MyCAD1.Repaint();
		}
		public void clrPenColorChange(object Sender)
		{
			if (MyCAD1.GetSelectedShape() == null)
			{
				MyCAD1.Pen.Color = clrPenColor.Selected;
			}
			else
			{
				MyCAD1.GetSelectedShape()!.Pen.Color = clrPenColor.Selected;
			}
			MyCAD1.Repaint();
		}
		public void cbPenStyleChange(object Sender)
		{
			if (MyCAD1.GetSelectedShape() == null)
			{
				MyCAD1.Pen.Style = (TPenStyle)(byte)cbPenStyle.ItemIndex;
			}
			else
			{
				MyCAD1.GetSelectedShape()!.Pen.Style = (TPenStyle)(byte)cbPenStyle.ItemIndex;
			}
			MyCAD1.Repaint();
		}
		/// <summary>
		/// A click that leaves nothing selected reloads the controls from the canvas defaults and
		/// hides every shape group box, the same state LoadProperty sets at startup.
		/// </summary>
		public void MyCAD1Click(object Sender)
		{
			if (MyCAD1.GetSelectedShape() == null)
			{
				cbPenStyle.ItemIndex = Convert.ToInt32(MyCAD1.Pen.Style);
				clrPenColor.Selected = MyCAD1.Pen.Color;
				sePenWidth.Value = MyCAD1.Pen.Width;
				cbBrushStyle.ItemIndex = Convert.ToInt32(MyCAD1.Brush.Style);
				clrBrushColor.Selected = MyCAD1.Brush.Color;
				gbShare.Visible = false;
				gbLine.Visible = false;
				gbElliArc.Visible = false;
				gbText.Visible = false;
				gbImage.Visible = false;
			}
		}
		/// <summary>
		/// Fills the inspector from the newly selected shape. Common properties go to gbShare; then
		/// every type-specific group is hidden, and the group for the shape's type is shown again
		/// at Top 216, Left 0, so all of them use one slot under gbShare.
		/// </summary>
		public void MyCAD1ShapeSelected(CAD.TMyShape LastSelectedShape, CAD.TMyShape SelectedShape)
		{
			cbPenStyle.ItemIndex = Convert.ToInt32(SelectedShape.Pen.Style);
			clrPenColor.Selected = SelectedShape.Pen.Color;
			sePenWidth.Value = SelectedShape.Pen.Width;
			cbBrushStyle.ItemIndex = Convert.ToInt32(SelectedShape.Brush.Style);
			clrBrushColor.Selected = SelectedShape.Brush.Color;
			gbShare.Visible = true;
			lblInfo.Visible = true;
			edtInfo.Visible = true;
			// The Info controls were just made visible for every type; TMyRuleLine shapes hide
			// them again.
			if (SelectedShape is CAD.TMyRuleLine)
			{
				lblInfo.Visible = false;
				edtInfo.Visible = false;
			}
			string? TempStr;
			int TempInt0, TempInt1, TempInt2;
			// Angle is held in radians; for example 1.5708 * 180 / π rounds to 90 for the edit.
			TempInt0 = Convert.ToInt32(Math.Round(MyCAD1.GetSelectedShape()!.Angle * 180 / Math.PI));
			TempStr = Convert.ToString(TempInt0);
			edtAngle.Text = TempStr;
			edtInfo.Text = MyCAD1.GetSelectedShape()!.Info;
			cbLock.Checked = MyCAD1.GetSelectedShape()!.Locked;
			cbFlipHorizontal.Checked = MyCAD1.GetSelectedShape()!.IsFlipHorz;
			cbFlipVertical.Checked = MyCAD1.GetSelectedShape()!.IsFlipVert;
			gbLine.Visible = false;
			gbElliArc.Visible = false;
			gbText.Visible = false;
			gbImage.Visible = false;
			// Polygons are excluded, so gbLine with its arrow settings appears only for TMyLine
			// shapes that are not TMyPolygon.
			if (SelectedShape is CAD.TMyLine && !(SelectedShape is CAD.TMyPolygon))
			{
				gbLine.Visible = true;
				gbLine.Top = 216;
				gbLine.Left = 0;
				TempInt0 = (((SelectedShape is CAD.TMyLine) ? (CAD.TMyLine?)SelectedShape : default))!.ArrowAngle;
				TempStr = Convert.ToString(TempInt0);
				edtArrowAngle.Text = TempStr;
				TempInt1 = (((SelectedShape is CAD.TMyLine) ? (CAD.TMyLine?)SelectedShape : default))!.ArrowLength;
				TempStr = Convert.ToString(TempInt1);
				edtArrowLength.Text = TempStr;
				TempInt2 = (((SelectedShape is CAD.TMyLine) ? (CAD.TMyLine?)SelectedShape : default))!.ArrowOffset;
				TempStr = Convert.ToString(TempInt2);
				edtArrowOffset.Text = TempStr;
				cbArrowStyle.ItemIndex = Convert.ToInt32((((SelectedShape is CAD.TMyLine) ? (CAD.TMyLine?)SelectedShape : default))!.ArrowStyle);
			}
			if (SelectedShape is CAD.TMyElliArc)
			{
				gbElliArc.Visible = true;
				gbElliArc.Top = 216;
				gbElliArc.Left = 0;
				cbArcMode.ItemIndex = Convert.ToInt32((((SelectedShape is CAD.TMyElliArc) ? (CAD.TMyElliArc?)SelectedShape : default))!.ArcMode);
				cbArcStyle.ItemIndex = Convert.ToInt32((((SelectedShape is CAD.TMyElliArc) ? (CAD.TMyElliArc?)SelectedShape : default))!.ArcStyle);
			}
			if (SelectedShape is CAD.TMyText)
			{
				gbText.Visible = true;
				gbText.Top = 216;
				gbText.Left = 0;
				cbIsBorder.Checked = (((MyCAD1.GetSelectedShape()) is CAD.TMyText) ? (CAD.TMyText?)(MyCAD1.GetSelectedShape()) : default)!.IsBorder;
				cbIsSolid.Checked = (((MyCAD1.GetSelectedShape()) is CAD.TMyText) ? (CAD.TMyText?)(MyCAD1.GetSelectedShape()) : default)!.IsSolid;
				cbHAlignment.ItemIndex = Convert.ToInt32((((SelectedShape is CAD.TMyText) ? (CAD.TMyText?)SelectedShape : default))!.HAlignment);
				cbVAlignment.ItemIndex = Convert.ToInt32((((SelectedShape is CAD.TMyText) ? (CAD.TMyText?)SelectedShape : default))!.VAlignment);
				Memo1.Lines.Assign((((SelectedShape is CAD.TMyText) ? (CAD.TMyText?)SelectedShape : default))!.Lines);
			}
			if (SelectedShape is CAD.TMyImage)
			{
				gbImage.Visible = true;
				gbImage.Top = 216;
				gbImage.Left = 0;
				cbBorder.Checked = (((MyCAD1.GetSelectedShape()) is CAD.TMyImage) ? (CAD.TMyImage?)(MyCAD1.GetSelectedShape()) : default)!.Border;
				cbTransparent.Checked = (((MyCAD1.GetSelectedShape()) is CAD.TMyImage) ? (CAD.TMyImage?)(MyCAD1.GetSelectedShape()) : default)!.Transparent;
				cbGrayscale.Checked = (((MyCAD1.GetSelectedShape()) is CAD.TMyImage) ? (CAD.TMyImage?)(MyCAD1.GetSelectedShape()) : default)!.GrayScale;
				seBrightness.Value = (((MyCAD1.GetSelectedShape()) is CAD.TMyImage) ? (CAD.TMyImage?)(MyCAD1.GetSelectedShape()) : default)!.Brightness;
				seContrast.Value = (((MyCAD1.GetSelectedShape()) is CAD.TMyImage) ? (CAD.TMyImage?)(MyCAD1.GetSelectedShape()) : default)!.Contrast;
			}
		}
		/// <summary>
		/// Opens the user-data editor without blocking; it works on the records last handed over by
		/// SetUserDataEditor in LibListViewSelectItem.
		/// </summary>
		public void EditUserDataExecute(object Sender)
		{
			UserDataFrm.Units.UserDataFrm.UserDataForm.Show();
		}
		/// <summary>
		/// Renames the selected entry through the rename dialog, which starts with both edits set
		/// to the current name. Only an OK result with a non-blank trimmed name that
		/// RenameCmbShapeName accepts leads to saving the library and reopening it, which also
		/// clears the canvas.
		/// </summary>
		public void Rename1Click(object Sender)
		{
			if (LibListView.Selected != null)
			{
				RenameFrm.Units.RenameFrm.RenameForm.edtOleName.Text = LibListView.Selected.Caption;
				RenameFrm.Units.RenameFrm.RenameForm.edtNewName.Text = LibListView.Selected.Caption;
				RenameFrm.Units.RenameFrm.RenameForm.ShowModal();
				if (RenameFrm.Units.RenameFrm.RenameForm.ModalResult == TModalResult.mrOk)
				{
					// Trim's result may be null, so a missing name counts as length 0 and the
					// rename is skipped.
					if (((SysUtils.Trim(RenameFrm.Units.RenameFrm.RenameForm.edtNewName.Text)?.Length ?? 0) > 0) && LibManager.RenameCmbShapeName(LibListView.Selected.Caption, SysUtils.Trim(RenameFrm.Units.RenameFrm.RenameForm.edtNewName.Text)!))
					{
						Dialogs.ShowMessage("Rename ok!");
						LibManager.SavetoFile(mCurrentLibName!);
						// Reopening goes through FileOpenAccept, which uses the open dialog's
						// file name, so it is pointed at mCurrentLibName first.
						FileOpen.Dialog!.FileName = mCurrentLibName!;
						FileOpenAccept(Sender);
					}
				}
			}
		}
		/// <summary>
		/// Deleting from the popup menu saves the library at once and reopens it, so FileOpenAccept
		/// resets the list, the canvas and the current shape name.
		/// </summary>
		public void Delete1Click(object Sender)
		{
			if (LibListView.Selected != null)
			{
				LibManager.DeleteShape(LibListView.Selected.Caption);
				LibManager.SavetoFile(mCurrentLibName!);
				FileOpen.Dialog!.FileName = mCurrentLibName!;
				FileOpenAccept(Sender);
			}
		}
		public void List1Click(object Sender)
		{
			LibListView.ViewStyle = TViewStyle.vsList;
		}
		public void Icon1Click(object Sender)
		{
			LibListView.ViewStyle = TViewStyle.vsIcon;
		}
		/// <summary>
		/// Saves the library under the chosen name and makes that path the current library for
		/// later saves and for the status bar.
		/// </summary>
		public void FileSaveLibAccept(object Sender)
		{
			LibManager.SavetoFile(FileSaveLib.Dialog!.FileName);
			mCurrentLibName = FileSaveLib.Dialog.FileName;
			DisplayStatus();
		}
		/// <summary>
		/// The save and open dialogs both start in the folder of the running program.
		/// </summary>
		public void FileSaveLibBeforeExecute(object Sender)
		{
			FileSaveLib.Dialog!.InitialDir = SysUtils.ExtractFilePath(Forms.Application.ExeName);
		}
		/// <summary>
		/// Key 46 is Delete and 37 to 40 are Left, Up, Right and Down. Delete removes the selected
		/// entry from LibManager and redraws the list; unlike Delete1Click, the file on disk is not
		/// rewritten here.
		/// </summary>
		public void LibListViewKeyDown(object Sender, ref ushort Key, TShiftState Shift)
		{
			if (Key == 46)
			{
				if (LibListView.Selected != null)
				{
					LibManager.DeleteShape(LibListView.Selected.Caption);
					// User data is cleared only when the deleted entry is the one on the canvas.
					if (string.Equals(mCurrentShapeName ?? "", LibListView.Selected.Caption ?? ""))
					{
						mUserDataRecords.ClearAll();
						IsOldShape = false;
						mCurrentShapeName = "NoNameShape";
						MyCAD1.DeleteAllShapes();
						// The canvas is refilled with a single layer named Layer0, as in the other
						// reset paths.
						MyCAD1.NewLayer("Layer0", true);
					}
					DrawListView();
				}
			}
			else if (MyCAD1.GetSelectedShape() != null)
			{
				// Arrow keys nudge the selected canvas shape by one unit in that direction, and
				// only when a canvas shape is selected.
				if (Key == 37)
				{
					MyCAD1.Move(MyCAD1.GetSelectedShape()!, -1, 0);
				}
				else if (Key == 38)
				{
					MyCAD1.Move(MyCAD1.GetSelectedShape()!, 0, -1);
				}
				else if (Key == 39)
				{
					MyCAD1.Move(MyCAD1.GetSelectedShape()!, 1, 0);
				}
				else if (Key == 40)
				{
					MyCAD1.Move(MyCAD1.GetSelectedShape()!, 0, 1);
				}
				// Setting Key to 0 consumes the arrow key, so the list view does not also move its
				// own selection.
				if ((Key >= 37) && (Key <= 40))
				{
					Key = 0;
				}
			}
		}
		/// <summary>
		/// Runs for both selection and deselection; only a selection loads the entry. The entry's
		/// shapes come back from GetCmbShape and are shifted so the group sits centred on the
		/// canvas at zoom 1.
		/// </summary>
		public void LibListViewSelectItem(object Sender, TListItem Item, bool Selected)
		{
			int I;
			int J;
			int N;
			int M;
			CAD.TMyShape[] OutShapes = new CAD.TMyShape[0];
			CAD.TMyPoint[] CmbPoints = new CAD.TMyPoint[0];
			int CmbWidth = 0;
			int CmbHeight = 0;
			if (Selected)
			{
				IsOldShape = true;
				MyCAD1.DeleteAllShapes();
				_ = LibManager.GetCmbShape(Item.Caption, ref CmbPoints, ref mUserDataRecords, ref OutShapes, ref CmbWidth, ref CmbHeight, false);
				UserDataFrm.Units.UserDataFrm.UserDataForm.SetUserDataEditor(mUserDataRecords);
				MyCAD1.Zoom = 1;
				// The canvas grows to fit a larger entry but never shrinks here.
				if (MyCAD1.Width < CmbWidth)
				{
					MyCAD1.Width = CmbWidth;
				}
				if (MyCAD1.Height < CmbHeight)
				{
					MyCAD1.Height = CmbHeight;
				}
				// Offsets that centre the entry: a 200×100 entry on a 400×400 canvas gives N = 100
				// and M = 150; an entry wider than the canvas first enlarges it, giving N = 0.
				N = (MyCAD1.Width - CmbWidth) / 2;
				M = (MyCAD1.Height - CmbHeight) / 2;
				AdjustMyCAD();
				mCurrentShapeName = Item.Caption;
				for (I = 0; I < (OutShapes?.Length ?? 0); I++)
				{
					for (J = 0; J < OutShapes[I]!.GetPointsCount(); J++)
					{
						// Every point and the text anchor are shifted by the same offset, so the
						// shapes keep their positions relative to each other.
						OutShapes[I]!.ThePoints![J]!.X = (float)((double)N + OutShapes[I]!.ThePoints![J]!.X);
						OutShapes[I]!.ThePoints![J]!.Y = (float)((double)M + OutShapes[I]!.ThePoints![J]!.Y);
					}
					OutShapes[I]!.TextOutPoint!.X = (float)((double)N + OutShapes[I]!.TextOutPoint!.X);
					OutShapes[I]!.TextOutPoint!.Y = (float)((double)M + OutShapes[I]!.TextOutPoint!.Y);
					// Each shape is re-created on the canvas from its class name, with the shifted
					// instance supplying its data.
					MyCAD1.CreateAddShapeByName(CAD.TMyShape.ClassName(Elrevia.Delphi.TObjectHelper.ClassType(OutShapes[I]!) as CAD.TMyShape.ShapeClassRef), OutShapes[I]!);
				}
				// Only the local array is emptied; the shapes passed to CreateAddShapeByName are
				// not freed here.
				OutShapes = new CAD.TMyShape[0];
				DisplayStatus();
				MyCAD1.Refresh();
			}
		}
		/// <summary>
		/// Opens the library named in the FileOpen dialog. Older formats are upgraded in place
		/// first: each version test loads, upgrades and saves the file, and the tests run in order
		/// on the same name, so a file rewritten by one block is tested again by the ones after it.
		/// </summary>
		public void FileOpenAccept(object Sender)
		{
			TOpenDialog o;
			o = FileOpen.Dialog!;
			if (SysUtils.FileExists(o.FileName))
			{
				if (CAD.Units.CAD.IsTCADLibFileX67(o.FileName))
				{
					Dialogs.ShowMessage("Try updating...");
					LibManager.LoadFromFile(o.FileName);
					LibManager.Upgradefromx6tox8(o.FileName);
					LibManager.SavetoFile(o.FileName);
					Dialogs.ShowMessage(" updated!");
				}
				if (CAD.Units.CAD.IsTCADLibFileX8(o.FileName))
				{
					Dialogs.ShowMessage("Try updating...");
					// DiskFileVersion is set to the old format before loading and to the new one
					// after saving.
					LibManager.mcad!.DiskFileVersion = "XP.8";
					LibManager.LoadFromFile(o.FileName);
					LibManager.Upgradefromx8tox9(o.FileName);
					LibManager.SavetoFile(o.FileName);
					LibManager.mcad!.DiskFileVersion = "XP.9";
					Dialogs.ShowMessage(" updated!");
				}
				if (CAD.Units.CAD.IsTCADLibFileX9(o.FileName))
				{
					Dialogs.ShowMessage("Try updating...");
					LibManager.mcad!.DiskFileVersion = "XP.9";
					LibManager.LoadFromFile(o.FileName);
					LibManager.Upgradefromx9toxa(o.FileName);
					LibManager.SavetoFile(o.FileName);
					LibManager.mcad!.DiskFileVersion = "XP.a";
					Dialogs.ShowMessage(" updated!");
				}
				// Only a file that passes the current-format test is loaded; a successful load
				// resets the canvas, the list, the user data and the shape name, and marks the
				// library as having a file.
				if (CAD.Units.CAD.IsTCADLibFile(o.FileName))
				{
					LibManager.Clear();
					if (LibManager.LoadFromFile(o.FileName))
					{
						MyCAD1.DeleteAllShapes();
						MyCAD1.NewLayer("Layer0", true);
						DrawListView();
						IsOldFile = true;
						IsOldShape = false;
						mCurrentShapeName = "NoNameShape";
						mUserDataRecords!.ClearAll();
						mCurrentLibName = o.FileName;
						DisplayStatus();
					}
					else
					{
						Dialogs.ShowMessage("Error when read file");
					}
				}
				else
				{
					Dialogs.ShowMessage(o.FileName + "is not a TCAD  Library  file!");
				}
			}
		}
		public void FileOpenBeforeExecute(object Sender)
		{
			FileOpen.Dialog!.InitialDir = SysUtils.ExtractFilePath(Forms.Application.ExeName);
		}
		/// <summary>
		/// Starts a new unnamed shape in the current library: the canvas is emptied, its undo
		/// history cleared, and it is set to 400 by 400 at zoom 1 and centred.
		/// </summary>
		public void FileNewShapeExecute(object Sender)
		{
			IsOldShape = false;
			mCurrentShapeName = "NoNameShape";
			mUserDataRecords!.ClearAll();
			MyCAD1.DeleteAllShapes();
			MyCAD1.ClearAllUndoStuff();
			MyCAD1.Zoom = 1;
			MyCAD1.Width = 400;
			MyCAD1.Height = 400;
			AdjustMyCAD();
			DisplayStatus();
		}
		/// <summary>
		/// Offers to save the current work through FileSaveExecute, then starts an empty library
		/// named NoNameLib in the program folder. A cancel inside FileSaveExecute only ends that
		/// method; the reset below still runs.
		/// </summary>
		public void FileNewExecute(object Sender)
		{
			FileSaveExecute(Sender);
			IsOldShape = false;
			IsOldFile = false;
			LibManager.Clear();
			mCurrentShapeName = "NoNameShape";
			mUserDataRecords!.ClearAll();
			mCurrentLibName = SysUtils.ExtractFilePath(Forms.Application.ExeName) + "NoNameLib";
			MyCAD1.DeleteAllShapes();
			MyCAD1.ClearAllUndoStuff();
			MyCAD1.NewLayer("Layer0", true);
			DrawListView();
			DisplayStatus();
		}
		/// <summary>
		/// Saves the canvas as a library entry and then writes the library to disk. The entry's
		/// size is the bounding box of every shape except TMyLinkPoint shapes, while all shapes,
		/// link points included, are passed to LibManager.
		/// </summary>
		public void FileSaveExecute(object Sender)
		{
			int I;
			int ShapeId = 0;
			int ShapeIndex = 0;
			bool askAgain;
			ushort Button;
			int Width, Height, Temp;
			CAD.TMyShape[] ThisShapes = new CAD.TMyShape[0];
			CAD.TMyRect TempRect;
			// Zoom is set to 1 and the canvas recentred before the shapes are measured.
			MyCAD1.Zoom = 1;
			AdjustMyCAD();
			if (MyCAD1.GetShapesCount() != 0)
			{
				for (I = 0; I < MyCAD1.GetShapesCount(); I++)
				{
					if (!SysUtils.SameText(CAD.TMyShape.ClassName(Elrevia.Delphi.TObjectHelper.ClassType(MyCAD1.MyShapes![I]) as CAD.TMyShape.ShapeClassRef), "TMyLinkPoint"))
					{
						// Grows ThisShapes by one: Temp is the old length plus one, the old items
						// are copied into the new array and the shape goes into the last slot.
						Temp = ThisShapes!.Length - 1 + 1 + 1;
						var TempArray = new CAD.TMyShape[Temp < 0 ? 0 : Temp];
						var SourceArray = ThisShapes;
						int Count = TempArray.Length;
						if ((Count > 0) && (SourceArray != null))
						{
							Count = SourceArray.Length;
							if (Count > Temp)
							{
								Count = Temp;
							}
							if (Count > 0)
							{
								Array.Copy(SourceArray, TempArray, Count);
							}
						}
						ThisShapes = TempArray;
						ThisShapes[ThisShapes.Length - 1] = MyCAD1.MyShapes[I]!;
					}
				}
				TempRect = MyCAD1.GetShapesLTRB(ThisShapes!);
				// Math.Round rounds halves to even: a box from 10 to 110.5 gives Width 100, and a
				// height of 50.6 gives 51.
				Width = (int)Math.Round(TempRect.Right - TempRect.Left);
				Height = (int)Math.Round(TempRect.Bottom - TempRect.Top);
				ThisShapes = new CAD.TMyShape[0];
				// An entry loaded from the library or already saved to it is replaced under its
				// current name with no prompt.
				if (IsOldShape)
				{
					LibManager.RepalceExistShape(mCurrentShapeName!, MyCAD1.MyShapes, mUserDataRecords!, Width, Height);
				}
				else if (MyCAD1.GetShapesCount() > 0)
				{
					// Cancelling the name prompt abandons the whole save, including writing the
					// file.
					if (!Dialogs.InputQuery("Define Shape Name", "Please input the name of the shape:", ref mCurrentShapeName))
					{
						return;
					}
					// A name already in the library asks before replacing; a new name is appended,
					// and in both cases the canvas is then bound to that entry.
					if (LibManager.GetExistShape(mCurrentShapeName!, ref ShapeId, ref ShapeIndex))
					{
						askAgain = true;
						while (askAgain)
						{
							// Only Yes or Cancel leaves the loop; No sets askAgain again and the
							// same question is asked again.
							Button = (ushort)Dialogs.MessageDlg("This User-Define Shape exist, do you want replace it ?", TMsgDlgType.mtConfirmation, TMsgDlgButtons.mbYes | TMsgDlgButtons.mbNo | TMsgDlgButtons.mbCancel, 0);
							if (Button == Elrevia.Vcl.Units.Controls.mrYes)
							{
								LibManager.RepalceExistShape(mCurrentShapeName!, MyCAD1.MyShapes, mUserDataRecords!, Width, Height);
								IsOldShape = true;
								askAgain = false;
							}
							if (Button == Elrevia.Vcl.Units.Controls.mrNo)
							{
								askAgain = true;
							}
							if (Button == Elrevia.Vcl.Units.Controls.mrCancel)
							{
								return;
							}
						}
					}
					else
					{
						LibManager.AppendNewShape(mCurrentShapeName!, MyCAD1.MyShapes, mUserDataRecords!, Width, Height);
						IsOldShape = true;
					}
				}
				// The file is written only when the library holds at least one entry.
				if (LibManager.cmbShapesCount != 0)
				{
					// A library with a file is saved in place; otherwise the save dialog loops
					// until the user picks a new file, agrees to overwrite an existing one, or
					// cancels.
					if (IsOldFile)
					{
						LibManager.SavetoFile(mCurrentLibName!);
						DrawListView();
					}
					else
					{
						askAgain = true;
						while (askAgain)
						{
							FileSaveDialog.FileName = mCurrentLibName;
							if (FileSaveDialog.Execute())
							{
								mCurrentLibName = FileSaveDialog.FileName;
								if (SysUtils.FileExists(mCurrentLibName!))
								{
									// Yes overwrites, Cancel cancels the whole save, and No keeps askAgain
									// set so the loop reopens the save dialog for another name.
									Button = (ushort)Dialogs.MessageDlg("This Library exist, do you want overwrite  it ?", TMsgDlgType.mtConfirmation, TMsgDlgButtons.mbYes | TMsgDlgButtons.mbNo | TMsgDlgButtons.mbCancel, 0);
									if (Button == Elrevia.Vcl.Units.Controls.mrYes)
									{
										LibManager.SavetoFile(mCurrentLibName!);
										DrawListView();
										askAgain = false;
										IsOldFile = true;
									}
									if (Button == Elrevia.Vcl.Units.Controls.mrNo)
									{
										askAgain = true;
									}
									if (Button == Elrevia.Vcl.Units.Controls.mrCancel)
									{
										return;
									}
								}
								else
								{
									LibManager.SavetoFile(mCurrentLibName!);
									DrawListView();
									askAgain = false;
								}
							}
							else
							{
								return;
							}
						}
					}
					DisplayStatus();
				}
			}
		}
		/// <summary>
		/// Frees the two objects FormCreate made; no other method in this form releases them.
		/// </summary>
		public void FormDestroy(object Sender)
		{
			LibManager.Free();
			mUserDataRecords!.Free();
		}
		/// <summary>
		/// Sets the initial unnamed state and creates LibManager and mUserDataRecords, which the
		/// library and user-data handlers use.
		/// </summary>
		public void FormCreate(object Sender)
		{
			mSaved = false;
			mCurrentShapeName = "NoNameShape";
			mCurrentLibName = SysUtils.ExtractFilePath(Forms.Application.ExeName) + "NoNameLib";
			IsOldFile = false;
			IsOldShape = false;
			LibManager = new CAD.TLibManager();
			mUserDataRecords = new CAD.TUserData();
			DisplayStatus();
		}
		/// <summary>
		/// Uses the smaller of the width and height ratios so both dimensions fit. With a 600×400
		/// scroll box and an 800×800 canvas at zoom 1, T1 = 0.75 and T2 = 0.5, so Zoom becomes 0.5
		/// and cbZoom shows "50%".
		/// </summary>
		public void ZoomNicefitExecute(object Sender)
		{
			double T1;
			double T2;
			T1 = ScrollBox1.Width / (MyCAD1.Width / MyCAD1.Zoom);
			T2 = ScrollBox1.Height / (MyCAD1.Height / MyCAD1.Zoom);
			if (T1 < T2)
			{
				MyCAD1.Zoom = T1;
			}
			else
			{
				MyCAD1.Zoom = T2;
			}
			AdjustMyCAD();
			string? TempStr;
			int TempInt;
			TempInt = Convert.ToInt32(Math.Round((double)MyCAD1.Zoom * 100));
			TempStr = Convert.ToString(TempInt);
			cbZoom.Text = TempStr + "%";
		}
		/// <summary>
		/// Halves the zoom only while the result stays above 0.01: from 0.02 the next step would
		/// give 0.01 and is refused.
		/// </summary>
		public void ZoomZoomoutExecute(object Sender)
		{
			if (MyCAD1.Zoom / 2 > 0.01)
			{
				MyCAD1.Zoom = MyCAD1.Zoom / 2;
				string? TempStr;
				int TempInt;
				TempInt = Convert.ToInt32(Math.Round((double)MyCAD1.Zoom * 100));
				TempStr = Convert.ToString(TempInt);
				cbZoom.Text = TempStr + "%";
				AdjustMyCAD();
			}
		}
		/// <summary>
		/// Doubles the zoom only while the result stays below 100: 32 can go to 64, but 64 cannot
		/// go to 128.
		/// </summary>
		public void ZoomZoominExecute(object Sender)
		{
			if (MyCAD1.Zoom * 2 < 100)
			{
				MyCAD1.Zoom = MyCAD1.Zoom * 2;
				string? TempStr;
				int TempInt;
				TempInt = Convert.ToInt32(Math.Round((double)MyCAD1.Zoom * 100));
				TempStr = Convert.ToString(TempInt);
				cbZoom.Text = TempStr + "%";
				AdjustMyCAD();
			}
		}
		/// <summary>
		/// The canvas flag and the action's check mark are each inverted, so they match only if
		/// they started equal; FormShow sets grid snapping checked and shape snapping unchecked.
		/// </summary>
		public void OptionsSnapToShapeExecute(object Sender)
		{
			MyCAD1.SnapShape = !MyCAD1.SnapShape;
			OptionsSnapToShape.Checked = !OptionsSnapToShape.Checked;
		}
		public void OptionsSnapToGridExecute(object Sender)
		{
			MyCAD1.Snap = !MyCAD1.Snap;
			OptionsSnapToGrid.Checked = !OptionsSnapToGrid.Checked;
		}
		/// <summary>
		/// Grid type and visibility changes only take effect on screen through Invalidate.
		/// </summary>
		public void OptionsPixelGridExecute(object Sender)
		{
			MyCAD1.GridOperation.GridType = CAD.TGridType.gPixel;
			MyCAD1.Invalidate();
		}
		public void OptionsLineGridExecute(object Sender)
		{
			MyCAD1.GridOperation.GridType = CAD.TGridType.gLine;
			MyCAD1.Invalidate();
		}
		public void OptionsToggleGridExecute(object Sender)
		{
			MyCAD1.GridOperation.GridShow = !MyCAD1.GridOperation.GridShow;
			MyCAD1.Invalidate();
		}
		public void WindowsInspectorExecute(object Sender)
		{
			PageControl1.ActivePage = tsInspector;
		}
		/// <summary>
		/// Flip and ordering actions act on the selected shape, then RefreshMenu updates which edit
		/// actions are enabled.
		/// </summary>
		public void EditFlipVerticalExecute(object Sender)
		{
			MyCAD1.FlipVert(MyCAD1.GetSelectedShape());
			RefreshMenu();
		}
		public void EditFlipHorizontalExecute(object Sender)
		{
			MyCAD1.FlipHoriz(MyCAD1.GetSelectedShape());
			RefreshMenu();
		}
		public void EditBringToFrontByStepExecute(object Sender)
		{
			MyCAD1.BringToFrontByStep(MyCAD1.GetSelectedShape()!, true);
			RefreshMenu();
		}
		public void EditSendToBackByStepExecute(object Sender)
		{
			MyCAD1.SendToBackByStep(MyCAD1.GetSelectedShape()!, true);
			RefreshMenu();
		}
		public void EditBringToFrontExecute(object Sender)
		{
			MyCAD1.BringToFront(MyCAD1.GetSelectedShape()!, true);
			RefreshMenu();
		}
		public void EditSendToBackExecute(object Sender)
		{
			MyCAD1.SendToBack(MyCAD1.GetSelectedShape()!, true);
			RefreshMenu();
		}
		/// <summary>
		/// Ungrouping needs exactly one selected shape, the same rule RefreshMenu uses for
		/// EditUngroup.
		/// </summary>
		public void EditUngroupExecute(object Sender)
		{
			if (MyCAD1.GetSelectedShapesCount() == 1)
			{
				MyCAD1.UnGroupShape(MyCAD1.GetSelectedShape()!, true);
			}
			else
			{
				Dialogs.ShowMessage("No shape selected or more shapes selected!");
			}
			RefreshMenu();
		}
		public void EditGroupExecute(object Sender)
		{
			MyCAD1.GroupWorkingShape();
			RefreshMenu();
		}
		public void EditDeleteExecute(object Sender)
		{
			MyCAD1.DeleteSelectedShapes();
			RefreshMenu();
		}
		/// <summary>
		/// A result of -1 from PopFromUndoRedoShapeList disables Undo; RefreshMenu turns it back on
		/// whenever it runs.
		/// </summary>
		public void EditUndoExecute(object Sender)
		{
			if (MyCAD1.PopFromUndoRedoShapeList() == -1)
			{
				EditUndo.Enabled = false;
			}
			else
			{
				EditUndo.Enabled = true;
			}
		}
		public void EditPasteExecute(object Sender)
		{
			MyCAD1.Paste();
			RefreshMenu();
		}
		public void EditCutExecute(object Sender)
		{
			MyCAD1.Cut();
			RefreshMenu();
		}
		public void EditCopyExecute(object Sender)
		{
			MyCAD1.Copy();
			RefreshMenu();
		}
		public void AlignVerticalCenterExecute(object Sender)
		{
			MyCAD1.AlignVerticalCenter();
		}
		public void AlignHorizontalCenterExecute(object Sender)
		{
			MyCAD1.AlignHorizontalCenter();
		}
		public void AlignBottomExecute(object Sender)
		{
			MyCAD1.AlignBottom();
		}
		public void AlignTopExecute(object Sender)
		{
			MyCAD1.AlignTop();
		}
		public void AlignRightExecute(object Sender)
		{
			MyCAD1.AlignRight();
		}
		public void AlignLeftExecute(object Sender)
		{
			MyCAD1.AlignLeft();
		}
		/// <summary>
		/// Opens a fixed web address in the system's default handler through ShellExecute with the
		/// open verb.
		/// </summary>
		public void HelpHomeExecute(object Sender)
		{
			ShellAPI.ShellExecute(Forms.Application.Handle, "open", "http://www.pelvivel.com", "", "", Windows.SW_SHOW);
		}
		public void HelpOrderExecute(object Sender)
		{
			ShellAPI.ShellExecute(Forms.Application.Handle, "open", "http://www.pelvivel.com/html/buynow.htm", "", "", Windows.SW_SHOW);
		}
		public void HelpAboutExecute(object Sender)
		{
			AboutFrm.Units.AboutFrm.AboutForm.ShowModal();
		}
		/// <summary>
		/// When the canvas reports a new shape whose class name is TMyImage, the picture dialog
		/// opens at once; cancelling leaves the image shape without a picture.
		/// </summary>
		public void MyCAD1ShapeAdded(ref CAD.TMyShape AShape, int ShapeCount)
		{
			TBitmap TempBMP;
			if (SysUtils.SameText(CAD.TMyShape.ClassName(Elrevia.Delphi.TObjectHelper.ClassType(AShape) as CAD.TMyShape.ShapeClassRef), "TMyImage"))
			{
				if (OpenPictureDialog1.Execute())
				{
					TempBMP = CAD.Units.CAD.LoadGraphicsFile(OpenPictureDialog1.FileName);
					MyCAD1.SetMyImage((int)AShape.ShapeId, TempBMP);
					TempBMP.Free();
				}
			}
		}
		public void OptionsTurboOptionExecute(object Sender)
		{
			TurboOptionFrm.Units.TurboOptionFrm.TurboOptionForm.ShowModal();
		}
		public void sbAboutClick(object Sender)
		{
			AboutFrm.Units.AboutFrm.AboutForm.ShowModal();
		}
		/// <summary>
		/// Finishes a zoom drag. Zoom in centres on the midpoint of the drag and scales by 1.2;
		/// zoom out uses the release point and scales by 0.8. RefreshMenu runs after every mouse
		/// up, zoom or not.
		/// </summary>
		public void MyCAD1MouseUp(object Sender, TMouseButton Button, TShiftState Shift, int X, int Y)
		{
			int Temp;
			long I, J;
			if (sbZoomin.Down)
			{
				mDown = false;
				// Midpoint of the drag by integer division: mOrg.X = 100 and X = 300 give X = 200.
				X = mOrg.X + (X - mOrg.X) / 2;
				Y = mOrg.Y + (Y - mOrg.Y) / 2;
				MyCAD1.Zoom = MyCAD1.Zoom * 1.2;
				if (MyCAD1.Width <= ScrollBox1.Width)
				{
					MyCAD1.Left = (ScrollBox1.Width - MyCAD1.Width) / 2;
				}
				else
				{
					// Places the zoomed point mid-box: a 600-wide box and X = 200 give 300 - 240 =
					// 60, which is positive, so Left is clamped to 0; Left never goes above 0
					// here.
					Temp = (int)Math.Round(ScrollBox1.Width / 2d - X * 1.2);
					if (Temp > 0)
					{
						MyCAD1.Left = 0;
					}
					else
					{
						MyCAD1.Left = Temp;
					}
				}
				if (MyCAD1.Height <= ScrollBox1.Height)
				{
					MyCAD1.Top = (ScrollBox1.Height - MyCAD1.Height) / 2;
				}
				else
				{
					Temp = (int)Math.Round(ScrollBox1.Height / 2d - Y * 1.2);
					if (Temp > 0)
					{
						MyCAD1.Top = 0;
					}
					else
					{
						MyCAD1.Top = Temp;
					}
				}
				I = Convert.ToInt64(Math.Round(MyCAD1.Zoom * 100));
				string? str;
				str = Convert.ToString(I);
				cbZoom.Text = str + "%";
			}
			if (sbZoomout.Down)
			{
				mDown = false;
				MyCAD1.Zoom = MyCAD1.Zoom * 0.8;
				// Same placement as zoom in, but using the release point and the 0.8 factor.
				if (MyCAD1.Width <= ScrollBox1.Width)
				{
					MyCAD1.Left = (ScrollBox1.Width - MyCAD1.Width) / 2;
				}
				else
				{
					Temp = (int)Math.Round(ScrollBox1.Width / 2d - X * 0.8);
					if (Temp > 0)
					{
						MyCAD1.Left = 0;
					}
					else
					{
						MyCAD1.Left = Temp;
					}
				}
				if (MyCAD1.Height <= ScrollBox1.Height)
				{
					MyCAD1.Top = (ScrollBox1.Height - MyCAD1.Height) / 2;
				}
				else
				{
					Temp = (int)Math.Round(ScrollBox1.Height / 2d - Y * 0.8);
					if (Temp > 0)
					{
						MyCAD1.Top = 0;
					}
					else
					{
						MyCAD1.Top = Temp;
					}
				}
				J = Convert.ToInt64(Math.Round(MyCAD1.Zoom * 100));
				string? str;
				str = Convert.ToString(J);
				cbZoom.Text = str + "%";
			}
			RefreshMenu();
		}
		/// <summary>
		/// Rubber band for the zoom drag: drawing the previous rectangle again in XOR mode removes
		/// it, then the rectangle to the new pointer position is drawn.
		/// </summary>
		public void MyCAD1MouseMove(object Sender, TShiftState Shift, int X, int Y)
		{
			if (sbZoomin.Down || sbZoomout.Down)
			{
				if (mDown)
				{
					MyCAD1.Canvas.Rectangle(mOrg.X, mOrg.Y, mDes.X, mDes.Y);
					MyCAD1.Canvas.Brush.Style = TBrushStyle.bsClear;
					MyCAD1.Canvas.Pen.Mode = TPenMode.pmXor;
					MyCAD1.Canvas.Pen.Style = TPenStyle.psDot;
					MyCAD1.Canvas.Pen.Color = TColor.clRed;
					mDes.X = X;
					mDes.Y = Y;
					MyCAD1.Canvas.Rectangle(mOrg.X, mOrg.Y, mDes.X, mDes.Y);
				}
			}
		}
		/// <summary>
		/// Starts a zoom drag: the XOR pen is prepared, both corners are set to the press point and
		/// mDown is set. The canvas tool is switched to SpClose while zooming.
		/// </summary>
		public void MyCAD1MouseDown(object Sender, TMouseButton Button, TShiftState Shift, int X, int Y)
		{
			if (sbZoomin.Down || sbZoomout.Down)
			{
				MyCAD1.Canvas.Brush.Style = TBrushStyle.bsClear;
				MyCAD1.Canvas.Pen.Mode = TPenMode.pmXor;
				MyCAD1.Canvas.Pen.Style = TPenStyle.psDot;
				MyCAD1.Canvas.Pen.Color = TColor.clBlack;
				mOrg = Types.Point(X, Y);
				mDes = mOrg;
				mDown = true;
				MyCAD1.ShapeTool = CAD.TDrawTool.SpClose;
			}
		}
		/// <summary>
		/// Puts the selecting toolbar button down to match the canvas's return to the selecting
		/// tool.
		/// </summary>
		public void MyCAD1ActionToolToSelecting()
		{
			sbSelecting.Down = true;
		}
		/// <summary>
		/// Each tool button only sets the canvas's ShapeTool; the drawing behaviour of the tool
		/// lives in the canvas.
		/// </summary>
		public void sbLinkPointClick(object Sender)
		{
			MyCAD1.ShapeTool = CAD.TDrawTool.SpLinkPoint;
		}
		public void sbRemoveAPointClick(object Sender)
		{
			MyCAD1.ShapeTool = CAD.TDrawTool.SpPolylinePolygonPointRemoving;
		}
		public void sbAddAPointClick(object Sender)
		{
			MyCAD1.ShapeTool = CAD.TDrawTool.SpPolylinePolygonPointAdding;
		}
		public void sbImageClick(object Sender)
		{
			MyCAD1.ShapeTool = CAD.TDrawTool.SpImage;
		}
		public void sbElliArcClick(object Sender)
		{
			MyCAD1.ShapeTool = CAD.TDrawTool.SpElliArc;
		}
		public void sbTextClick(object Sender)
		{
			MyCAD1.ShapeTool = CAD.TDrawTool.SpText;
		}
		public void sbPolyBezierClick(object Sender)
		{
			MyCAD1.ShapeTool = CAD.TDrawTool.SpPolyBezier;
		}
		public void sbPolygonClick(object Sender)
		{
			MyCAD1.ShapeTool = CAD.TDrawTool.SpPolygon;
		}
		public void sbPolyLineClick(object Sender)
		{
			MyCAD1.ShapeTool = CAD.TDrawTool.SpPolyLine;
		}
		public void sbRectangleClick(object Sender)
		{
			MyCAD1.ShapeTool = CAD.TDrawTool.SpRectangle;
		}
		public void sbEllipseClick(object Sender)
		{
			MyCAD1.ShapeTool = CAD.TDrawTool.SpEllipse;
		}
		public void sbLineClick(object Sender)
		{
			MyCAD1.ShapeTool = CAD.TDrawTool.SpLine;
		}
		public void sbRotateSelectingClick(object Sender)
		{
			MyCAD1.ShapeTool = CAD.TDrawTool.SpRotateSelecting;
		}
		public void sbSelectingClick(object Sender)
		{
			MyCAD1.ShapeTool = CAD.TDrawTool.SpSelecting;
		}
		/// <summary>
		/// Maps the preset list by position: index 0 is 50%, 2 is 100% and 7 is 800%. Any other
		/// index, such as -1 for typed text, leaves Zoom as it is but still recentres.
		/// </summary>
		public void cbZoomChange(object Sender)
		{
			switch (cbZoom.ItemIndex)
			{
				case 0:
					MyCAD1.Zoom = 0.5;
					break;
				case 1:
					MyCAD1.Zoom = 0.75;
					break;
				case 2:
					MyCAD1.Zoom = 1;
					break;
				case 3:
					MyCAD1.Zoom = 1.1;
					break;
				case 4:
					MyCAD1.Zoom = 1.3;
					break;
				case 5:
					MyCAD1.Zoom = 2;
					break;
				case 6:
					MyCAD1.Zoom = 4;
					break;
				case 7:
					MyCAD1.Zoom = 8;
					break;
			}
			AdjustMyCAD();
		}
		/// <summary>
		/// Resizing the form or moving the splitter changes the scroll box, so the canvas is
		/// recentred.
		/// </summary>
		public void FormResize(object Sender)
		{
			AdjustMyCAD();
		}
		public void Splitter1Moved(object Sender)
		{
			AdjustMyCAD();
		}
		public void FormActivate(object Sender)
		{
			RefreshMenu();
		}
		/// <summary>
		/// Clears the coordinate labels and sets the snap check marks, then centres the canvas and
		/// loads the pen and brush defaults into the inspector.
		/// </summary>
		public void FormShow(object Sender)
		{
			lblLabelXY.Caption = "";
			lblLabelValue.Caption = "";
			OptionsSnapToGrid.Checked = true;
			OptionsSnapToShape.Checked = false;
			AdjustMyCAD();
			LoadProperty();
		}
		/// <summary>
		/// The status bar must have at least three panels: library file name without its folder,
		/// entry count and current shape name.
		/// </summary>
		internal void DisplayStatus()
		{
			StatusBar1.Panels![0]!.Text = "Library Name:" + SysUtils.ExtractFileName(mCurrentLibName);
			StatusBar1.Panels![1]!.Text = "Shapes Count:" + Convert.ToString(LibManager.cmbShapesCount);
			StatusBar1.Panels![2]!.Text = "Current Shape:" + mCurrentShapeName;
		}
		public void DrawListView()
		{
			var Bmp = new TBitmap();
			LibImageList.Clear();
			for (int I = 0; I < LibManager!.cmbShapesCount; I++)
			{
				string Temp = LibManager.GetCmbShapesNameByID(I);
				LibManager.GetCmbShapeImage(Temp, LibImageList.Width, Bmp, LibListView.Color);
				LibImageList.Add(Bmp, null);
			}
			Bmp.Free();
			LibListView.Clear();
			for (int I = 0; I < LibManager.cmbShapesCount; I++)
			{
				var Item = LibListView.Items.Add();
				string Temp = LibManager.GetCmbShapesNameByID(I);
				Item.Caption = Temp;
				Item.ImageIndex = I;
			}
		}
		/// <summary>
		/// Centres the canvas along each axis where it is smaller than the scroll box, otherwise
		/// pins that edge to 0: a 400-wide canvas in a 600-wide box gets Left = 100.
		/// </summary>
		public void AdjustMyCAD()
		{
			if (MyCAD1.Width > ScrollBox1.Width)
			{
				MyCAD1.Left = 0;
			}
			else
			{
				MyCAD1.Left = (ScrollBox1.Width - MyCAD1.Width) / 2;
			}
			if (MyCAD1.Height > ScrollBox1.Height)
			{
				MyCAD1.Top = 0;
			}
			else
			{
				MyCAD1.Top = (ScrollBox1.Height - MyCAD1.Height) / 2;
			}
		}
		/// <summary>
		/// Copy, cut, delete, group, ordering and flip need a selection; ungroup needs exactly one
		/// shape; the alignment actions need at least two; paste needs shapes in the canvas's
		/// memory; undo is re-enabled every time.
		/// </summary>
		public void RefreshMenu()
		{
			EditCopy!.Enabled = MyCAD1.GetSelectedShapesCount() > 0;
			EditCut!.Enabled = MyCAD1.GetSelectedShapesCount() > 0;
			EditPaste!.Enabled = MyCAD1.GetMemShapesCount() > 0;
			EditUndo!.Enabled = true;
			EditDelete!.Enabled = MyCAD1.GetSelectedShapesCount() > 0;
			EditGroup!.Enabled = MyCAD1.GetSelectedShapesCount() > 0;
			EditUngroup!.Enabled = MyCAD1.GetSelectedShapesCount() == 1;
			EditBringToFront!.Enabled = MyCAD1.GetSelectedShapesCount() > 0;
			EditSendToBack!.Enabled = MyCAD1.GetSelectedShapesCount() > 0;
			EditBringToFrontByStep!.Enabled = MyCAD1.GetSelectedShapesCount() > 0;
			EditSendToBackByStep!.Enabled = MyCAD1.GetSelectedShapesCount() > 0;
			EditFlipHorizontal!.Enabled = MyCAD1.GetSelectedShapesCount() > 0;
			EditFlipVertical!.Enabled = MyCAD1.GetSelectedShapesCount() > 0;
			AlignLeft!.Enabled = MyCAD1.GetSelectedShapesCount() > 1;
			AlignRight!.Enabled = AlignLeft.Enabled;
			AlignTop!.Enabled = AlignLeft.Enabled;
			AlignBottom!.Enabled = AlignLeft.Enabled;
			AlignHorizontalCenter!.Enabled = AlignLeft.Enabled;
			AlignVerticalCenter!.Enabled = AlignLeft.Enabled;
		}
		/// <summary>
		/// Loads the canvas's default pen and brush into the controls and hides every shape group
		/// box, matching the no-selection state.
		/// </summary>
		public void LoadProperty()
		{
			cbPenStyle.ItemIndex = Convert.ToInt32(MyCAD1.Pen.Style);
			clrPenColor.Selected = MyCAD1.Pen.Color;
			sePenWidth.Value = MyCAD1.Pen.Width;
			cbBrushStyle.ItemIndex = Convert.ToInt32(MyCAD1.Brush.Style);
			clrBrushColor.Selected = MyCAD1.Brush.Color;
			gbShare.Visible = false;
			gbLine.Visible = false;
			gbElliArc.Visible = false;
			gbText.Visible = false;
			gbImage.Visible = false;
		}
		/// <summary>
		/// Runs the class constructor of MainFrm.Units.MainFrm before TMainForm is first used.
		/// </summary>
		static TMainForm()
		{
			RuntimeHelpers.RunClassConstructor(typeof(MainFrm.Units.MainFrm).TypeHandle);
		}
		public TMainForm(System.ComponentModel.Component AOwner) : base(AOwner)
		{
		}
		/// <summary>
		/// Constructor exposed under the CreateNew identifier; the extra arguments go unchanged to
		/// the base form.
		/// </summary>
		[TIdentifier("CreateNew")]
		public TMainForm(System.ComponentModel.Component AOwner, [Optional, DefaultParameterValue(0)] int Dummy, [In, Optional, DefaultParameterValue(Elrevia.Vcl.WriterFlags.cmNormal)] Elrevia.Vcl.WriterFlags a) : base(AOwner, Dummy, a)
		{
		}
		/// <summary>
		/// Factory that creates TMainForm through either constructor; Instance holds one shared
		/// factory in a static field.
		/// </summary>
		[System.Runtime.InteropServices.ComVisibleAttribute(false), System.CLSCompliantAttribute(false)]
		public class MainFormFactory : Elrevia.Vcl.TForm.FormClassFactory
		{
			static new public MainFrm.TMainForm.MainFormFactory Instance = new MainFrm.TMainForm.MainFormFactory();
			/// <summary>
			/// Records the form type it creates and links to the base form factory as its parent.
			/// </summary>
			public MainFormFactory()
			{
				FInstanceTypeHandle = typeof(MainFrm.TMainForm).TypeHandle;
				FClassParent = Elrevia.Vcl.TForm.FormClassFactory.Instance;
			}
			static MainFormFactory()
			{
				// Runs TMainForm's static constructor, and through it the MainFrm unit's, before
				// the factory is used.
				RuntimeHelpers.RunClassConstructor(typeof(MainFrm.TMainForm).TypeHandle);
			}
			public override object CreateInstance(System.ComponentModel.Component AOwner)
			{
				var Temp = new MainFrm.TMainForm(AOwner);
				return Temp;
			}
			public override object CreateInstance(System.ComponentModel.Component AOwner, int Dummy, Elrevia.Vcl.WriterFlags a)
			{
				var Temp = new MainFrm.TMainForm(AOwner, Dummy, a);
				return Temp;
			}
		}
	}
}
