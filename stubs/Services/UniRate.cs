// Stand-in for UniRate, the rate-this-app prompt: shown (printed, as a native alert) when the network is reachable, else it says it cannot.
using UnityEngine;

public class UniRate
{
	private static UniRate s_instance;

	public static UniRate Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new UniRate();
			}
			return s_instance;
		}
	}

	private UniRate()
	{
	}

	public void PromptIfNetworkAvailable()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			System.Console.WriteLine("[UniRate] no network: the rate prompt is not shown");
			return;
		}
		System.Console.WriteLine("[UniRate] rate prompt");
		Prime31.EtceteraAndroid.ShowAlert("Rate this game",
			"If you enjoy playing it, would you mind taking a moment to rate it? It won't take more than a minute. Thanks for your support!",
			"Rate It Now", "Remind Me Later", "No, Thanks");
	}
}
