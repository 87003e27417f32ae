/*
 * Declares a lookup that takes a class and a name, returns a flag, and yields a reflection member
 * through an out parameter.
 */
namespace Elrevia.Delphi
{
	public interface IProxySystemSupport
	{
		bool GetMethodAddress([TAliasType(typeof(TClass))] TClass AClass, [global::System.Runtime.InteropServices.InAttribute()]string AName, out global::System.Reflection.MemberInfo ACode);
	}
}
