// Replacement for the Boo runtime call the converted scripts make: string concatenation.
namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }

		public static string op_Addition(string lhs, object rhs) { return lhs + rhs; }

		public static string op_Addition(object lhs, string rhs) { return lhs + rhs; }
	}
}
