// Stand-in for Prime31's Android plugins (namespace Prime31): Etcetera's native alert dialog, shown as a printed line.
namespace Prime31
{
	public static class EtceteraAndroid
	{
		internal static void ShowAlert(string title, string message, params string[] buttons)
		{
			string line = "[Alert] " + title + ": " + message;
			foreach (string button in buttons)
			{
				line += " [" + button + "]";
			}
			System.Console.WriteLine(line);
		}
	}
}
