/*
 * Holds the shared user-data form instance, which the startup routine creates and stores here.
 */
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using MainFrm.Units;
using CAD.Units;
using UserKeyAdd.Units;

namespace UserDataFrm.Units 
{
	public sealed class UserDataFrm
	{
		public static TUserDataForm UserDataForm;
	}
}
