/*
 * Connects the main window of a vector drawing editor to a drawing canvas component, MyCAD1.
 * Inspector controls write their value into the selected shape, or into the canvas's own pen and
 * brush when nothing is selected, and then repaint. MyCAD1ShapeSelected, MyCAD1Click and
 * LoadProperty work the other way and fill those controls from the shape or canvas. Edit,
 * selection and layer commands call the canvas and then RefreshMenu or RefreshLayer to bring the
 * actions and layer tree back in step. File commands go through SaveEditingFile, which reads
 * EditingFileName and the canvas's Global_Changed flag before any work is dropped. Shape libraries
 * live in LibManagers, each shown as a tab with an icon list whose items are dragged onto the
 * canvas, while the zoom tools keep a rubber band in mDown, mOrg and mDes across the mouse
 * handlers.
 */
using System;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Vcl;
using System.ComponentModel;
using Elrevia.Vcl.Units;

namespace MainFrm {
	/// <summary>
	/// Main form: owns the designer-created controls and actions as public fields and holds the
	/// handlers they call, plus the few internal fields that carry state between handlers.
	/// </summary>
	[Elrevia.Delphi.TUnitName("MainFrm")]
	public class TMainForm : Elrevia.Vcl.TForm {
		/// <summary>
		/// Factory used to build this form by class. Its static constructor creates the single
		/// Instance and forces TMainForm's static constructor to run, which in turn runs the
		/// MainFrm.Units.MainFrm class constructor before any form exists.
		/// </summary>
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public class MainFormFactory : Elrevia.Vcl.TForm.FormClassFactory {
			public static MainFormFactory Instance;
			/// <summary>
			/// Records which type this factory builds and chains to the base form factory as its
			/// parent.
			/// </summary>
			public MainFormFactory() {
				FInstanceTypeHandle = typeof(TMainForm).TypeHandle;
				FClassParent = Elrevia.Vcl.TForm.FormClassFactory.Instance;
			}
			static MainFormFactory() {
				Instance = new MainFormFactory();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMainForm).TypeHandle);
			}
			/// <summary>
			/// Builds a form through the plain owner constructor.
			/// </summary>
			public override object CreateInstance(System.ComponentModel.Component AOwner) {
				object result = new TMainForm(AOwner);
				return result;
			}
			/// <summary>
			/// Builds a form through the CreateNew-style constructor, passing Dummy and flags
			/// through unchanged.
			/// </summary>
			public override object CreateInstance(System.ComponentModel.Component AOwner, [System.Runtime.InteropServices.DefaultParameterValue(0)] int Dummy, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.DefaultParameterValue(default(Elrevia.Vcl.WriterFlags))] Elrevia.Vcl.WriterFlags flags) {
				object result = new TMainForm(AOwner, Dummy, flags);
				return result;
			}
		}
		public TActionManager ActionManager1;
		public TActionMainMenuBar ActionMainMenuBar1;
		public TActionToolBar ActionToolBar1;
		public TAction FileNew;
		public TImageList ImageList1;
		public TPanel Panel1;
		public TStatusBar StatusBar1;
		public TSpeedButton sbRotateSelecting;
		public TSpeedButton sbLine;
		public TSpeedButton sbLinkLine;
		public TSpeedButton sbRuleLine;
		public TSpeedButton sbLinkPoint;
		public TSpeedButton sbPolyLine;
		public TSpeedButton sbAddAPoint;
		public TSpeedButton sbPolygon;
		public TSpeedButton sbRemoveAPoint;
		public TSpeedButton sbSelecting;
		public TSpeedButton sbEllipse;
		public TSpeedButton sbRectangle;
		public TSpeedButton sbElliArc;
		public TSpeedButton sbPolyBezier;
		public TSpeedButton sbText;
		public TSpeedButton sbImage;
		public TSpeedButton sbZoomIn;
		public TSpeedButton sbZoomOut;
		public TSpeedButton sbOrder;
		public TSpeedButton sbDrag;
		public TSpeedButton sbAbout;
		public TComboBox cbZoom;
		public TLabel lblLabelXY;
		public TLabel lblLabelValue;
		public TScrollBox ScrollBox1;
		public TSplitter Splitter1;
		public TPageControl pcWindows;
		public TTabSheet tsInspector;
		public TTabSheet tsLibrary;
		public CAD.DrawingCanvas MyCAD1;
		public TAction FileExit;
		public TAction FilePrint;
		public TAction FilePageSetup;
		public TAction FileImportDxf;
		public TAction EditCopy;
		public TAction EditCut;
		public TAction EditPaste;
		public TAction EditUndo;
		public TAction EditDelete;
		public TAction EditGroup;
		public TAction EditUngroup;
		public TAction EditSendToBack;
		public TAction EditBringToFront;
		public TAction EditSendToBackByStep;
		public TAction EditBringToFrontByStep;
		public TAction EditLock;
		public TAction EditUnlock;
		public TAction EditFlipHorizontal;
		public TAction EditFlipVertical;
		public TAction AlignLeft;
		public TAction AlignRight;
		public TAction AlignTop;
		public TAction AlignBottom;
		public TAction AlignHorizontalCenter;
		public TAction AlignVerticalCenter;
		public TTabSheet tsLayer;
		public TAction OptionsToggleGrid;
		public TAction OptionsLineGrid;
		public TAction OptionsPixelGrid;
		public TAction OptionsSnapToGrid;
		public TAction OptionsSnapToShape;
		public TAction OptionsTurboOption;
		public TAction ZoomZoomin;
		public TAction ZoomZoomout;
		public TAction ZoomNicefit;
		public TAction WindowsInspector;
		public TAction WindowsLibrary;
		public TAction WindowsLayer;
		public TAction HelpAbout;
		public TAction HelpOrder;
		public TAction HelpHome;
		public TAction SelectMoreShapes;
		public TAction SelectAllShapes;
		public TAction DeselectShape;
		public TAction SelectShape;
		public TAction LineLinkLine;
		public TAction Line;
		public TAction RuleLine;
		public TAction PolyLine;
		public TAction Polygon;
		public TAction Rectangle;
		public TAction Ellipse;
		public TAction Text;
		public TAction PolyBezier;
		public TAction ElliArc;
		public TOpenPictureDialog OpenPictureDialog1;
		public TPanel Panel2;
		public TTreeView tvLayer;
		public TSpeedButton sbNewLayer;
		public TSpeedButton sbDeleteLayer;
		public TSpeedButton sbShowHide;
		public TSpeedButton sbRefreshLayer;
		public TImageList ImageList2;
		public TFilePrintSetup FilePrintSetup;
		public TFileOpen FileOpen;
		public TFileSaveAs FileSaveAs;
		public TFileOpen FileLoadBlock;
		public TFileSaveAs FileExportWmf;
		public TFileSaveAs FileExportDxf;
		public TFileSaveAs FileExportBitmap;
		public TFileSaveAs FileExportJpeg;
		public TPopupMenu PopupMenu1;
		public TImageList ImageList3;
		public TPageControl pcLibrary;
		public TFileOpen FileOpenLib;
		public TMenuItem miClose;
		public TLabel lblPenStyle;
		public TComboBox cbPenStyle;
		public TLabel lblPenColor;
		public TColorBox clrPenColor;
		public TLabel lblPenWidth;
		public TSpinEdit sePenWidth;
		public TLabel lblBrushStyle;
		public TComboBox cbBrushStyle;
		public TLabel lblBrushColor;
		public TGroupBox GroupBox1;
		public TColorBox clrBrushColor;
		public TGroupBox gbShare;
		public TLabel lblAngle;
		public TEdit edtAngle;
		public TLabel lblInfo;
		public TEdit edtInfo;
		public TGroupBox gbLine;
		public TLabel lblArrowAngle;
		public TLabel lblArrowLength;
		public TLabel lblArrowOffset;
		public TLabel lblArrowStyle;
		public TEdit edtArrowAngle;
		public TEdit edtArrowLength;
		public TEdit edtArrowOffset;
		public TComboBox cbArrowStyle;
		public TCheckBox cbLock;
		public TCheckBox cbFlipHorizontal;
		public TCheckBox cbFlipVertical;
		public TGroupBox gbElliArc;
		public TComboBox cbArcMode;
		public TComboBox cbArcStyle;
		public TLabel lblArcMode;
		public TLabel lblArcStyle;
		public TGroupBox gbText;
		public TCheckBox cbIsBorder;
		public TCheckBox cbIsSolid;
		public TComboBox cbHAlignment;
		public TComboBox cbVAlignment;
		public TLabel lblHAlignment;
		public TLabel lblVAlignment;
		public TMemo Memo1;
		public TLabel lblLines;
		public TCheckBox cbWordWrap;
		public TGroupBox gbImage;
		public TCheckBox cbGrayscale;
		public TCheckBox cbBorder;
		public TCheckBox cbTransparent;
		public TSpinEdit seBrightness;
		public TSpinEdit seContrast;
		public TSpeedButton sbLoad;
		public TLabel lblBrightness;
		public TLabel lblContrast;
		public TGroupBox gbRectangle;
		public TColorBox clrColorBegin;
		public TColorBox clrColorEnd;
		public TComboBox cbGradient;
		public TLabel lblColorBegin;
		public TLabel lblColorEnd;
		public TLabel lblGradient;
		/// <summary>
		/// Set to true by a mouse press while a zoom button is down and cleared on mouse up; mouse
		/// moves only draw the rubber band while it is true.
		/// </summary>
		internal bool mDown;
		/// <summary>
		/// Corner where the zoom rubber band was pressed; mouse up also uses it to find the middle
		/// of the band.
		/// </summary>
		internal TPoint mOrg;
		/// <summary>
		/// Moving corner of the rubber band as last drawn, kept so the next mouse move can XOR over
		/// it and erase it.
		/// </summary>
		internal TPoint mDes;
		/// <summary>
		/// Path of the drawing being edited; "NoName.tcad" marks a drawing never saved, and both
		/// SaveEditingFile and FileOpenBeforeExecute test for that exact text.
		/// </summary>
		internal string EditingFileName;
		/// <summary>
		/// Tab and list view most recently built by LoadLibrary.
		/// </summary>
		internal TTabSheet ATabSheet;
		internal TListView AListView;
		/// <summary>
		/// Library that a drop onto the canvas takes shapes from; LoadLibrary sets it to the new
		/// library and TabSheetShow sets it to the library of the shown tab.
		/// </summary>
		internal CAD.TLibManager mLibManager;
		internal TListView mListView;
		/// <summary>
		/// One manager per open library, in load order; it is null until the first load, grows by
		/// one per load and shrinks in RemoveLibManager.
		/// </summary>
		internal CAD.TLibManager[] LibManagers;
		/// <summary>
		/// Makes sure the MainFrm.Units.MainFrm class constructor has run before this form class is
		/// used.
		/// </summary>
		static TMainForm() {
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MainFrm.Units.MainFrm).TypeHandle);
		}
		public TMainForm(System.ComponentModel.Component AOwner) : base(AOwner) {
		}
		/// <summary>
		/// CreateNew-style constructor, reached through the factory's second CreateInstance.
		/// </summary>
		[TIdentifier("CreateNew")]
		public TMainForm(System.ComponentModel.Component AOwner, [System.Runtime.InteropServices.DefaultParameterValue(0)] int Dummy, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.DefaultParameterValue(default(Elrevia.Vcl.WriterFlags))] Elrevia.Vcl.WriterFlags flags) : base(AOwner, Dummy, flags) {
		}
		/// <summary>
		/// ItemIndex is cast through byte to the enum, so the combo's item order has to match the
		/// enum's order; the same holds for every combo handler below.
		/// </summary>
		public void cbGradientChange(object Sender) {
			MyCAD1.GetSelectedShape().GradientStyle = (CAD.TGradientStyle)(byte)cbGradient.ItemIndex;
		}
		public void clrColorEndChange(object Sender) {
			MyCAD1.GetSelectedShape().ColorEnd = clrColorEnd.Selected;
		}
		public void clrColorBeginChange(object Sender) {
			MyCAD1.GetSelectedShape().ColorBegin = clrColorBegin.Selected;
			MyCAD1.Repaint();
		}
		/// <summary>
		/// Lets the user pick a picture and gives it to the selected shape by its id. The loaded
		/// bitmap is freed here once SetMyImage returns, and the form keeps no reference to it.
		/// </summary>
		public void sbLoadClick(object Sender) {
			if (OpenPictureDialog1.Execute()) {
				TBitmap MyBitmap = CAD.Units.CAD.LoadGraphicsFile(OpenPictureDialog1.FileName);
				MyCAD1.SetMyImage((int)MyCAD1.GetSelectedShape().ShapeId, MyBitmap);
				MyBitmap.Free();
			}
		}
		/// <summary>
		/// The image handlers cast the selection with as; they depend on gbImage being visible only
		/// when the selected shape is a TMyImage, since any other shape type makes the cast null.
		/// </summary>
		public void seContrastChange(object Sender) {
			(MyCAD1.GetSelectedShape() as CAD.TMyImage).Contrast = seContrast.Value;
			MyCAD1.Repaint();
		}
		public void seBrightnessChange(object Sender) {
			(MyCAD1.GetSelectedShape() as CAD.TMyImage).Brightness = seBrightness.Value;
			MyCAD1.Repaint();
		}
		public void cbGrayscaleClick(object Sender) {
			(MyCAD1.GetSelectedShape() as CAD.TMyImage).GrayScale = cbGrayscale.Checked;
			MyCAD1.Repaint();
		}
		public void cbTransparentClick(object Sender) {
			(MyCAD1.GetSelectedShape() as CAD.TMyImage).Transparent = cbTransparent.Checked;
			MyCAD1.Repaint();
		}
		public void cbBorderClick(object Sender) {
			(MyCAD1.GetSelectedShape() as CAD.TMyImage).Border = cbBorder.Checked;
			MyCAD1.Repaint();
		}
		/// <summary>
		/// Text handlers depend on gbText being shown only for TMyText selections, in the same way
		/// as the image handlers.
		/// </summary>
		public void cbWordWrapClick(object Sender) {
			(MyCAD1.GetSelectedShape() as CAD.TMyText).WordWrap = cbWordWrap.Checked;
			MyCAD1.Repaint();
		}
		/// <summary>
		/// The memo's lines reach the shape only when Enter (key code 13) is pressed; typing alone
		/// changes just the memo.
		/// </summary>
		public void Memo1KeyDown(object Sender, ref ushort Key, TShiftState Shift) {
			if (Key == 13) {
				(MyCAD1.GetSelectedShape() as CAD.TMyText).Lines.Assign(Memo1.Lines);
				MyCAD1.Repaint();
			}
		}
		public void cbVAlignmentChange(object Sender) {
			(MyCAD1.GetSelectedShape() as CAD.TMyText).VAlignment = (CAD.TVAlignment)(byte)cbVAlignment.ItemIndex;
			MyCAD1.Repaint();
		}
		public void cbHAlignmentChange(object Sender) {
			(MyCAD1.GetSelectedShape() as CAD.TMyText).HAlignment = (Elrevia.Vcl.TAlignment)(byte)cbHAlignment.ItemIndex;
			MyCAD1.Repaint();
		}
		public void cbIsSolidClick(object Sender) {
			(MyCAD1.GetSelectedShape() as CAD.TMyText).IsSolid = cbIsSolid.Checked;
			MyCAD1.Repaint();
		}
		public void cbIsBorderClick(object Sender) {
			(MyCAD1.GetSelectedShape() as CAD.TMyText).IsBorder = cbIsBorder.Checked;
			MyCAD1.Repaint();
		}
		public void cbArcStyleChange(object Sender) {
			(MyCAD1.GetSelectedShape() as CAD.TMyElliArc).ArcStyle = (CAD.TArcStyle)(byte)cbArcStyle.ItemIndex;
			MyCAD1.Repaint();
		}
		public void cbArcModeChange(object Sender) {
			(MyCAD1.GetSelectedShape() as CAD.TMyElliArc).ArcMode = (CAD.TArcMode)(byte)cbArcMode.ItemIndex;
			MyCAD1.Repaint();
		}
		/// <summary>
		/// Sets the flip flag on the single selected shape directly, whereas
		/// EditFlipVerticalExecute goes through the canvas's FlipVert.
		/// </summary>
		public void cbFlipVerticalClick(object Sender) {
			MyCAD1.GetSelectedShape().IsFlipVert = cbFlipVertical.Checked;
			MyCAD1.Repaint();
		}
		public void cbFlipHorizontalClick(object Sender) {
			MyCAD1.GetSelectedShape().IsFlipHorz = cbFlipHorizontal.Checked;
			MyCAD1.Repaint();
		}
		/// <summary>
		/// Locks or unlocks only the shape GetSelectedShape returns, while EditLockExecute walks
		/// every selected shape.
		/// </summary>
		public void cbLockClick(object Sender) {
			MyCAD1.GetSelectedShape().Locked = cbLock.Checked;
			MyCAD1.Repaint();
		}
		public void cbArrowStyleChange(object Sender) {
			(MyCAD1.GetSelectedShape() as CAD.TMyLine).ArrowStyle = (CAD.TArrowStyle)(byte)cbArrowStyle.ItemIndex;
			MyCAD1.Repaint();
		}
		/// <summary>
		/// The text is parsed only on Enter, but the canvas repaints on every key. StrToInt raises
		/// on text that is not an integer, and in an unchecked context the byte cast keeps the low
		/// 8 bits, so 300 would become 44.
		/// </summary>
		public void edtArrowOffsetKeyDown(object Sender, ref ushort Key, TShiftState Shift) {
			if (Key == 13) {
				(MyCAD1.GetSelectedShape() as CAD.TMyLine).ArrowOffset = (byte)SysUtils.StrToInt(edtArrowOffset.Text);
			}
			MyCAD1.Repaint();
		}
		public void edtArrowLengthKeyDown(object Sender, ref ushort Key, TShiftState Shift) {
			if (Key == 13) {
				(MyCAD1.GetSelectedShape() as CAD.TMyLine).ArrowLength = (byte)SysUtils.StrToInt(edtArrowLength.Text);
			}
			MyCAD1.Repaint();
		}
		public void edtInfoKeyDown(object Sender, ref ushort Key, TShiftState Shift) {
			if (Key == 13) {
				MyCAD1.GetSelectedShape().Info = edtInfo.Text;
			}
			MyCAD1.Repaint();
		}
		/// <summary>
		/// The box holds degrees and the shape stores radians: entering 30 gives 30 × π / 180 ≈
		/// 0.5236. MyCAD1ShapeSelected converts back and rounds to whole degrees.
		/// </summary>
		public void edtAngleKeyDown(object Sender, ref ushort Key, TShiftState Shift) {
			if (Key == 13) {
				MyCAD1.GetSelectedShape().Angle = checked((float)(SysUtils.StrToFloat(edtAngle.Text) * System.Math.PI / 180f));
			}
			MyCAD1.Repaint();
		}
		public void edtArrowAngleKeyDown(object Sender, ref ushort Key, TShiftState Shift) {
			if (Key == 13) {
				(MyCAD1.GetSelectedShape() as CAD.TMyLine).ArrowAngle = SysUtils.StrToInt(edtArrowAngle.Text);
			}
			MyCAD1.Repaint();
		}
		/// <summary>
		/// When nothing is selected the colour goes to the canvas's own brush, which is what
		/// MyCAD1Click and LoadProperty read back into the inspector.
		/// </summary>
		public void clrBrushColorChange(object Sender) {
			if (MyCAD1.GetSelectedShape() == null) {
				MyCAD1.Brush.Color = clrBrushColor.Selected;
			} else {
				MyCAD1.GetSelectedShape().Brush.Color = clrBrushColor.Selected;
			}
			MyCAD1.Repaint();
		}
		public void cbBrushStyleChange(object Sender) {
			if (MyCAD1.GetSelectedShape() == null) {
				MyCAD1.Brush.Style = (Elrevia.Vcl.TBrushStyle)(byte)cbBrushStyle.ItemIndex;
			} else {
				MyCAD1.GetSelectedShape().Brush.Style = (Elrevia.Vcl.TBrushStyle)(byte)cbBrushStyle.ItemIndex;
			}
			MyCAD1.Repaint();
		}
		/// <summary>
		/// A click that leaves no shape selected makes the inspector show the canvas's pen and
		/// brush and hides every shape-specific group box, as LoadProperty does.
		/// </summary>
		public void MyCAD1Click(object Sender) {
			if (MyCAD1.GetSelectedShape() == null) {
				cbPenStyle.ItemIndex = System.Convert.ToInt32(MyCAD1.Pen.Style);
				clrPenColor.Selected = MyCAD1.Pen.Color;
				sePenWidth.Value = (int)MyCAD1.Pen.Width;
				cbBrushStyle.ItemIndex = System.Convert.ToInt32(MyCAD1.Brush.Style);
				clrBrushColor.Selected = MyCAD1.Brush.Color;
				gbShare.Visible = false;
				gbLine.Visible = false;
				gbElliArc.Visible = false;
				gbText.Visible = false;
				gbImage.Visible = false;
				gbRectangle.Visible = false;
			}
		}
		/// <summary>
		/// Fills the inspector from the newly selected shape. Every type box is hidden first and
		/// the matching ones are then shown, so a box left over from the previous selection never
		/// stays up. The type tests are separate ifs, so a shape that passes several of them gets
		/// several boxes.
		/// </summary>
		public void MyCAD1ShapeSelected(CAD.TMyShape LastSelectedShape, CAD.TMyShape SelectedShape) {
			cbPenStyle.ItemIndex = System.Convert.ToInt32(SelectedShape.Pen.Style);
			clrPenColor.Selected = SelectedShape.Pen.Color;
			sePenWidth.Value = (int)SelectedShape.Pen.Width;
			cbBrushStyle.ItemIndex = System.Convert.ToInt32(SelectedShape.Brush.Style);
			clrBrushColor.Selected = SelectedShape.Brush.Color;
			gbShare.Visible = true;
			lblInfo.Visible = true;
			edtInfo.Visible = true;
			// Rule lines hide the Info editor even though the shared box is shown.
			if (SelectedShape is CAD.TMyRuleLine) {
				lblInfo.Visible = false;
				edtInfo.Visible = false;
			}
			// Radians to whole degrees: 0.5235987755982989 × 180 / π = 30, shown as "30". The
			// checked cast to long throws if the rounded value does not fit.
			edtAngle.Text = System.Convert.ToString(checked((long)System.Math.Round(SelectedShape.Angle * 180d / System.Math.PI)));
			edtInfo.Text = SelectedShape.Info;
			cbLock.Checked = SelectedShape.Locked;
			cbFlipHorizontal.Checked = SelectedShape.IsFlipHorz;
			cbFlipVertical.Checked = SelectedShape.IsFlipVert;
			gbLine.Visible = false;
			gbElliArc.Visible = false;
			gbText.Visible = false;
			gbImage.Visible = false;
			gbRectangle.Visible = false;
			// Polygons are kept out of the line box even when they pass the TMyLine test.
			if (SelectedShape is CAD.TMyLine && !(SelectedShape is CAD.TMyPolygon)) {
				gbLine.Visible = true;
				// The line, arc, text and image boxes are each moved to the same spot (Top 216,
				// Left 0), so they share one slot in the inspector.
				gbLine.Top = 216;
				gbLine.Left = 0;
				edtArrowAngle.Text = System.Convert.ToString(((CAD.TMyLine)SelectedShape).ArrowAngle);
				edtArrowLength.Text = System.Convert.ToString(((CAD.TMyLine)SelectedShape).ArrowLength);
				edtArrowOffset.Text = System.Convert.ToString(((CAD.TMyLine)SelectedShape).ArrowOffset);
				cbArrowStyle.ItemIndex = System.Convert.ToInt32(((CAD.TMyLine)SelectedShape).ArrowStyle);
			}
			if (SelectedShape is CAD.TMyElliArc) {
				gbElliArc.Visible = true;
				gbElliArc.Top = 216;
				gbElliArc.Left = 0;
				cbArcMode.ItemIndex = System.Convert.ToInt32(((CAD.TMyElliArc)SelectedShape).ArcMode);
				cbArcStyle.ItemIndex = System.Convert.ToInt32(((CAD.TMyElliArc)SelectedShape).ArcStyle);
			}
			if (SelectedShape is CAD.TMyText) {
				gbText.Visible = true;
				gbText.Top = 216;
				gbText.Left = 0;
				cbIsBorder.Checked = ((CAD.TMyText)SelectedShape).IsBorder;
				cbIsSolid.Checked = ((CAD.TMyText)SelectedShape).IsSolid;
				cbHAlignment.ItemIndex = System.Convert.ToInt32(((CAD.TMyText)SelectedShape).HAlignment);
				cbVAlignment.ItemIndex = System.Convert.ToInt32(((CAD.TMyText)SelectedShape).VAlignment);
				Memo1.Lines.Assign(((CAD.TMyText)SelectedShape).Lines);
			}
			if (SelectedShape is CAD.TMyImage) {
				gbImage.Visible = true;
				gbImage.Top = 216;
				gbImage.Left = 0;
				cbBorder.Checked = ((CAD.TMyImage)SelectedShape).Border;
				cbTransparent.Checked = ((CAD.TMyImage)SelectedShape).Transparent;
				cbGrayscale.Checked = ((CAD.TMyImage)SelectedShape).GrayScale;
				seBrightness.Value = ((CAD.TMyImage)SelectedShape).Brightness;
				seContrast.Value = ((CAD.TMyImage)SelectedShape).Contrast;
			}
			// Rectangles and the shapes built on them are filled with the gradient, edited below the type box.
			if (SelectedShape is CAD.TMyRectangle) {
				gbRectangle.Visible = true;
				clrColorBegin.Selected = SelectedShape.ColorBegin;
				clrColorEnd.Selected = SelectedShape.ColorEnd;
				cbGradient.ItemIndex = System.Convert.ToInt32(SelectedShape.GradientStyle);
			}
		}
		/// <summary>
		/// Like the brush handlers, this goes to the canvas pen when nothing is selected and to the
		/// selected shape's pen otherwise.
		/// </summary>
		public void sePenWidthChange(object Sender) {
			if (MyCAD1.GetSelectedShape() == null) {
				MyCAD1.Pen.Width = sePenWidth.Value;
			} else {
				MyCAD1.GetSelectedShape().Pen.Width = sePenWidth.Value;
			}
			MyCAD1.Repaint();
		}
		public void clrPenColorChange(object Sender) {
			if (MyCAD1.GetSelectedShape() == null) {
				MyCAD1.Pen.Color = clrPenColor.Selected;
			} else {
				MyCAD1.GetSelectedShape().Pen.Color = clrPenColor.Selected;
			}
			MyCAD1.Repaint();
		}
		public void cbPenStyleChange(object Sender) {
			if (MyCAD1.GetSelectedShape() == null) {
				MyCAD1.Pen.Style = (Elrevia.Vcl.TPenStyle)(byte)cbPenStyle.ItemIndex;
			} else {
				MyCAD1.GetSelectedShape().Pen.Style = (Elrevia.Vcl.TPenStyle)(byte)cbPenStyle.ItemIndex;
			}
			MyCAD1.Repaint();
		}
		/// <summary>
		/// Only list-view sources are handled. The dropped shape is named by the source list's
		/// selected item and taken from mLibManager, so the shown tab's library has to be the one
		/// set there; X and Y are the drop point on the canvas.
		/// </summary>
		public void MyCAD1DragDrop(object Sender, object Source, int X, int Y) {
			if (Source is TListView) {
				mListView = (TListView)Source;
				MyCAD1.AddUserDefineShapefromLib(mLibManager, mListView.Selected.Caption, X, Y, MyCAD1);
				RefreshMenu();
			}
		}
		/// <summary>
		/// Lets the drag cursor accept only items dragged from a library list view.
		/// </summary>
		public void MyCAD1DragOver(object Sender, object Source, int X, int Y, Elrevia.Vcl.TDragState State, ref bool Accept) {
			Accept = (Source is TListView);
		}
		/// <summary>
		/// Closes the active library tab. The loop looks for the manager whose file name contains
		/// the tab caption (Pos returns a 1-based position, or 0 when there is no match), and the
		/// last match wins. The manager is then freed and dropped from LibManagers before the tab
		/// page is freed, which also frees the list view and image list it owns.
		/// </summary>
		public void miCloseClick(object Sender) {
			int i;
			int FCurrent;
			FCurrent = -1;
			for (i = 0; i <= (LibManagers != null ? LibManagers.Length : 0) - 1; i++) {
				if (Elrevia.Delphi.Units.System.Pos(pcLibrary.ActivePage.Caption, LibManagers[i].LibFileName) > 0) {
					FCurrent = i;
				}
			}
			if (FCurrent > -1) {
				RemoveLibManager(FCurrent);
			}
			if (pcLibrary.ActivePage != null) {
				pcLibrary.ActivePage.Free();
			}
		}
		/// <summary>
		/// Frees each library manager; the tabs are owned by pcLibrary and go with the form.
		/// </summary>
		public void FormDestroy(object Sender) {
			int i;
			for (i = 0; i <= (LibManagers != null ? LibManagers.Length : 0) - 1; i++) {
				LibManagers[i].Free();
			}
		}
		/// <summary>
		/// Loads the chosen library only if the file exists, but switches to the Library page
		/// either way.
		/// </summary>
		public void FileOpenLibAccept(object Sender) {
			TOpenDialog myDlg = FileOpenLib.Dialog;
			if (SysUtils.FileExists(myDlg.FileName)) {
				LoadLibrary(myDlg.FileName);
			}
			pcWindows.ActivePage = tsLibrary;
		}
		/// <summary>
		/// The library open dialog starts in the executable's folder.
		/// </summary>
		public void FileOpenLibBeforeExecute(object Sender) {
			FileOpenLib.Dialog.InitialDir = SysUtils.ExtractFilePath(Elrevia.Vcl.Units.Forms.Application.ExeName);
		}
		/// <summary>
		/// Each export writes to the name picked in its dialog and reports success; none of them
		/// checks a result or updates EditingFileName.
		/// </summary>
		public void FileExportJpegAccept(object Sender) {
			string fName;
			TSaveDialog myDlg;
			myDlg = FileExportJpeg.Dialog;
			MyCAD1.SaveToJpg(myDlg.FileName);
			fName = myDlg.FileName;
			Dialogs.ShowMessage("MyCAD1 has been saved to " + fName);
		}
		public void FileExportBitmapAccept(object Sender) {
			string fName;
			TSaveDialog myDlg;
			myDlg = FileExportBitmap.Dialog;
			MyCAD1.SaveToBmp(myDlg.FileName);
			fName = myDlg.FileName;
			Dialogs.ShowMessage("MyCAD1 has been saved to " + fName);
		}
		public void FileExportDxfAccept(object Sender) {
			string fName;
			TSaveDialog myDlg = FileExportDxf.Dialog;
			MyCAD1.SaveToDxf(myDlg.FileName);
			fName = myDlg.FileName;
			Dialogs.ShowMessage("MyCAD1 has been saved to " + fName);
		}
		public void FileExportWmfAccept(object Sender) {
			string fName;
			TSaveDialog myDlg = FileExportWmf.Dialog;
			MyCAD1.SaveToWmf(myDlg.FileName);
			fName = myDlg.FileName;
			Dialogs.ShowMessage("MyCAD1 has been saved to " + fName);
		}
		/// <summary>
		/// Merges the chosen drawing into the current one as a block, using the Import layer mode.
		/// </summary>
		public void FileLoadBlockAccept(object Sender) {
			TOpenDialog myDlg = FileLoadBlock.Dialog;
			if (SysUtils.FileExists(myDlg.FileName)) {
				MyCAD1.AddBlockfromTCADFile(myDlg.FileName, CAD.TBlockLayerMode.Import);
			}
		}
		/// <summary>
		/// Block files are looked for in the Blocks subfolder next to the executable.
		/// </summary>
		public void FileLoadBlockBeforeExecute(object Sender) {
			FileLoadBlock.Dialog.InitialDir = SysUtils.ExtractFilePath(Elrevia.Vcl.Units.Forms.Application.ExeName) + "Blocks\\";
		}
		/// <summary>
		/// The message appears only when SaveToFile returns true; EditingFileName is left as it
		/// was.
		/// </summary>
		public void FileSaveAsAccept(object Sender) {
			string fName;
			TSaveDialog myDlg = FileSaveAs.Dialog;
			if (MyCAD1.SaveToFile(myDlg.FileName)) {
				fName = myDlg.FileName;
				Dialogs.ShowMessage("MyCAD1 has been saved to " + fName);
			}
		}
		/// <summary>
		/// Closing first runs FormCloseQuery; closing the main form ends the application, and a
		/// Cancel at the save prompt keeps it running.
		/// </summary>
		public void FileExitExecute(object Sender) {
			Close();
		}
		/// <summary>
		/// The open dialog starts in the folder of the current drawing, or in the executable's
		/// folder while the drawing still has the "NoName.tcad" name.
		/// </summary>
		public void FileOpenBeforeExecute(object Sender) {
			if (string.CompareOrdinal(EditingFileName, "NoName.tcad") != 0) {
				FileOpen.Dialog.InitialDir = SysUtils.ExtractFilePath(EditingFileName);
			} else {
				FileOpen.Dialog.InitialDir = SysUtils.ExtractFilePath(Elrevia.Vcl.Units.Forms.Application.ExeName);
			}
		}
		/// <summary>
		/// SaveEditingFile runs first, so a Cancel at its prompt stops the open. A file is loaded
		/// only if it exists and the canvas accepts its format. Only after a good load is the zoom
		/// combo set to index 2 (the 100% entry in cbZoomChange), the canvas recentred, the layer
		/// tree rebuilt and the new name stored.
		/// </summary>
		public void FileOpenAccept(object Sender) {
			if (SaveEditingFile()) {
				TOpenDialog myDlg = FileOpen.Dialog;
				if (SysUtils.FileExists(myDlg.FileName)) {
					if (MyCAD1.IsTCADFile(myDlg.FileName)) {
						if (!MyCAD1.LoadFromFile(myDlg.FileName)) {
							Dialogs.ShowMessage("Error when read file");
						} else {
							cbZoom.ItemIndex = 2;
							AdjustMyCAD();
							RefreshLayer();
							EditingFileName = FileOpen.Dialog.FileName;
						}
					} else {
						Dialogs.ShowMessage(myDlg.FileName + "is not a TCAD format file");
					}
				}
			}
		}
		/// <summary>
		/// Only shows a fixed message; no DXF is read.
		/// </summary>
		public void FileImportDxfExecute(object Sender) {
			Dialogs.ShowMessage("http://www.vendor.example");
		}
		/// <summary>
		/// MessageDlg returns 6 (mrYes) for Yes; No and Cancel both leave the drawing as it is.
		/// SaveEditingFile can then prompt a second time about unsaved changes. The selection is
		/// cleared before the undo data and shapes are removed, and Global_Changed is reset so
		/// closing the empty drawing does not prompt.
		/// </summary>
		public void FileNewExecute(object Sender) {
			if (Dialogs.MessageDlg("Begin a new drawing?", TMsgDlgType.mtConfirmation, TMsgDlgButtons.mbYes | TMsgDlgButtons.mbNo | TMsgDlgButtons.mbCancel, 0) == 6) {
				if (SaveEditingFile()) {
					MyCAD1.DeSelectedAllShapesByCode();
					MyCAD1.ClearAllUndoStuff();
					MyCAD1.DeleteAllShapes();
					MyCAD1.Global_Changed = false;
				}
			}
		}
		/// <summary>
		/// Blocks closing only when there are unsaved changes and the user picks Cancel at the save
		/// prompt.
		/// </summary>
		public void FormCloseQuery(object Sender, ref bool CanClose) {
			if (MyCAD1.Global_Changed && !SaveEditingFile()) {
				CanClose = false;
			}
		}
		public void OptionsTurboOptionExecute(object Sender) {
			TurboOptionFrm.Units.TurboOptionFrm.TurboOptionForm.ShowModal();
		}
		/// <summary>
		/// Renders the drawing into the preview form's bitmap at scale 1, sets the preview to the
		/// same scale, positions it and shows it modally.
		/// </summary>
		public void FilePrintExecute(object Sender) {
			MyCAD1.PrintPreview(new int[] { }, PrintPreviewFrm.Units.PrintPreviewFrm.PrintPreviewForm.Image1.Picture.Bitmap, 1);
			PrintPreviewFrm.Units.PrintPreviewFrm.PrintPreviewForm.TheScale = 1;
			PrintPreviewFrm.Units.PrintPreviewFrm.PrintPreviewForm.AdjustPosition();
			PrintPreviewFrm.Units.PrintPreviewFrm.PrintPreviewForm.ShowModal();
		}
		public void FilePageSetupExecute(object Sender) {
			PageSetupFrm.Units.PageSetupFrm.PageSetupForm.ShowModal();
		}
		/// <summary>
		/// An empty new name reverts to the old text. The canvas is then given the new name and the
		/// node's current (old) text, so it can find the layer by its old name.
		/// </summary>
		public void tvLayerEdited(object Sender, TTreeNode Node, ref string S) {
			if (string.IsNullOrEmpty(S)) {
				S = Node.Text;
			}
			MyCAD1.SetLayerNameByName(S, Node.Text);
		}
		/// <summary>
		/// Runs whenever a node is drawn; when the drawn node is selected, the canvas's current
		/// layer becomes the layer at that node's position, so tree index and layer number must
		/// line up.
		/// </summary>
		public void tvLayerAdvancedCustomDrawItem(Elrevia.Vcl.TCustomTreeView Sender, Elrevia.Vcl.TTreeNode Node, Elrevia.Vcl.TCustomDrawState State, Elrevia.Vcl.TCustomDrawStage Stage, ref bool PaintImages, ref bool DefaultDraw) {
			if ((State & TCustomDrawState.cdsSelected) != 0) {
				MyCAD1.CurrentLayerId = MyCAD1.GetLayerIdByNo(Node.Index);
			}
		}
		public void sbRefreshLayerClick(object Sender) {
			RefreshLayer();
		}
		/// <summary>
		/// Toggles the visibility of the selected layer and rebuilds the tree so its eye icon
		/// (image 0 shown, 1 hidden) updates.
		/// </summary>
		public void sbShowHideClick(object Sender) {
			int FCurrentLayerId;
			FCurrentLayerId = MyCAD1.GetLayerIdByNo(tvLayer.Selected.Index);
			if (FCurrentLayerId > -1) {
				if (MyCAD1.IsVisibleLayerByID(FCurrentLayerId)) {
					MyCAD1.InVisibleLayerByID(FCurrentLayerId);
				} else {
					MyCAD1.VisibleLayerByID(FCurrentLayerId);
				}
				RefreshLayer();
			}
		}
		/// <summary>
		/// Shows an hourglass while the selected layer is deleted and the tree rebuilt, then
		/// restores the default cursor.
		/// </summary>
		public void sbDeleteLayerClick(object Sender) {
			int CurrentLayerId;
			Elrevia.Vcl.Units.Forms.Screen.Cursor = TCursor.crHourGlass;
			if (tvLayer.Selected.Index > -1) {
				CurrentLayerId = MyCAD1.GetLayerIdByNo(tvLayer.Selected.Index);
				MyCAD1.DeleteLayerByID(CurrentLayerId);
				RefreshLayer();
			}
			Elrevia.Vcl.Units.Forms.Screen.Cursor = TCursor.crDefault;
		}
		/// <summary>
		/// Names the new layer after the next free id: a highest id of 3 gives "Layer4".
		/// </summary>
		public void sbNewLayerClick(object Sender) {
			int FMaxLayerId;
			FMaxLayerId = MyCAD1.GetMaxLayerId() + 1;
			MyCAD1.NewLayer("Layer" + System.Convert.ToString(FMaxLayerId), true);
			RefreshLayer();
		}
		/// <summary>
		/// Runs after the canvas adds a shape. Only a shape whose class name is exactly "TMyImage"
		/// prompts for a picture, so subclasses do not; if the dialog is cancelled the image shape
		/// stays without a bitmap.
		/// </summary>
		public void MyCAD1ShapeAdded(ref CAD.TMyShape AShape, int ShapeCount) {
			if (string.CompareOrdinal(CAD.TMyShape.ClassName((object)Elrevia.Delphi.TObjectHelper.ClassType(AShape) as CAD.TMyShape.ShapeClassRef), "TMyImage") == 0) {
				if (OpenPictureDialog1.Execute()) {
					TBitmap MyBitmap = CAD.Units.CAD.LoadGraphicsFile(OpenPictureDialog1.FileName);
					MyCAD1.SetMyImage((int)AShape.ShapeId, MyBitmap);
					MyBitmap.Free();
				}
			}
		}
		/// <summary>
		/// Each of these demo commands adds one named shape at fixed points, at most once, because
		/// an existing shape with that name skips the add. The float argument is the rotation in
		/// radians, 0 here.
		/// </summary>
		public void ElliArcExecute(object Sender) {
			if (MyCAD1.GetShapeByName("ElliArc") == null) {
				MyCAD1.AddShapeByCode(MyCAD1, CAD.TDrawTool.SpElliArc, "ElliArc", new CAD.TMyPoint[] {
					CAD.Units.CAD.MyPoint(330, 211),
					CAD.Units.CAD.MyPoint(380, 211),
					CAD.Units.CAD.MyPoint(380, 270)
				}, 0.0f, "");
			}
			RefreshMenu();
		}
		public void PolyBezierExecute(object Sender) {
			if (MyCAD1.GetShapeByName("PolyBezier") == null) {
				MyCAD1.AddShapeByCode(MyCAD1, CAD.TDrawTool.SpPolyBezier, "PolyBezier", new CAD.TMyPoint[] {
					CAD.Units.CAD.MyPoint(100, 100),
					CAD.Units.CAD.MyPoint(123, 211),
					CAD.Units.CAD.MyPoint(380, 270),
					CAD.Units.CAD.MyPoint(420, 270)
				}, 0.0f, "");
			}
			RefreshMenu();
		}
		/// <summary>
		/// 0.5235987755982989 is π / 6, a 30° rotation, which matches the shape's text.
		/// </summary>
		public void TextExecute(object Sender) {
			if (MyCAD1.GetShapeByName("Text") == null) {
				MyCAD1.AddShapeByCode(MyCAD1, CAD.TDrawTool.SpText, "Text", new CAD.TMyPoint[] {
					CAD.Units.CAD.MyPoint(130, 140),
					CAD.Units.CAD.MyPoint(200, 140),
					CAD.Units.CAD.MyPoint(200, 180),
					CAD.Units.CAD.MyPoint(130, 180)
				}, 0.5235987755982989, "Text,rotated 30.");
			}
			RefreshMenu();
		}
		public void EllipseExecute(object Sender) {
			if (MyCAD1.GetShapeByName("Ellipse") == null) {
				MyCAD1.AddShapeByCode(MyCAD1, CAD.TDrawTool.SpEllipse, "Ellipse", new CAD.TMyPoint[] {
					CAD.Units.CAD.MyPoint(380, 261),
					CAD.Units.CAD.MyPoint(430, 261),
					CAD.Units.CAD.MyPoint(430, 320),
					CAD.Units.CAD.MyPoint(380, 320)
				}, 0f, "");
			}
			RefreshMenu();
		}
		/// <summary>
		/// The rectangle is also added rotated by π / 6, that is 30°.
		/// </summary>
		public void RectangleExecute(object Sender) {
			if (MyCAD1.GetShapeByName("Rectangle") == null) {
				MyCAD1.AddShapeByCode(MyCAD1, CAD.TDrawTool.SpRectangle, "Rectangle", new CAD.TMyPoint[] {
					CAD.Units.CAD.MyPoint(290, 211),
					CAD.Units.CAD.MyPoint(380, 211),
					CAD.Units.CAD.MyPoint(380, 270),
					CAD.Units.CAD.MyPoint(290, 270)
				}, 0.5235987755982989, "");
			}
			RefreshMenu();
		}
		/// <summary>
		/// Points are built before the name check, unlike in the other demo commands, and are
		/// unused when a "Polygon" shape already exists.
		/// </summary>
		public void PolygonExecute(object Sender) {
			CAD.TMyPoint[] tmp = new CAD.TMyPoint[4];
			tmp[0] = CAD.Units.CAD.MyPoint(390, 11);
			tmp[1] = CAD.Units.CAD.MyPoint(380, 70);
			tmp[2] = CAD.Units.CAD.MyPoint(210, 10);
			tmp[3] = CAD.Units.CAD.MyPoint(110, 190);
			if (MyCAD1.GetShapeByName("Polygon") == null) {
				MyCAD1.AddShapeByCode(MyCAD1, CAD.TDrawTool.SpPolygon, "Polygon", tmp, 0f, "");
			}
			RefreshMenu();
		}
		public void PolyLineExecute(object Sender) {
			if (MyCAD1.GetShapeByName("PolyLine") == null) {
				MyCAD1.AddShapeByCode(MyCAD1, CAD.TDrawTool.SpPolyLine, "PolyLine", new CAD.TMyPoint[] {
					CAD.Units.CAD.MyPoint(90, 11),
					CAD.Units.CAD.MyPoint(80, 70),
					CAD.Units.CAD.MyPoint(110, 120),
					CAD.Units.CAD.MyPoint(10, 120)
				}, 0f, "");
			}
			RefreshMenu();
		}
		/// <summary>
		/// A rule line takes just two points, its two ends.
		/// </summary>
		public void RuleLineExecute(object Sender) {
			if (MyCAD1.GetShapeByName("RuleLine") == null) {
				MyCAD1.AddShapeByCode(MyCAD1, CAD.TDrawTool.SpRuleLine, "RuleLine", new CAD.TMyPoint[] {
					CAD.Units.CAD.MyPoint(131, 41),
					CAD.Units.CAD.MyPoint(140, 150)
				}, 0f, "");
			}
			RefreshMenu();
		}
		public void LineExecute(object Sender) {
			if (MyCAD1.GetShapeByName("Line") == null) {
				MyCAD1.AddShapeByCode(MyCAD1, CAD.TDrawTool.SpLine, "Line", new CAD.TMyPoint[] {
					CAD.Units.CAD.MyPoint(13, 4),
					CAD.Units.CAD.MyPoint(40, 50)
				}, 0f, "");
			}
			RefreshMenu();
		}
		public void LineLinkLineExecute(object Sender) {
			if (MyCAD1.GetShapeByName("LineLinkLine") == null) {
				MyCAD1.AddShapeByCode(MyCAD1, CAD.TDrawTool.SpLineLinkLine, "LineLinkLine", new CAD.TMyPoint[] {
					CAD.Units.CAD.MyPoint(96, 146),
					CAD.Units.CAD.MyPoint(104, 146),
					CAD.Units.CAD.MyPoint(104, 154),
					CAD.Units.CAD.MyPoint(96, 154)
				}, 0f, "");
			}
			RefreshMenu();
		}
		/// <summary>
		/// Every selection command ends with RefreshMenu so the edit actions follow the new
		/// selection count.
		/// </summary>
		public void DeselectShapeExecute(object Sender) {
			MyCAD1.DeSelectedAllShapesByCode();
			RefreshMenu();
		}
		public void SelectAllShapesExecute(object Sender) {
			MyCAD1.SelectAllShapes();
			RefreshMenu();
		}
		/// <summary>
		/// These two pass fixed arguments straight to the canvas and do not refresh the menu.
		/// </summary>
		public void SelectMoreShapesExecute(object Sender) {
			MyCAD1.SelectShapeByCode(2, false);
		}
		public void SelectShapeExecute(object Sender) {
			MyCAD1.SelectShapeByCode(1, true);
		}
		/// <summary>
		/// Refreshes the actions whenever the form gets focus back, for example after a modal
		/// dialog closes.
		/// </summary>
		public void FormActivate(object Sender) {
			RefreshMenu();
		}
		public void EditFlipVerticalExecute(object Sender) {
			MyCAD1.FlipVert(MyCAD1.GetSelectedShape());
			RefreshMenu();
		}
		public void EditFlipHorizontalExecute(object Sender) {
			MyCAD1.FlipHoriz(MyCAD1.GetSelectedShape());
			RefreshMenu();
		}
		/// <summary>
		/// lastIndex comes from the first GetSelectedShapes call, while each pass calls it again;
		/// null entries are skipped. The canvas is invalidated and the menu refreshed once per
		/// shape.
		/// </summary>
		public void EditUnlockExecute(object Sender) {
			int i;
			CAD.TMyShape[] selectedShapes = MyCAD1.GetSelectedShapes();
			int lastIndex = (selectedShapes != null ? selectedShapes.Length : 0) - 1;
			for (i = 0; i <= lastIndex; i++) {
				if (MyCAD1.GetSelectedShapes()[i] != null) {
					MyCAD1.LockUnLockforShapes(MyCAD1.GetSelectedShapes()[i], false);
					MyCAD1.Invalidate();
					RefreshMenu();
				}
			}
		}
		/// <summary>
		/// Mirrors EditUnlockExecute with true to lock each selected shape.
		/// </summary>
		public void EditLockExecute(object Sender) {
			int i;
			CAD.TMyShape[] selectedShapes = MyCAD1.GetSelectedShapes();
			int lastIndex = (selectedShapes != null ? selectedShapes.Length : 0) - 1;
			for (i = 0; i <= lastIndex; i++) {
				if (MyCAD1.GetSelectedShapes()[i] != null) {
					MyCAD1.LockUnLockforShapes(MyCAD1.GetSelectedShapes()[i], true);
					MyCAD1.Invalidate();
					RefreshMenu();
				}
			}
		}
		/// <summary>
		/// The z-order commands act on the shape GetSelectedShape returns; RefreshMenu only enables
		/// them when at least one shape is selected.
		/// </summary>
		public void EditBringToFrontByStepExecute(object Sender) {
			MyCAD1.BringToFrontByStep(MyCAD1.GetSelectedShape(), true);
			RefreshMenu();
		}
		public void EditSendToBackByStepExecute(object Sender) {
			MyCAD1.SendToBackByStep(MyCAD1.GetSelectedShape(), true);
			RefreshMenu();
		}
		public void EditBringToFrontExecute(object Sender) {
			MyCAD1.BringToFront(MyCAD1.GetSelectedShape(), true);
			RefreshMenu();
		}
		public void EditSendToBackExecute(object Sender) {
			MyCAD1.SendToBack(MyCAD1.GetSelectedShape(), true);
			RefreshMenu();
		}
		/// <summary>
		/// Ungrouping needs exactly one selected shape; zero or several give a message, matching
		/// the rule RefreshMenu uses for this action.
		/// </summary>
		public void EditUngroupExecute(object Sender) {
			if (MyCAD1.GetSelectedShapesCount() == 1) {
				MyCAD1.UnGroupShape(MyCAD1.GetSelectedShape(), true);
			} else {
				Dialogs.ShowMessage("No shape selected or more shapes selected!");
			}
			RefreshMenu();
		}
		public void EditGroupExecute(object Sender) {
			MyCAD1.GroupWorkingShape();
			RefreshMenu();
		}
		/// <summary>
		/// PopFromUndoRedoShapeList returns -1 when there is nothing left to undo, which disables
		/// the action; RefreshMenu turns it back on at its next call.
		/// </summary>
		public void EditUndoExecute(object Sender) {
			if (MyCAD1.PopFromUndoRedoShapeList() == -1) {
				EditUndo.Enabled = false;
			} else {
				EditUndo.Enabled = true;
			}
		}
		public void EditDeleteExecute(object Sender) {
			MyCAD1.DeleteSelectedShapes();
			RefreshMenu();
		}
		public void EditPasteExecute(object Sender) {
			MyCAD1.Paste();
			RefreshMenu();
		}
		public void EditCutExecute(object Sender) {
			MyCAD1.Cut();
			RefreshMenu();
		}
		public void EditCopyExecute(object Sender) {
			MyCAD1.Copy();
			RefreshMenu();
		}
		/// <summary>
		/// Alignment commands call the canvas directly; RefreshMenu enables them only when two or
		/// more shapes are selected.
		/// </summary>
		public void AlignVerticalCenterExecute(object Sender) {
			MyCAD1.AlignVerticalCenter();
		}
		public void AlignHorizontalCenterExecute(object Sender) {
			MyCAD1.AlignHorizontalCenter();
		}
		public void AlignBottomExecute(object Sender) {
			MyCAD1.AlignBottom();
		}
		public void AlignTopExecute(object Sender) {
			MyCAD1.AlignTop();
		}
		public void AlignRightExecute(object Sender) {
			MyCAD1.AlignRight();
		}
		public void AlignLeftExecute(object Sender) {
			MyCAD1.AlignLeft();
		}
		/// <summary>
		/// The canvas flag and the action's check mark are flipped separately, so they match only
		/// as long as they matched before; FormShow starts the marks with snap to grid on and snap
		/// to shape off.
		/// </summary>
		public void OptionsSnapToShapeExecute(object Sender) {
			MyCAD1.SnapShape = !MyCAD1.SnapShape;
			OptionsSnapToShape.Checked = !OptionsSnapToShape.Checked;
		}
		public void OptionsSnapToGridExecute(object Sender) {
			MyCAD1.Snap = !MyCAD1.Snap;
			OptionsSnapToGrid.Checked = !OptionsSnapToGrid.Checked;
		}
		/// <summary>
		/// Grid changes only invalidate the canvas so it redraws with the new grid.
		/// </summary>
		public void OptionsPixelGridExecute(object Sender) {
			MyCAD1.GridOperation.GridType = CAD.TGridType.gPixel;
			MyCAD1.Invalidate();
		}
		public void OptionsLineGridExecute(object Sender) {
			MyCAD1.GridOperation.GridType = CAD.TGridType.gLine;
			MyCAD1.Invalidate();
		}
		public void OptionsToggleGridExecute(object Sender) {
			MyCAD1.GridOperation.GridShow = !MyCAD1.GridOperation.GridShow;
			MyCAD1.Invalidate();
		}
		/// <summary>
		/// Width / Zoom is taken as the canvas size at 100%, and each ratio says how far that size
		/// can grow to fill the scroll box. The smaller ratio is used so both directions fit: a
		/// 800×600 box and a 1600×1000 canvas at zoom 2 give a base of 800×500, H 1.0 and V 1.2, so
		/// the zoom becomes 1.0 and the combo shows "100%".
		/// </summary>
		public void ZoomNicefitExecute(object Sender) {
			double HZoom;
			double VZoom;
			HZoom = ScrollBox1.Width / (MyCAD1.Width / MyCAD1.Zoom);
			VZoom = ScrollBox1.Height / (MyCAD1.Height / MyCAD1.Zoom);
			if (HZoom < VZoom) {
				MyCAD1.Zoom = HZoom;
			} else {
				MyCAD1.Zoom = VZoom;
			}
			AdjustMyCAD();
			cbZoom.Text = System.Convert.ToString(System.Math.Round(MyCAD1.Zoom * 100)) + "%";
		}
		/// <summary>
		/// Halves the zoom only while the result stays above 0.01, so a zoom of 0.015 is left as it
		/// is.
		/// </summary>
		public void ZoomZoomoutExecute(object Sender) {
			if (MyCAD1.Zoom / 2 > 0.01) {
				MyCAD1.Zoom = MyCAD1.Zoom / 2;
				cbZoom.Text = System.Convert.ToString(System.Math.Round(MyCAD1.Zoom * 100)) + "%";
				AdjustMyCAD();
			}
		}
		/// <summary>
		/// Doubles the zoom only while the result stays below 100, that is 10000%.
		/// </summary>
		public void ZoomZoominExecute(object Sender) {
			if (MyCAD1.Zoom * 2 < 100) {
				MyCAD1.Zoom = MyCAD1.Zoom * 2;
				cbZoom.Text = System.Convert.ToString(System.Math.Round(MyCAD1.Zoom * 100)) + "%";
				AdjustMyCAD();
			}
		}
		public void WindowsLayerExecute(object Sender) {
			pcWindows.ActivePage = tsLayer;
		}
		public void WindowsLibraryExecute(object Sender) {
			pcWindows.ActivePage = tsLibrary;
		}
		public void WindowsInspectorExecute(object Sender) {
			pcWindows.ActivePage = tsInspector;
		}
		/// <summary>
		/// Opens a web page in the default handler through ShellExecute; 5 is the show-window
		/// value.
		/// </summary>
		public void HelpOrderExecute(object Sender) {
			Elrevia.Vcl.Units.ShellAPI.ShellExecute(Elrevia.Vcl.Units.Forms.Application.Handle, "open", "http://www.vendor.example/html/buynow.htm", "", "", 5);
		}
		public void HelpAboutExecute(object Sender) {
			AboutFrm.Units.AboutFrm.AboutForm.ShowModal();
		}
		public void HelpHomeExecute(object Sender) {
			Elrevia.Vcl.Units.ShellAPI.ShellExecute(Elrevia.Vcl.Units.Forms.Application.Handle, "open", "http://www.vendor.example", "", "", 5);
		}
		public void sbOrderClick(object Sender) {
			Elrevia.Vcl.Units.ShellAPI.ShellExecute(Elrevia.Vcl.Units.Forms.Application.Handle, "open", "http://www.vendor.example/html/buynow.htm", "", "", 5);
		}
		public void sbAboutClick(object Sender) {
			AboutFrm.Units.AboutFrm.AboutForm.ShowModal();
		}
		public void sbDragClick(object Sender) {
			Dialogs.ShowMessage("http://www.vendor.example");
		}
		/// <summary>
		/// Recentres the canvas after the splitter changes the scroll box size.
		/// </summary>
		public void Splitter1Moved(object Sender) {
			AdjustMyCAD();
		}
		/// <summary>
		/// Each tool button only sets the canvas's drawing tool; the canvas then reads mouse input
		/// by that tool. Note that sbLinkPoint selects SpLineLinkLine and sbLinkLine selects
		/// SpLinkLine.
		/// </summary>
		public void sbRemoveAPointClick(object Sender) {
			MyCAD1.ShapeTool = CAD.TDrawTool.SpPolylinePolygonPointRemoving;
		}
		public void sbRuleLineClick(object Sender) {
			MyCAD1.ShapeTool = CAD.TDrawTool.SpRuleLine;
		}
		public void sbImageClick(object Sender) {
			MyCAD1.ShapeTool = CAD.TDrawTool.SpImage;
		}
		public void sbPolyBezierClick(object Sender) {
			MyCAD1.ShapeTool = CAD.TDrawTool.SpPolyBezier;
		}
		public void sbRectangleClick(object Sender) {
			MyCAD1.ShapeTool = CAD.TDrawTool.SpRectangle;
		}
		public void sbAddAPointClick(object Sender) {
			MyCAD1.ShapeTool = CAD.TDrawTool.SpPolylinePolygonPointAdding;
		}
		public void sbLinkPointClick(object Sender) {
			MyCAD1.ShapeTool = CAD.TDrawTool.SpLineLinkLine;
		}
		public void sbLinkLineClick(object Sender) {
			MyCAD1.ShapeTool = CAD.TDrawTool.SpLinkLine;
		}
		public void sbRotateSelectingClick(object Sender) {
			MyCAD1.ShapeTool = CAD.TDrawTool.SpRotateSelecting;
		}
		public void sbTextClick(object Sender) {
			MyCAD1.ShapeTool = CAD.TDrawTool.SpText;
		}
		public void sbElliArcClick(object Sender) {
			MyCAD1.ShapeTool = CAD.TDrawTool.SpElliArc;
		}
		public void sbEllipseClick(object Sender) {
			MyCAD1.ShapeTool = CAD.TDrawTool.SpEllipse;
		}
		public void sbPolygonClick(object Sender) {
			MyCAD1.ShapeTool = CAD.TDrawTool.SpPolygon;
		}
		public void sbPolyLineClick(object Sender) {
			MyCAD1.ShapeTool = CAD.TDrawTool.SpPolyLine;
		}
		public void sbLineClick(object Sender) {
			MyCAD1.ShapeTool = CAD.TDrawTool.SpLine;
		}
		public void sbSelectingClick(object Sender) {
			MyCAD1.ShapeTool = CAD.TDrawTool.SpSelecting;
		}
		/// <summary>
		/// Called from the canvas; pressing sbSelecting lets the toolbar show the selecting tool
		/// once the canvas switches back to it.
		/// </summary>
		public void MyCAD1ActionToolToSelecting() {
			sbSelecting.Down = true;
		}
		/// <summary>
		/// Ends a zoom-tool gesture. For zoom in, X and Y become the middle of the rubber band
		/// (pressed at 100, released at 300, gives 200), and the zoom grows by 1.2. A canvas no
		/// wider than the box is centred; otherwise Left is set so the point lands near the box
		/// centre, capped at 0: a box 800 wide and X 600 give 400 − 720 = −320, while X 200 gives
		/// 160, which becomes 0.
		/// </summary>
		public void MyCAD1MouseUp(object Sender, Elrevia.Vcl.TMouseButton Button, Elrevia.Vcl.TShiftState Shift, int X, int Y) {
			int FTemp;
			if (sbZoomIn.Down) {
				mDown = false;
				X = mOrg.X + (X - mOrg.X) / 2;
				Y = mOrg.Y + (Y - mOrg.Y) / 2;
				MyCAD1.Zoom = MyCAD1.Zoom * 1.2;
				if (MyCAD1.Width <= ScrollBox1.Width) {
					MyCAD1.Left = (ScrollBox1.Width - MyCAD1.Width) / 2;
				} else {
					FTemp = (int)(System.Math.Round(ScrollBox1.Width / 2d - X * 1.2));
					if (FTemp > 0) {
						MyCAD1.Left = 0;
					} else {
						MyCAD1.Left = FTemp;
					}
				}
				if (MyCAD1.Height <= ScrollBox1.Height) {
					MyCAD1.Top = (ScrollBox1.Height - MyCAD1.Height) / 2;
				} else {
					FTemp = (int)(System.Math.Round(ScrollBox1.Height / 2d - Y * 1.2));
					if (FTemp > 0) {
						MyCAD1.Top = 0;
					} else {
						MyCAD1.Top = FTemp;
					}
				}
				cbZoom.Text = System.Convert.ToString(System.Math.Round(MyCAD1.Zoom * 100)) + "%";
			}
			// Zoom out uses the release point as is, with factor 0.8 and the same centring and
			// capping as zoom in.
			if (sbZoomOut.Down) {
				mDown = false;
				MyCAD1.Zoom = MyCAD1.Zoom * 0.8;
				if (MyCAD1.Width <= ScrollBox1.Width) {
					MyCAD1.Left = (ScrollBox1.Width - MyCAD1.Width) / 2;
				} else {
					FTemp = (int)(System.Math.Round(ScrollBox1.Width / 2d - X * 0.8));
					if (FTemp > 0) {
						MyCAD1.Left = 0;
					} else {
						MyCAD1.Left = FTemp;
					}
				}
				if (MyCAD1.Height <= ScrollBox1.Height) {
					MyCAD1.Top = (ScrollBox1.Height - MyCAD1.Height) / 2;
				} else {
					FTemp = (int)(System.Math.Round(ScrollBox1.Height / 2d - Y * 0.8));
					if (FTemp > 0) {
						MyCAD1.Top = 0;
					} else {
						MyCAD1.Top = FTemp;
					}
				}
				cbZoom.Text = System.Convert.ToString(System.Math.Round(MyCAD1.Zoom * 100)) + "%";
			}
			RefreshMenu();
		}
		/// <summary>
		/// XOR drawing undoes itself: drawing the old rectangle again erases it, and the rectangle
		/// to the new mDes is then drawn. On the first move mOrg equals mDes, so the erase draws a
		/// rectangle with no size.
		/// </summary>
		public void MyCAD1MouseMove(object Sender, Elrevia.Vcl.TShiftState Shift, int X, int Y) {
			if (sbZoomIn.Down || sbZoomOut.Down) {
				if (mDown) {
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
		/// Sets a dotted XOR pen with a clear brush for the rubber band, anchors both corners at
		/// the press point and switches the canvas tool to SpClose while a zoom button is down.
		/// </summary>
		public void MyCAD1MouseDown(object Sender, Elrevia.Vcl.TMouseButton Button, Elrevia.Vcl.TShiftState Shift, int X, int Y) {
			if (sbZoomIn.Down || sbZoomOut.Down) {
				MyCAD1.Canvas.Brush.Style = TBrushStyle.bsClear;
				MyCAD1.Canvas.Pen.Mode = TPenMode.pmXor;
				MyCAD1.Canvas.Pen.Style = TPenStyle.psDot;
				MyCAD1.Canvas.Pen.Color = TColor.clBlack;
				mOrg = Elrevia.Vcl.Units.Types.Point(X, Y);
				mDes = mOrg;
				mDown = true;
				MyCAD1.ShapeTool = CAD.TDrawTool.SpClose;
			}
		}
		/// <summary>
		/// Maps the fixed combo entries to zoom factors, from index 0 = 50% to 7 = 800%; any other
		/// index leaves the zoom as it is but still recentres.
		/// </summary>
		public void cbZoomChange(object Sender) {
			switch (cbZoom.ItemIndex) {
				case 0:
					MyCAD1.Zoom = 0.5f;
					break;
				case 1:
					MyCAD1.Zoom = 0.75f;
					break;
				case 2:
					MyCAD1.Zoom = 1f;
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
		public void FormResize(object Sender) {
			AdjustMyCAD();
		}
		/// <summary>
		/// First-show setup: the brush is set to clear before LoadProperty so the inspector shows
		/// that style, and EditingFileName gets the unsaved name before the layer tree is built.
		/// </summary>
		public void FormShow(object Sender) {
			lblLabelXY.Caption = "";
			lblLabelValue.Caption = "";
			OptionsSnapToGrid.Checked = true;
			OptionsSnapToShape.Checked = false;
			MyCAD1.set_SnapPixels(8);
			MyCAD1.Brush.Style = TBrushStyle.bsClear;
			MyCAD1.Font.Name = "Arial";
			MyCAD1.Font.Size = 12;
			AdjustMyCAD();
			LoadProperty();
			EditingFileName = "NoName.tcad";
			RefreshLayer();
		}
		/// <summary>
		/// Runs as the OnShow of each library tab. A tab from LoadLibrary owns exactly two
		/// components, its image list first and then its list view, which is why component 1 is
		/// taken as the list view. The manager whose file name contains the tab caption becomes
		/// mLibManager.
		/// </summary>
		internal void TabSheetShow(object Sender) {
			int i;
			if (Elrevia.Delphi.TComponentHelper.get_ComponentCount((TTabSheet)Sender) == 2) {
				for (i = 0; i <= (LibManagers != null ? LibManagers.Length : 0) - 1; i++) {
					if (Elrevia.Delphi.Units.System.Pos(((TTabSheet)Sender).Caption, LibManagers[i].LibFileName) > 0) {
						mLibManager = LibManagers[i];
						mListView = (TListView)Elrevia.Delphi.TComponentHelper.get_Components((TTabSheet)Sender, 1);
					}
				}
			}
		}
		/// <summary>
		/// Returns whether the caller may go on and drop the current drawing: true when nothing
		/// changed, on Yes (6) whatever the save did, or on No (7), and false only on Cancel (2).
		/// Yes on a drawing still named "NoName.tcad" runs the Save As action instead of saving in
		/// place.
		/// </summary>
		internal bool SaveEditingFile() {
			ushort Result;
			bool RESULT = false;
			RESULT = true;
			if (MyCAD1.Global_Changed) {
				Result = (ushort)Dialogs.MessageDlg("File [" + EditingFileName + "] has changed, do you want to save it?", TMsgDlgType.mtConfirmation, TMsgDlgButtons.mbYes | TMsgDlgButtons.mbNo | TMsgDlgButtons.mbCancel, 0);
				if (Result == 6) {
					if (string.CompareOrdinal(EditingFileName, "NoName.tcad") == 0) {
						((TCustomAction)FileSaveAs).Execute();
					} else {
						if (MyCAD1.SaveToFile(EditingFileName)) {
							Dialogs.ShowMessage("MyCAD1 has been saved to " + EditingFileName);
						}
					}
					RESULT = true;
				}
				if (Result == 7) {
					RESULT = true;
				}
				if (Result == 2) {
					RESULT = false;
				}
			}
			return RESULT;
		}
		/// <summary>
		/// Centres the canvas in the scroll box along each axis where it fits, and pins it to 0
		/// where it is larger: a box 800 wide and a canvas 600 wide give Left 100.
		/// </summary>
		public void AdjustMyCAD() {
			if (MyCAD1.Width > ScrollBox1.Width) {
				MyCAD1.Left = 0;
			} else {
				MyCAD1.Left = (ScrollBox1.Width - MyCAD1.Width) / 2;
			}
			if (MyCAD1.Height > ScrollBox1.Height) {
				MyCAD1.Top = 0;
			} else {
				MyCAD1.Top = (ScrollBox1.Height - MyCAD1.Height) / 2;
			}
		}
		/// <summary>
		/// Re-enables the actions from the selection: copy, cut, delete, group, z-order and flips
		/// need at least one shape; ungroup needs exactly one; paste needs shapes held by the
		/// canvas; align needs two or more. With one shape selected Lock and Unlock follow its
		/// Locked flag, with several both are on, and with none both are off. EditUndo is always
		/// switched on here.
		/// </summary>
		public void RefreshMenu() {
			EditCopy.Enabled = MyCAD1.GetSelectedShapesCount() > 0;
			EditCut.Enabled = MyCAD1.GetSelectedShapesCount() > 0;
			EditPaste.Enabled = MyCAD1.GetMemShapesCount() > 0;
			EditUndo.Enabled = true;
			EditDelete.Enabled = MyCAD1.GetSelectedShapesCount() > 0;
			EditGroup.Enabled = MyCAD1.GetSelectedShapesCount() > 0;
			EditUngroup.Enabled = MyCAD1.GetSelectedShapesCount() == 1;
			EditBringToFront.Enabled = MyCAD1.GetSelectedShapesCount() > 0;
			EditSendToBack.Enabled = MyCAD1.GetSelectedShapesCount() > 0;
			EditBringToFrontByStep.Enabled = MyCAD1.GetSelectedShapesCount() > 0;
			EditSendToBackByStep.Enabled = MyCAD1.GetSelectedShapesCount() > 0;
			if (MyCAD1.GetSelectedShapesCount() == 1) {
				EditLock.Enabled = !MyCAD1.GetSelectedShape().Locked;
			} else if (MyCAD1.GetSelectedShapesCount() > 1) {
				EditLock.Enabled = true;
			} else {
				EditLock.Enabled = false;
			}
			if (MyCAD1.GetSelectedShapesCount() == 1) {
				EditUnlock.Enabled = MyCAD1.GetSelectedShape().Locked;
			} else if (MyCAD1.GetSelectedShapesCount() > 1) {
				EditUnlock.Enabled = true;
			} else {
				EditUnlock.Enabled = false;
			}
			EditFlipHorizontal.Enabled = MyCAD1.GetSelectedShapesCount() > 0;
			EditFlipVertical.Enabled = MyCAD1.GetSelectedShapesCount() > 0;
			AlignLeft.Enabled = MyCAD1.GetSelectedShapesCount() > 1;
			AlignRight.Enabled = AlignLeft.Enabled;
			AlignTop.Enabled = AlignLeft.Enabled;
			AlignBottom.Enabled = AlignLeft.Enabled;
			AlignHorizontalCenter.Enabled = AlignLeft.Enabled;
			AlignVerticalCenter.Enabled = AlignLeft.Enabled;
		}
		/// <summary>
		/// Shows the canvas's own pen and brush and hides every shape group box, the same as a
		/// click on an empty spot.
		/// </summary>
		public void LoadProperty() {
			cbPenStyle.ItemIndex = System.Convert.ToInt32(MyCAD1.Pen.Style);
			clrPenColor.Selected = MyCAD1.Pen.Color;
			sePenWidth.Value = (int)MyCAD1.Pen.Width;

			cbBrushStyle.ItemIndex = System.Convert.ToInt32(MyCAD1.Brush.Style);
			clrBrushColor.Selected = MyCAD1.Brush.Color;

			gbShare.Visible = false;
			gbLine.Visible = false;
			gbElliArc.Visible = false;
			gbText.Visible = false;
			gbImage.Visible = false;
			gbRectangle.Visible = false;
		}
		/// <summary>
		/// Rebuilds the layer tree from scratch in layer-number order, skipping numbers that give
		/// an id below 0. Visible layers get image 0 and hidden ones image 1, and the current
		/// layer's node is selected. The id is cast to byte for the name lookup.
		/// </summary>
		public void RefreshLayer() {
			int i, FCurrentLayerId;
			TTreeNode Node, Root;
			tvLayer.Items.Clear();
			for (i = 0; i <= MyCAD1.GetLayersCount() - 1; i++) {
				FCurrentLayerId = MyCAD1.GetLayerIdByNo(i);
				if (FCurrentLayerId > -1) {
					Root = tvLayer.Items.Add(null, MyCAD1.GetLayerNameByID((byte)(FCurrentLayerId)));
					if (MyCAD1.IsVisibleLayerByID(FCurrentLayerId)) {
						Root.ImageIndex = 0;
						Root.SelectedIndex = 0;
					} else {
						Root.ImageIndex = 1;
						Root.SelectedIndex = 1;
					}
					if (MyCAD1.CurrentLayerId == FCurrentLayerId) {
						Node = Root;
						tvLayer.Selected = Node;
					}
				}
			}
		}
		/// <summary>
		/// Opens a shape library as a new tab. A library whose file name contains the name of an
		/// already open one is refused with a message. Otherwise a manager is appended and loaded,
		/// a tab owned by pcLibrary is added with the file name up to its first dot as caption (for
		/// "Basic.lib" Pos gives 6, so 5 characters), and the tab gets an icon list view of the
		/// library's shapes.
		/// </summary>
		public void LoadLibrary(string LibFileName) {
			int i, j;
			TListItem ALI;
			TImageList FImageList;
			TBitmap FBitmap;
			string s;
			if (CAD.Units.CAD.IsTCADLibFile(LibFileName)) {
				for (i = (LibManagers != null ? LibManagers.Length : 0) - 1; i >= 0; i--) {
					if (Elrevia.Delphi.Units.System.Pos(LibManagers[i].LibFileName, LibFileName) > 0) {
						Dialogs.ShowMessage("This Lib: " + LibFileName + " has been opened!");
						return;
					}
				}

				System.Array.Resize(ref LibManagers, (LibManagers != null ? LibManagers.Length : 0) + 1);
				LibManagers[LibManagers.Length - 1] = new CAD.TLibManager();
				LibManagers[LibManagers.Length - 1].LoadFromFile(LibFileName);
				mLibManager = LibManagers[LibManagers.Length - 1];
				ATabSheet = new TTabSheet(pcLibrary);
				ATabSheet.Parent = pcLibrary;
				ATabSheet.PageControl = pcLibrary;
				LibFileName = SysUtils.ExtractFileName(LibFileName);
				// The count is Pos − 1, so the dot and the extension are left out.
				ATabSheet.Caption = Elrevia.Delphi.Units.System.Copy(LibFileName, 0, (Elrevia.Delphi.Units.System.Pos(".", LibFileName) - 1));
				ATabSheet.set_OnShow(new TNotifyEvent(TabSheetShow));
				pcLibrary.ActivePage = ATabSheet;
				// The image list is owned by the tab, so closing the tab frees it; icons are
				// 32×32.
				FImageList = new TImageList((TTabSheet)ATabSheet);
				FImageList.Height = 32;
				FImageList.Width = 32;
				FBitmap = new TBitmap();
				for (i = 0; i <= mLibManager.cmbShapesCount - 1; i++) {
					s = mLibManager.GetCmbShapesNameByID(i);
					// When a shape name's first character code is above 123, the tab's font name
					// is switched.
					if (s[0] > 123) {
						ATabSheet.Font.Name = "宋体";
					}
					mLibManager.GetCmbShapeImage(s, FImageList.Width, FBitmap, TColor.clGray);
					// Add copies the bitmap into the list, which lets one FBitmap be reused for
					// every icon and freed after the loop.
					FImageList.Add(FBitmap, null);
				}
				FBitmap.Free();
				AListView = new TListView(ATabSheet);
				AListView.Parent = ATabSheet;
				AListView.Align = TAlign.alClient;
				AListView.ViewStyle = TViewStyle.vsIcon;
				AListView.IconOptions.AutoArrange = true;
				AListView.LargeImages = FImageList;
				AListView.Color = TColor.clGray;
				// Automatic drag mode lets items be dragged onto the canvas, where MyCAD1DragOver
				// and MyCAD1DragDrop handle them.
				AListView.DragMode = TDragMode.dmAutomatic;
				AListView.Clear();
				for (j = 0; j <= mLibManager.cmbShapesCount - 1; j++) {
					ALI = AListView.Items.Add();
					s = mLibManager.GetCmbShapesNameByID(j);
					ALI.Caption = s;
					// Both loops walk the same ids in the same order, so item j uses icon j.
					ALI.ImageIndex = j;
				}
				mListView = AListView;
			}
		}
		/// <summary>
		/// Frees the manager at id, moves every later entry down one slot and shrinks the array:
		/// removing id 1 from three managers leaves the old 0 and 2. id must be within the array.
		/// </summary>
		public void RemoveLibManager(int id) {
			int i;
			LibManagers[id].Free();
			for (i = id; i <= LibManagers.Length - 2; i++) {
				LibManagers[i] = LibManagers[i + 1];
			}
			System.Array.Resize(ref LibManagers, LibManagers.Length - 1);
		}
	}
}
