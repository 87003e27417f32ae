using Elrevia.Delphi;
using Elrevia.Delphi.Units;
using Elrevia.Vcl;
using System;

namespace CAD
{
	public partial class TLibManager : IDisposable
	{
	}
}
