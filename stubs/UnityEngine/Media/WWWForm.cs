// Stand-in for Unity's engine (UnityEngine.WWWForm): the fields of a web form, posted by WWW as application/x-www-form-urlencoded.
using System.Collections.Generic;

namespace UnityEngine
{
	public class WWWForm
	{
		private List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
		}

		internal List<KeyValuePair<string, string>> fields
		{
			get { return m_fields; }
		}
	}
}
