/*
 * TMyGroup extends TMyRectangle, and its constructor passes the TMyCAD owner straight to the base.
 */
using Elrevia.Delphi;
using Elrevia.Delphi.Units;
using Elrevia.Vcl;

namespace CAD
{
	public class TMyGroup : TMyRectangle
	{
		/// <summary>
		/// The base Draw is not called, so a group paints only through DrawInfo.
		/// </summary>
		public override void Draw(TCanvas MyCanvas)
		{
			this.DrawInfo(MyCanvas);
		}

		public TMyGroup(CAD.TMyCAD AOwner) : base(AOwner)
		{
		}
	}
}
