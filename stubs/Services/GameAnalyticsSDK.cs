// Stand-in for GameAnalytics (namespace GameAnalyticsSDK of its Unity SDK): a queued event, and the sending of a batch of them (printed, one line an event).
using System.Collections.Generic;
using System.Globalization;

namespace GameAnalyticsSDK
{
	public sealed class GA_Event
	{
		private string m_category;
		private string m_eventId;
		private float? m_value;
		private string m_currency;
		private int? m_amount;

		internal GA_Event(string category, string eventId, float? value, string currency, int? amount)
		{
			m_category = category;
			m_eventId = eventId;
			m_value = value;
			m_currency = currency;
			m_amount = amount;
		}

		// e.g. "design Game:Score 123", "business Purchase:Item:X USD 99"
		public override string ToString()
		{
			string line = m_category + " " + m_eventId;
			if (m_value.HasValue)
			{
				line += " " + m_value.Value.ToString(CultureInfo.InvariantCulture);
			}
			if (m_currency != null)
			{
				line += " " + m_currency;
			}
			if (m_amount.HasValue)
			{
				line += " " + m_amount.Value.ToString(CultureInfo.InvariantCulture);
			}
			return line;
		}
	}

	public static class GA_Submit
	{
		internal static void Send(List<GA_Event> batch)
		{
			foreach (GA_Event gaEvent in batch)
			{
				System.Console.WriteLine("[GA] " + gaEvent);
			}
		}
	}
}
