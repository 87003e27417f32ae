/*
 * Holds the shared rename-form instance, which the startup routine creates and stores here.
 */
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using MainFrm.Units;
using RenameFrm.Units;

namespace RenameFrm.Units 
{
	public sealed class RenameFrm
	{
		public static TRenameForm RenameForm;
	}
}
