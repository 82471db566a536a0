// Stand-in for the Unity engine: UnityEngine.Assertions (an assertion that fails is logged as an error, as in Unity).
namespace UnityEngine.Assertions
{
	public static class Assert
	{
		public static bool raiseExceptions = false;
		static void Fail(string message)
		{
			Debug.LogError("Assertion failed" + (message != null ? ": " + message : ""));
		}
		public static void IsTrue(bool condition, string message = null) { if (!condition) Fail(message); }
		public static void IsFalse(bool condition, string message = null) { if (condition) Fail(message); }
		public static void IsNull(object value, string message = null) { if (!IsNullObject(value)) Fail(message); }
		public static void IsNotNull(object value, string message = null) { if (IsNullObject(value)) Fail(message); }
		public static void AreEqual<T>(T expected, T actual, string message = null) { if (!Equals(expected, actual)) Fail(message ?? expected + " != " + actual); }
		public static void AreNotEqual<T>(T expected, T actual, string message = null) { if (Equals(expected, actual)) Fail(message); }
		static bool IsNullObject(object v) { return v == null || (v is Object && !(Object)v); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform { }
}
