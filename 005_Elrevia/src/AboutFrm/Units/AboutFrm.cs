/*
 * Holds the shared about-form instance, which the startup routine creates and stores here.
 */
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using MainFrm.Units;
using AboutFrm.Units;

namespace AboutFrm.Units 
{
	public sealed class AboutFrm
	{
		public static TAboutForm AboutForm;
	}
}
