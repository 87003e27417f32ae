/*
 * Page setup dialog that edits the settings of MyCAD1 on the main form. FormShow copies the
 * current page colour, page style, background-bitmap mode, snap, grid size, unit and ratio into
 * the controls. Each change handler then writes its control straight back, so edits take effect at
 * once. The ratio is the exception: it is applied only when btnSetup is clicked. Combo box indexes
 * are cast to CAD enums, so each list's item order must match its enum's order. Background images
 * are loaded through a picture dialog and removed with btnClear.
 */
namespace PageSetupFrm
{
    using System;
    using System.ComponentModel;
    using Elrevia.Delphi;
    using Elrevia.Vcl;

    public class TPageSetupForm : Elrevia.Vcl.TForm
    {
        public Elrevia.Vcl.TBitBtn bbClose;
        public Elrevia.Vcl.TGroupBox gbPage;
        public Elrevia.Vcl.TColorBox clrPageColor;
        public Elrevia.Vcl.TLabel lblPageColor;
        public Elrevia.Vcl.TComboBox cbPageStyle;
        public Elrevia.Vcl.TLabel lblPageStyle;
        public Elrevia.Vcl.TGroupBox gbBackground;
        public Elrevia.Vcl.TPanel Panel1;
        public Elrevia.Vcl.TImage Image1;
        public Elrevia.Vcl.TLabel lblPosition;
        public Elrevia.Vcl.TComboBox cbPosition;
        public Elrevia.Vcl.TButton btnLoad;
        public Elrevia.Vcl.TButton btnClear;
        public Elrevia.Vcl.TOpenPictureDialog OpenPictureDialog1;
        public Elrevia.Vcl.TGroupBox gbGridOperation;
        public Elrevia.Vcl.TSpinEdit seSnapPixel;
        public Elrevia.Vcl.TLabel lblSnapPixel;
        public Elrevia.Vcl.TSpinEdit seGridWidth;
        public Elrevia.Vcl.TLabel lblGridWidth;
        public Elrevia.Vcl.TLabel lblGridHeight;
        public Elrevia.Vcl.TSpinEdit seGridHeight;
        public Elrevia.Vcl.TGroupBox gbDimension;
        public Elrevia.Vcl.TLabel lblUnit;
        public Elrevia.Vcl.TComboBox cbUnit;
        public Elrevia.Vcl.TLabel lblRatio;
        public Elrevia.Vcl.TEdit edtRatio;
        public Elrevia.Vcl.TLabel Label1;
        public Elrevia.Vcl.TButton btnSetup;

        public TPageSetupForm(Component AOwner) : base(AOwner)
        {
        }

        [TIdentifier("CreateNew")]
        public TPageSetupForm(Component AOwner, int Dummy = 0, Elrevia.Vcl.WriterFlags flags = default(Elrevia.Vcl.WriterFlags))
            : base(AOwner, Dummy, flags)
        {
        }

        /// <summary>
        /// Reads edtRatio as a whole percentage and stores it as a fraction, so "150" becomes 1.5.
        /// If StrToInt rejects the text, the exception is caught and Ratio keeps its old value.
        /// </summary>
        public void btnSetupClick(object Sender)
        {
            try
            {
                MainFrm.Units.MainFrm.MainForm.MyCAD1.Ratio = Elrevia.Vcl.Units.SysUtils.StrToInt(edtRatio.Text) / 100.0;
            }
            catch (Exception E)
            {
            }
        }

        /// <summary>
        /// ItemIndex is cast to byte before the enum cast, so an index of -1 (no selection) becomes
        /// 255.
        /// </summary>
        public void cbUnitChange(object Sender)
        {
            MainFrm.Units.MainFrm.MainForm.MyCAD1.TheUNIT = (CAD.TUnits)(byte)cbUnit.ItemIndex;
        }

        /// <summary>
        /// Spin values are narrowed to byte here and in both grid handlers, so any value above 255
        /// wraps around.
        /// </summary>
        public void seSnapPixelChange(object Sender)
        {
            MainFrm.Units.MainFrm.MainForm.MyCAD1.set_SnapPixels((byte)seSnapPixel.Value);
        }

        public void seGridWidthChange(object Sender)
        {
            MainFrm.Units.MainFrm.MainForm.MyCAD1.GridOperation.GridWidth = (byte)seGridWidth.Value;
        }

        public void seGridHeightChange(object Sender)
        {
            MainFrm.Units.MainFrm.MainForm.MyCAD1.GridOperation.GridHeight = (byte)seGridHeight.Value;
        }

