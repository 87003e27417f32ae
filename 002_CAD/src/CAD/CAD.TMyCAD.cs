/*
 * Declares TMyCAD, a TGraphicControl subclass whose body declares no members.
 */
using Elrevia.Delphi;
using Elrevia.Delphi.Units;
using Elrevia.Vcl;

namespace CAD
{
	public class TMyCAD : TGraphicControl
	{
	}
}
