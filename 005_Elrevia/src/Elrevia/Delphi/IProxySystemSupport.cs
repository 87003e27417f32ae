namespace Elrevia.Delphi
{
	public interface IProxySystemSupport
	{
		/// <summary>
		/// ACode is an out parameter, so it is assigned on every return.
		/// </summary>
		bool GetMethodAddress([TAliasType(typeof(TClass))] TClass AClass, [System.Runtime.InteropServices.InAttribute()]string AName, out System.Reflection.MemberInfo ACode);
	}
}
