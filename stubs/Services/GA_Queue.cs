// Stand-in for GameAnalytics (the GA_Queue class of its Unity SDK): the queue of events; sent every few seconds of game time, at once on ForceSubmit, and when the app quits.
using System.Collections.Generic;
using GameAnalyticsSDK;

public static class GA_Queue
{
	// seconds of game time between two sends
	private const float SUBMIT_INTERVAL = 5f;

	private static List<GA_Event> s_queue = new List<GA_Event>();
	private static float s_sinceSubmit;

	public static void ForceSubmit()
	{
		Submit();
	}

	internal static void Enqueue(GA_Event gaEvent)
	{
		s_queue.Add(gaEvent);
	}

	// one frame of game time (from UnityStub.ServiceLoop)
	internal static void Tick(float dt)
	{
		s_sinceSubmit += dt;
		if (s_sinceSubmit >= SUBMIT_INTERVAL)
		{
			Submit();
		}
	}

	internal static void Submit()
	{
		s_sinceSubmit = 0f;
		if (s_queue.Count == 0)
		{
			return;
		}
		List<GA_Event> batch = s_queue;
		s_queue = new List<GA_Event>();
		GA_Submit.Send(batch);
	}
}
