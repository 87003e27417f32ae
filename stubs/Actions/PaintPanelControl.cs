// Stand-in for the preview panel class of the missing VCL.NET ExtDlgs unit that the first-commit
// TOpenPictureDialog creates: the panel the picture preview image fills.
using System.ComponentModel;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    [TUnitName("Elrevia.Vcl.ExtDlgs")]
    public partial class PaintPanelControl : TPanel
    {
        public PaintPanelControl(Component AOwner) : base(AOwner) { }
    }
}
