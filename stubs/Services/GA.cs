// Stand-in for GameAnalytics (the GA class of its Unity SDK): design and business events, queued in GA_Queue and sent from there.
using System;

public static class GA
{
	public static class API
	{
		// design events: game flow, with an optional value
		public static class Design
		{
			public static void NewEvent(string eventName)
			{
				GA_Queue.Enqueue(new GameAnalyticsSDK.GA_Event("design", eventName, null, null, null));
			}

			public static void NewEvent(string eventName, float eventValue)
			{
				GA_Queue.Enqueue(new GameAnalyticsSDK.GA_Event("design", eventName, eventValue, null, null));
			}
		}

		// business events: purchases, an amount in a currency
		public static class Business
		{
			public static void NewEvent(string eventName, string currency, int amount)
			{
				GA_Queue.Enqueue(new GameAnalyticsSDK.GA_Event("business", eventName, null, currency, amount));
			}
		}
	}
}