        /// <summary>
        /// Clicking the preview image does the same as pressing btnLoad.
        /// </summary>
        public void Image1Click(object Sender)
        {
            this.btnLoadClick(Sender);
        }

        public void btnClearClick(object Sender)
        {
            MainFrm.Units.MainFrm.MainForm.MyCAD1.BkBitmap = null;
            Image1.Picture = null;
        }

        /// <summary>
        /// Runs only if the user confirms a file in the dialog. The file is read twice: once into a
        /// temporary TBitmap that is handed to BkBitmap, and once into Image1 for the preview on
        /// this form.
        /// </summary>
        public void btnLoadClick(object Sender)
        {
            if (OpenPictureDialog1.Execute())
            {
                TBitmap theBitmap = new TBitmap();
                theBitmap.LoadFromFile(OpenPictureDialog1.FileName);
                MainFrm.Units.MainFrm.MainForm.MyCAD1.BkBitmap = theBitmap;
                Image1.Picture.LoadFromFile(OpenPictureDialog1.FileName);
                theBitmap.Free();
            }
        }

        public void cbPositionChange(object Sender)
        {
            MainFrm.Units.MainFrm.MainForm.MyCAD1.BkBitmapMode = (CAD.TBkBitmapMode)(byte)cbPosition.ItemIndex;
        }

        /// <summary>
        /// After the style is set, the main form's AdjustMyCAD is called so MyCAD1 is adjusted to
        /// the new page style.
        /// </summary>
        public void cbPageStyleChange(object Sender)
        {
            MainFrm.Units.MainFrm.MainForm.MyCAD1.PageStyle = (CAD.TPageStyle)(byte)cbPageStyle.ItemIndex;
            MainFrm.Units.MainFrm.MainForm.AdjustMyCAD();
        }

        public void clrPageColorChange(object Sender)
        {
            MainFrm.Units.MainFrm.MainForm.MyCAD1.ColorOfBackground = clrPageColor.Selected;
        }

        /// <summary>
        /// Mirrors the change handlers: each control is loaded from MyCAD1, with enums shown
        /// through their ordinal values.
        /// </summary>
        public void FormShow(object Sender)
        {
            clrPageColor.Selected = MainFrm.Units.MainFrm.MainForm.MyCAD1.ColorOfBackground;
            cbPageStyle.ItemIndex = Convert.ToInt32(MainFrm.Units.MainFrm.MainForm.MyCAD1.PageStyle);
            cbPosition.ItemIndex = Convert.ToInt32(MainFrm.Units.MainFrm.MainForm.MyCAD1.BkBitmapMode);
            seSnapPixel.Value = MainFrm.Units.MainFrm.MainForm.MyCAD1.get_SnapPixels();
            seGridWidth.Value = MainFrm.Units.MainFrm.MainForm.MyCAD1.GridOperation.GridWidth;
            seGridHeight.Value = MainFrm.Units.MainFrm.MainForm.MyCAD1.GridOperation.GridHeight;
            cbUnit.ItemIndex = Convert.ToInt32(MainFrm.Units.MainFrm.MainForm.MyCAD1.TheUNIT);
            double f1;
            // Ratio is turned back into a whole percentage, e.g. 1.5 * 100 = 150. Rounding makes a
            // float result such as 149.999 still show as 150, which btnSetupClick can parse again.
            f1 = (System.Int64)Math.Round(MainFrm.Units.MainFrm.MainForm.MyCAD1.Ratio * 100.0);
            string s1 = Elrevia.Vcl.Units.SysUtils.FloatToStrF(f1,
                TFloatFormat.ffGeneral, 15, 0);
            edtRatio.Text = s1;
        }

        public void bbCloseClick(object Sender)
        {
            this.Close();
        }

        /// <summary>
        /// Singleton factory holding TPageSetupForm's type handle, with TForm's factory as its
        /// parent. Its two overloads mirror the two constructors.
        /// </summary>
        public class PageSetupFormFactory : Elrevia.Vcl.TForm.FormClassFactory
        {
            public static TPageSetupForm.PageSetupFormFactory Instance = new TPageSetupForm.PageSetupFormFactory();

            public PageSetupFormFactory()
            {
                FInstanceTypeHandle = typeof(TPageSetupForm).TypeHandle;
                FClassParent = Elrevia.Vcl.TForm.FormClassFactory.Instance;
            }

            public override object CreateInstance(Component AOwner)
            {
                return new TPageSetupForm(AOwner);
            }

            public override object CreateInstance(Component AOwner, int Dummy = 0, Elrevia.Vcl.WriterFlags flags = default(Elrevia.Vcl.WriterFlags))
            {
                return new TPageSetupForm(AOwner, Dummy, flags);
            }
        }
    }
}
