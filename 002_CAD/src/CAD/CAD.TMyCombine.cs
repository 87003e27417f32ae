/*
 * TMyCombine extends TMyGroup, only forwarding its TMyCAD owner to the base constructor.
 */
using Elrevia.Delphi;
using Elrevia.Delphi.Units;
using Elrevia.Vcl;

namespace CAD
{
	public class TMyCombine : TMyGroup
	{
		public TMyCombine(CAD.TMyCAD AOwner) : base(AOwner)
		{
		}
	}
}
