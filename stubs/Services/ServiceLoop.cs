// Stand-in plumbing for the outside services (GameAnalytics): what they do on their own in a running app, driven by the engine's frame loop and quit.
namespace UnityStub
{
	internal static class ServiceLoop
	{
		// once a frame, with the frame's game time
		internal static void Frame(float dt)
		{
			GA_Queue.Tick(dt);
		}

		// when the app quits: the analytics queue is sent
		internal static void Quit()
		{
			GA_Queue.Submit();
		}
	}
}
