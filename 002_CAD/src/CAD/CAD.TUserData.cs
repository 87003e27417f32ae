/*
 * Declares TUserData, a plain class whose body declares no members.
 */
using Elrevia.Delphi;
using Elrevia.Delphi.Units;
using Elrevia.Vcl;

namespace CAD
{
	public class TUserData
	{
	}
}
