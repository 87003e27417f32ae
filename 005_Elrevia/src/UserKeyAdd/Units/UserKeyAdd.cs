/*
 * Holds the shared user-key-add form instance, the last form the startup routine creates before
 * running.
 */
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using MainFrm.Units;
using UserDataFrm.Units;
using UserKeyAdd.Units;

namespace UserKeyAdd.Units 
{
	public sealed class UserKeyAdd
	{
		public static TUserKeyAddForm UserKeyAddForm;
	}
}
