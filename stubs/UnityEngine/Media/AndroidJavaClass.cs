// Stand-in for Unity's engine (UnityEngine.AndroidJavaClass): a reference to a Java class of the Android side (its static fields and methods, see AndroidJavaObject).
using System;

namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
			: base(CheckClass(className), true)
		{
		}

		private static string CheckClass(string className)
		{
			if (className != INTENT_CLASS && className != URI_CLASS && className != UNITY_PLAYER_CLASS)
			{
				throw new InvalidOperationException("java.lang.ClassNotFoundException: " + className);
			}
			return className;
		}
	}
}
