using Elrevia.Delphi;
using Elrevia.Delphi.Units;
using Elrevia.Vcl;

namespace StrsEdit
{
	public partial class TStringsForm : TForm
	{
	}
}
