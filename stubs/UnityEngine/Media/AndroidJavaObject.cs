// Stand-in for Unity's engine (UnityEngine.AndroidJavaObject): a reference to a Java object of the Android side, simulated for the classes the game uses
// (Intent, Uri, the Unity activity): calls are recorded on the object, and the activity prints the share intent that startActivity gets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal const string INTENT_CLASS = "android.content.Intent";
		internal const string URI_CLASS = "android.net.Uri";
		internal const string ACTIVITY_CLASS = "android.app.Activity";
		internal const string UNITY_PLAYER_CLASS = "com.unity3d.player.UnityPlayer";

		private const string ACTION_SEND = "android.intent.action.SEND";
		private const string ACTION_CHOOSER = "android.intent.action.CHOOSER";
		private const string EXTRA_SUBJECT = "android.intent.extra.SUBJECT";
		private const string EXTRA_TEXT = "android.intent.extra.TEXT";
		private const string EXTRA_STREAM = "android.intent.extra.STREAM";
		private const string EXTRA_INTENT = "android.intent.extra.INTENT";
		private const string EXTRA_TITLE = "android.intent.extra.TITLE";

		private string m_className;
		// a Uri's text
		private string m_text;
		// an Intent's action, type, package and extras
		private string m_action;
		private string m_type;
		private string m_package;
		private Dictionary<string, object> m_extras = new Dictionary<string, object>();

		public AndroidJavaObject(string className)
		{
			m_className = className;
		}

		internal AndroidJavaObject(string className, bool isClassReference)
		{
			m_className = className;
		}

		#region Public
		public T GetStatic<T>(string fieldName)
		{
			object value;
			if (m_className == INTENT_CLASS && fieldName == "ACTION_SEND")
			{
				value = ACTION_SEND;
			}
			else if (m_className == INTENT_CLASS && fieldName == "EXTRA_SUBJECT")
			{
				value = EXTRA_SUBJECT;
			}
			else if (m_className == INTENT_CLASS && fieldName == "EXTRA_TEXT")
			{
				value = EXTRA_TEXT;
			}
			else if (m_className == INTENT_CLASS && fieldName == "EXTRA_STREAM")
			{
				value = EXTRA_STREAM;
			}
			else if (m_className == UNITY_PLAYER_CLASS && fieldName == "currentActivity")
			{
				value = new AndroidJavaObject(ACTIVITY_CLASS, false);
			}
			else
			{
				// Java errors surface here as InvalidOperationException with the Java error name
				// in the message, whereas Unity raises AndroidJavaException.
				throw new InvalidOperationException("java.lang.NoSuchFieldError: " + m_className + "." + fieldName);
			}
			return Convert<T>(value);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			object result;
			if (m_className == URI_CLASS && methodName == "parse" && HasArgs(args, typeof(string)))
			{
				AndroidJavaObject uri = new AndroidJavaObject(URI_CLASS, false);
				uri.m_text = (string)args[0];
				result = uri;
			}
			else if (m_className == INTENT_CLASS && methodName == "createChooser" && HasArgs(args, typeof(AndroidJavaObject), typeof(string)))
			{
				AndroidJavaObject chooser = new AndroidJavaObject(INTENT_CLASS, false);
				chooser.m_action = ACTION_CHOOSER;
				chooser.m_extras[EXTRA_INTENT] = args[0];
				chooser.m_extras[EXTRA_TITLE] = args[1];
				result = chooser;
			}
			else
			{
				throw NoSuchMethod("static " + methodName, args);
			}
			return Convert<T>(result);
		}

		public void Call(string methodName, params object[] args)
		{
			Invoke(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Convert<T>(Invoke(methodName, args));
		}

		/// <summary>
		/// Empty body: nothing is released here, unlike Unity, where Dispose frees the reference to
		/// the Java object.
		/// </summary>
		public void Dispose()
		{
		}
		#endregion

		private object Invoke(string methodName, object[] args)
		{
			if (methodName == "toString" && HasArgs(args))
			{
				return JavaString();
			}

			if (m_className == INTENT_CLASS)
			{
				if (methodName == "setAction" && HasArgs(args, typeof(string)))
				{
					m_action = (string)args[0];
					return this;
				}
				if (methodName == "setType" && HasArgs(args, typeof(string)))
				{
					m_type = (string)args[0];
					return this;
				}
				if (methodName == "setPackage" && HasArgs(args, typeof(string)))
				{
					m_package = (string)args[0];
					return this;
				}
				if (methodName == "putExtra" && args != null && args.Length == 2 && args[0] is string)
				{
					m_extras[(string)args[0]] = args[1];
					return this;
				}
			}
			else if (m_className == ACTIVITY_CLASS)
			{
				if (methodName == "startActivity" && HasArgs(args, typeof(AndroidJavaObject)) && ((AndroidJavaObject)args[0]).m_className == INTENT_CLASS)
				{
					StartActivity((AndroidJavaObject)args[0]);
					return null;
				}
			}
			throw NoSuchMethod(methodName, args);
		}

		/// <summary>
		/// Prints the intent's fields to the console instead of launching an activity; a chooser
		/// intent is unwrapped to its inner intent first.
		/// </summary>
		private static void StartActivity(AndroidJavaObject intent)
		{
			object inner;
			if (intent.m_action == ACTION_CHOOSER && intent.m_extras.TryGetValue(EXTRA_INTENT, out inner) && inner is AndroidJavaObject)
			{
				Console.WriteLine("[Share] chooser: " + Line(intent.Extra(EXTRA_TITLE)));
				intent = (AndroidJavaObject)inner;
			}
			Console.WriteLine("[Share] action: " + Line(intent.m_action));
			Console.WriteLine("[Share] type: " + Line(intent.m_type));
			Console.WriteLine("[Share] package: " + Line(intent.m_package));
			Console.WriteLine("[Share] subject: " + Line(intent.Extra(EXTRA_SUBJECT)));
			Console.WriteLine("[Share] text: " + Line(intent.Extra(EXTRA_TEXT)));
			Console.WriteLine("[Share] stream: " + Line(intent.Extra(EXTRA_STREAM)));
		}

		private string Extra(string key)
		{
			object value;
			if (!m_extras.TryGetValue(key, out value) || value == null)
			{
				return null;
			}
			AndroidJavaObject javaObject = value as AndroidJavaObject;
			return javaObject != null ? javaObject.JavaString() : value.ToString();
		}

		// one line: line breaks shown as \n
		private static string Line(string text)
		{
			if (text == null)
			{
				return "(none)";
			}
			return text.Replace("\r", "\\r").Replace("\n", "\\n");
		}

		/// <summary>
		/// Only a Uri made by parse has text; any other object gives null here, while Java's
		/// toString returns a string.
		/// </summary>
		private string JavaString()
		{
			return m_text;
		}

		private static bool HasArgs(object[] args, params Type[] types)
		{
			int count = args == null ? 0 : args.Length;
			if (count != types.Length)
			{
				return false;
			}
			for (int i = 0; i < count; i++)
			{
				if (args[i] != null && !types[i].IsInstanceOfType(args[i]))
				{
					return false;
				}
			}
			return true;
		}

		private Exception NoSuchMethod(string methodName, object[] args)
		{
			return new InvalidOperationException("java.lang.NoSuchMethodError: " + m_className + "." + methodName + "(" + ArgsText(args) + ")");
		}

		private static string ArgsText(object[] args)
		{
			if (args == null)
			{
				return string.Empty;
			}
			List<string> names = new List<string>();
			foreach (object arg in args)
			{
				names.Add(arg == null ? "null" : arg.GetType().Name);
			}
			return string.Join(", ", names);
		}

		private static T Convert<T>(object value)
		{
			return value == null ? default(T) : (T)value;
		}
	}
}
