// Stand-in for the Boo and UnityScript runtimes the converted scripts name: string concatenation for `+`,
// and the namespaces Boo.Lang and UnityScript.Lang that their `using` lines need.
namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string a, string b) => string.Concat(a, b);
		public static string op_Addition(string a, object b) => string.Concat(a, b);
		public static string op_Addition(object a, string b) => string.Concat(a, b);
	}
}

namespace UnityScript.Lang
{
	public static class UnityBuiltins { }
}
