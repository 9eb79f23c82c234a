// Stand-in for the Yodo1 SDK's Utils helper: debug lines and an empty-string test.
using UnityEngine;

namespace Yodo1
{
	public static class Utils
	{
		public static void DebugColorG(string message)
		{
			Debug.Log(message);
		}

		public static bool IsEmptyStringOrNull(string value)
		{
			return string.IsNullOrEmpty(value);
		}
	}
}
