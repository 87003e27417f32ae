/*
 * Holds the shared main-form instance, which the startup routine creates first and stores here.
 */
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using MainFrm.Units;
using AboutFrm.Units;
using TurboOptionFrm.Units;
using RenameFrm.Units;
using UserDataFrm.Units;

namespace MainFrm.Units 
{
	public sealed class MainFrm
	{
		public static TMainForm MainForm;
	}
}
