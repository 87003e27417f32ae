using Elrevia.Delphi;
using Elrevia.Delphi.Units;
using Elrevia.Vcl;

namespace StrsEdit
{
	public class TStringsForm : TForm
	{
	}
}
