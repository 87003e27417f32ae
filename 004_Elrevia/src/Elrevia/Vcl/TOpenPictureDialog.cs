/*
 * Extends the open dialog with a picture preview pane: a panel holding a caption label, a preview
 * button and an image built in the constructor. Execute selects the "DLGTEMPLATE" template for
 * new-style dialogs. DoShow then places the panel to the right of the dialog's static area and
 * parents it to the dialog window. Each selection change tries to load the chosen file into the
 * image, showing its size and enabling the preview. The button, or a double-click on the image,
 * opens a modal preview form sized to the picture.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using s = Elrevia.Delphi.Units.System;
using w = Elrevia.Vcl.Units.Windows;

namespace Elrevia.Vcl
{
	[Elrevia.Delphi.TUnitName("Elrevia.Vcl.ExtDlgs")]
	public class TOpenPictureDialog : TOpenDialog
	{
		internal TPanel FPicturePanel;
		internal TLabel FPictureLabel;
		internal TSpeedButton FPreviewButton;
		internal TPanel FPaintPanel;
		internal TImage FImageCtrl;
		internal string FSavedFilename;

		public TOpenPictureDialog(System.ComponentModel.Component AOwner) : base(AOwner)
		{
			// The default filter lists the registered graphic formats. IsFilterStored compares
			// against the same value, so only a changed filter is reported as stored.
			Filter = Elrevia.Vcl.Units.Graphics.GraphicFilter(TGraphic.GraphicFactory.Instance);
			FPicturePanel = new TPanel(this);
			TPanel m3 = FPicturePanel;
			m3.Name = "PicturePanel";
			m3.Caption = "";
			// Starting bounds only; DoShow replaces the panel's bounds once the dialog window
			// exists.
			m3.SetBounds( 204, 5, 169, 200);
			m3.BevelOuter = TBevelCut.bvNone;
			m3.BorderWidth = 6;
			m3.TabOrder = 1;

			FPictureLabel = new TLabel(this);
			TLabel m4 = FPictureLabel;
			m4.Name = "PictureLabel";
			m4.Caption = "";
			m4.SetBounds( 6, 6, 157, 23);
			m4.Align = TAlign.alTop;
			m4.AutoSize = false;
			m4.Parent = FPicturePanel;

			FPreviewButton = new TSpeedButton(this);
			TSpeedButton m5 = FPreviewButton;
			m5.Name = "PreviewButton";
			m5.SetBounds( 77, 1, 23, 22);
			// Stays disabled until DoSelectionChange loads a valid picture.
			m5.Enabled = false;
			m5.Glyph.LoadFromResourceName("PREVIEWGLYPH", "Elrevia.Vcl.ExtDlgs", Assembly.GetExecutingAssembly(), null);
			m5.Hint = s.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SPreviewLabel");
			m5.ParentShowHint = false;
			m5.ShowHint = true;
			m5.set_OnClick(new TNotifyEvent(PreviewClick));
			m5.Parent = FPicturePanel;

			FPaintPanel = new PaintPanelControl(this);
			TPanel m6 = FPaintPanel;
			m6.Name = "PaintPanel";
			m6.Caption = "";
			m6.SetBounds( 6, 29, 157, 145);
			m6.Align = TAlign.alClient;
			m6.BevelInner = TBevelCut.bvRaised;
			m6.BevelOuter = TBevelCut.bvLowered;
			m6.TabOrder = 0;

			FImageCtrl = new TImage(this);
			m6.Parent = FPicturePanel;
			TImage m7 = FImageCtrl;
			m7.Name = "PaintBox";
			m7.Align = TAlign.alClient;
			m7.set_OnDblClick(new TNotifyEvent(PreviewClick));
			m7.Parent = FPaintPanel;
			m7.Proportional = true;
			m7.Stretch = true;
			m7.Center = true;
			m7.IncrementalDisplay = true;
		}

		static TOpenPictureDialog()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ExtDlgs).TypeHandle);
		}

		public new string Filter
		{
			get
			{
				return base.Filter;
			}
			set
			{
				base.Filter = value;
			}
		}

		public bool stored_Filter()
		{
			return IsFilterStored();
		}

		protected internal TImage ImageCtrl
		{
			get
			{
				return FImageCtrl;
			}
		}

		protected internal TLabel PictureLabel
		{
			get
			{
				return FPictureLabel;
			}
		}

		public override bool Execute([HWND] uint ParentWnd)
		{
			if(Elrevia.Vcl.Units.Controls.NewStyleControls && (Options & TOpenOptions.ofOldStyleDialog) == 0)
				Template = "DLGTEMPLATE";
			else
				Template = "";
			return base.Execute(ParentWnd);
		}

		internal bool IsFilterStored()
		{
			return Filter != Elrevia.Vcl.Units.Graphics.GraphicFilter(TGraphic.GraphicFactory.Instance);
		}

		internal void PreviewKeyPress(object Sender, ref char Key)
		{
			// Escape (character 27) closes the preview form, which is the sender because it has
			// KeyPreview set.
			if(Key == '\x1b')
				(Sender as TForm).Close();
		}

		protected internal virtual void PreviewClick(object Sender)
		{
			TForm PreviewForm = new TForm(this);
			try {
				PreviewForm.Name = "PreviewForm";
				PreviewForm.Visible = false;
				PreviewForm.Caption = s.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SPreviewLabel");
				PreviewForm.BorderStyle = TFormBorderStyle.bsSizeToolWin;
				PreviewForm.KeyPreview = true;
				PreviewForm.Position = TPosition.poScreenCenter;
				PreviewForm.set_OnKeyPress(new TKeyPressEvent(PreviewKeyPress));
				TPanel Panel = new TPanel(PreviewForm);
				Panel.Name = "Panel";
				Panel.Caption = "";
				Panel.Align = TAlign.alClient;
				Panel.BevelOuter = TBevelCut.bvNone;
				Panel.BorderStyle = TBorderStyle.bsSingle;
				Panel.BorderWidth = 5;
				Panel.Color = TColor.clWindow;
				Panel.Parent = PreviewForm;
				Panel.DoubleBuffered = true;
				TImage Image = new TImage(PreviewForm);
				Image.Name = "Image";
				Image.Align = TAlign.alClient;
				Image.Stretch = true;
				Image.Proportional = true;
				Image.Center = true;
				Image.Picture.Assign(FImageCtrl.Picture);
				Image.Parent = Panel;
				// The client size is the picture plus the form-to-panel margin plus 10, capped at
				// three quarters of the monitor. For example, a 400x300 picture with a 14-pixel
				// margin gives 424x324, and a 3000-pixel-wide picture on a 1920-wide monitor is
				// capped at 1440. An empty picture keeps the default size.
				if(FImageCtrl.Picture.Width > 0) {
					int MaxWidth = PreviewForm.Monitor.Width * 3 / 4;
					int NeededWidth = FImageCtrl.Picture.Width + (PreviewForm.ClientWidth - Panel.ClientWidth) + 10;
					PreviewForm.ClientWidth = System.Math.Min(MaxWidth, NeededWidth);
					int MaxHeight = PreviewForm.Monitor.Height * 3 / 4;
					int NeededHeight = FImageCtrl.Picture.Height + (PreviewForm.ClientHeight - Panel.ClientHeight) + 10;
					PreviewForm.ClientHeight = System.Math.Min(MaxHeight, NeededHeight);
				}
				PreviewForm.ShowModal();
			}
			finally {
				// The form is freed even when ShowModal raises, and it owns the panel and image
				// created above.
				PreviewForm.Free();
			}
		}

		protected internal override void DoClose()
		{
			base.DoClose();
			// Hides any hint, such as the preview button's, that may still be showing when the
			// dialog closes.
			Elrevia.Vcl.Units.Forms.Application.HideHint();
		}

		protected internal override void DoSelectionChange()
		{
			bool ValidPicture;
			string FullName = FileName;
			// Reloads only when the name differs from the last one handled, so repeated
			// notifications for the same file cost nothing. The base call below still fires
			// OnSelectionChange every time.
			if((FullName ?? "") != (FSavedFilename ?? "")) {
				FSavedFilename = FullName;
				ValidPicture = File.Exists(FullName) && ValidFile(FullName);
				if(ValidPicture) {
					try {
						FImageCtrl.Picture.LoadFromFile(FullName);
						string Desc = s.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SPictureDesc");
						FPictureLabel.Caption = Elrevia.Vcl.Units.SysUtils.Format(Desc, new object[] { FImageCtrl.Picture.Width, FImageCtrl.Picture.Height });
						FPreviewButton.Enabled = true;
						FPaintPanel.Caption = "";
					}
					catch(Exception) {
						// A file that exists but fails to load falls through to the reset branch,
						// which shows the "none" state.
						ValidPicture = false;
					}
				}
				if(!ValidPicture) {
					FPictureLabel.Caption = s.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SPictureLabel");
					FPreviewButton.Enabled = false;
					FImageCtrl.Picture = null;
					FPaintPanel.Caption = s.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:srNone");
				}
			}
			base.DoSelectionChange();
		}

		protected internal override void DoShow()
		{
			TRect PreviewRect;
			w.GetClientRect(Handle, out PreviewRect);
			TRect StaticRect = GetStaticRect();
			// This works out to StaticRect.Right, so the panel spans from the static area's right
			// edge to the client area's right edge, starting 4 pixels down.
			PreviewRect.Left = StaticRect.Left + (StaticRect.Right - StaticRect.Left);
			PreviewRect.Top = PreviewRect.Top + 4;
			FPicturePanel.BoundsRect = PreviewRect;
			FPreviewButton.Left = FPaintPanel.BoundsRect.Right - FPreviewButton.Width - 2;
			FImageCtrl.Picture = null;
			// Clearing the saved name makes the first selection after showing always load.
			FSavedFilename = "";
			FPaintPanel.Caption = s.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:srNone");
			FPicturePanel.ParentWindow = Handle;
			base.DoShow();
		}

		private static bool ValidFile([In] string FileName)
		{
			return (int)File.GetAttributes(FileName) != -1;
		}

		[ComVisible(false)]
		[CLSCompliant(false)]
		public class PictureDialogFactory : TOpenDialog.OpenDialogFactory
		{
			/// <summary>
			/// Created by the static constructor and linked to the open-dialog factory, so its
			/// CreateInstance builds a picture dialog for the given owner.
			/// </summary>
			public static TOpenPictureDialog.PictureDialogFactory Instance20;

			public PictureDialogFactory()
			{
				FInstanceTypeHandle = typeof(TOpenPictureDialog).TypeHandle;
				FClassParent = TOpenDialog.OpenDialogFactory.Instance;
			}

			static PictureDialogFactory()
			{
				Instance20 = new TOpenPictureDialog.PictureDialogFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TOpenPictureDialog).TypeHandle);
			}

			public override object CreateInstance(System.ComponentModel.Component AOwner)
			{
				return new TOpenPictureDialog(AOwner);
			}
		}
	}
}
