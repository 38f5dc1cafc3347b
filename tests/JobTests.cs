/*
 * Plays the game through its host with scripts of typed commands such as wait, press, show, hold,
 * type, sleep and network off, then matches the printed output. Each test starts from a new data
 * folder, unless it runs the host again on the same folder to see what a later launch loaded from
 * saved data. Tests that need a product paid before the game starts use the load-context runner,
 * so the call reaches the store of that same game.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

// One test a job, each playing the game through the host as a player does.
public class JobTests
{
	/// <summary>
	/// Each script builds on the last: Menu waits out the intro, Buy presses Return to reach the
	/// couch choice, Run starts a run, and Over waits until the run has ended on the results
	/// screen.
	/// </summary>
	const string Menu = "wait 4\n";
	const string Buy = Menu + "press Return\nwait 1\n";
	const string Run = Buy + "press Return\n";
	const string Over = Run + "wait 12\n";
	/// <summary>
	/// The same id appears in the store's purchase log and is the product that MarkPaid marks.
	/// </summary>
	const string SuperCouch = "com.pelsatia.ouchcouch.couch.supercouch";

	static string Play(string script, params string[] options)
	{
		return Game.Run(Game.NewDataFolder(), script, options);
	}

	// the texts appear in this order
	static void InOrder(string output, params string[] texts)
	{
		// Each text is escaped and the texts are joined with ".*", and (?s) lets "." cross
		// newlines; texts "a" and "b" give "(?s)a.*b", which matches only when a comes before b.
		Assert.Matches("(?s)" + string.Join(".*", System.Array.ConvertAll(texts, Regex.Escape)), output);
	}

	static int Score(string show)
	{
		// Reads the digits of the first "hud: score" in the text; with no match the group is empty
		// and int.Parse throws.
		return int.Parse(Regex.Match(show, @"hud: score (\d+)").Groups[1].Value);
	}

	[Fact]
	public void StartPlaysTheIntroThenShowsTheMenu()
	{
		// The show at 0.5 s catches the start screen before its items appear, and the one at 4 s
		// total finds the menu.
		string o = Play("wait 0.5\nshow\nwait 3.5\nshow\n");
		InOrder(o, "screen StartScreen: -", "[Sound] crash1", "[Sound] crash2", "screen StartScreen: START GAME | SETTINGS  [selected: START GAME]");
	}

	[Fact]
	public void CouchChoiceBrowsesOwnedAndLockedCouchesAroundTheCarousel()
	{
		// One LeftArrow from Big Red lands on Super Couch, three more come back to Big Red, and
		// one RightArrow lands on Unlimited Retries, so the carousel wraps over four entries.
		string o = Play(Buy + "show\npress LeftArrow\nshow\npress LeftArrow\npress LeftArrow\npress LeftArrow\nshow\npress RightArrow\nshow\n");
		InOrder(o, "Press O To Start With Big Red  [selected: Big Red]",
			"Super Couch | Faster than a speeding sofa. Takes four ouchies to stop. | $0.99 | Press O To Buy | Any purchase unlocks unlimited retries!  [selected: Super Couch (locked)]",
			"[selected: Big Red]", "[selected: Unlimited Retries (locked)]");
	}

	[Fact]
	public void BuyingALockedCouchGetsTheStoresUnpaidAnswerOrNoNetwork()
	{
		// The first Return asks the store for an unpaid product; the second is made with the
		// network off and gets a different message.
		string o = Play(Buy + "press LeftArrow\npress Return\nwait 0.5\nshow\nwait 3\nnetwork off\npress Return\nshow\n");
		InOrder(o, "[Store] purchase " + SuperCouch + ": failed, unpaid", "message: Purchase failed!", "message: No network available! Try again later.");
	}

	[Fact]
	public void BuyingACouchTheTestPaidForUnlocksAndSavesIt()
	{
		string data = Game.NewDataFolder();
		// The second plain Run on the same data folder shows Super Couch already selectable, so
		// the unlock was saved, not just held in memory.
		string o = Game.RunInContext(data, Buy + "press LeftArrow\npress Return\nwait 2\npress LeftArrow\nshow\n", stubs => Game.MarkPaid(stubs, SuperCouch));
		Assert.Contains("Press O To Start With Super Couch  [selected: Super Couch]", o);
		Assert.Contains("[GA] design Purchase:Success:SUPER_COUCH", o);
		o = Game.Run(data, Buy + "press LeftArrow\nshow\n");
		Assert.Contains("Press O To Start With Super Couch  [selected: Super Couch]", o);
	}

	[Fact]
	public void ARunCountsTheScoreLosesLivesToObstaclesJumpsAndEndsInTheResults()
	{
		string data = Game.NewDataFolder();
		// Splitting on "--- t=" leaves the text before the first show in shows[0], so shows[1] to
		// shows[3] are the three shows in order.
		string o = Game.Run(data, Run + "wait 1.9\npress Space\nwait 0.6\nshow\nwait 1.5\nshow\nwait 10\nshow\n");
		string[] shows = o.Split("--- t=");
		Assert.Contains("hearts: 3", shows[1]);
		Assert.Contains("airborne", shows[1]);
		Assert.Contains("hearts: 2", shows[2]);
		Assert.True(Score(shows[2]) > Score(shows[1]) && Score(shows[1]) > 0);
		// A second run on the same folder scores 29, so BEST stays 49 while FANS and RETRIES drop,
		// RETRIES by one per run.
		Assert.Contains("screen ResultsScreen: 0000049 | BEST: 0000049 | FANS: 2 | RETRIES: 24", shows[3]);
		Assert.DoesNotContain("CongratsScreen", o);
		o = Game.Run(data, Over + "show\n");
		Assert.Contains("screen ResultsScreen: 0000029 | BEST: 0000049 | FANS: 1 | RETRIES: 23", o);
	}

	[Fact]
	public void FansPickedUpRaiseTheScorePerStep()
	{
		// The fan count is read from the first show and must be the same at the second, half a
		// second later.
		string[] shows = Play(Run + "wait 8\nshow\nwait 0.5\nshow\n", "--infinite").Split("--- t=");
		int fans = int.Parse(Regex.Match(shows[1], @"fans x(\d+)").Groups[1].Value);
		Assert.True(fans >= 2);
		Assert.Contains("fans x" + fans, shows[2]);
		Assert.Matches(@"girl Girl\d\(Clone\) .* on the couch", shows[2]);
		int gained = Score(shows[2]) - Score(shows[1]);
		// Each step adds 1 + fans points, so with 2 fans any gain is a multiple of 3, say 9 points
		// over three steps.
		Assert.True(gained > 0 && gained % (1 + fans) == 0, gained + " points with " + fans + " fans");
	}

	[Fact]
	public void ARunStartedRightAfterTheLastOneEndedHasOnlyItsOwnObstacles()
	{
		// the last run ends while its next sequence is still waiting to come
		string o = Play(Run + "wait 3.3\npress Space\nwait 1.1\npress Return\nwait 0.1\npress Return\nwait 1.4\nshow\n", "--infinite");
		// Only the new run's single obstacle may appear, not one from the sequence left pending by
		// the run before.
		Assert.Single(Regex.Matches(o.Split("--- t=")[1], "obstacle "));
	}

	[Fact]
	public void ResultsSettingsComeBackToTheResultsAndRetryGoesToTheBuyScreen()
	{
		// LeftArrow and Return on the results open the settings, Escape comes back, and RightArrow
		// and Return retry.
		string o = Play(Over + "press LeftArrow\npress Return\nwait 1\nshow\npress Escape\nwait 1\nshow\npress RightArrow\npress Return\nwait 1\nshow\n");
		InOrder(o, "screen SettingsScreen: SOUND: ON", "screen ResultsScreen: 0000029", "screen BuyScreen: Press O To Start With Big Red");
	}

	[Fact]
	public void TheLastRetryStartsACoolDownThatRunsOnWhilePaused()
	{
		string script = Buy;
		// One run already leaves RETRIES at 24, so 25 runs, each ended and left by Return, use up
		// every retry.
		for (int i = 0; i < 25; i++)
		{
			script += "press Return\nwait 9\npress Return\nwait 1\n";
		}
		// The real three-second sleep between pause and resume must still take at least 3 seconds
		// off the timer; both readings must start with 04.
		string o = Play(script + "show\npause\nsleep 3\nresume\nwait 0.1\nshow\n");
		Assert.Contains("[GA] design RetriesDepleted", o);
		MatchCollection timers = Regex.Matches(o, @"All ouchies healed in: 04:(\d\d)");
		Assert.Equal(2, timers.Count);
		Assert.True(int.Parse(timers[1].Groups[1].Value) <= int.Parse(timers[0].Groups[1].Value) - 3);
	}

	[Fact]
	public void SettingsToggleSoundAndMusicShowCreditsRateRestoreAndGoBackToTheMenu()
	{
		string o = Play(Menu + "press RightArrow\npress Return\nwait 1\npress Return\npress RightArrow\npress Return\nshow\n"
			+ "press RightArrow\npress Return\nwait 1\nshow\npress Escape\nwait 1\n"
			+ "press RightArrow\npress RightArrow\npress Return\npress LeftArrow\npress Return\nwait 1\nshow\nwait 3\nshow\n"
			+ "press RightArrow\npress RightArrow\npress Return\nwait 1\nshow\n");
		Assert.Contains("[GA] design Setting:Audio:Off", o);
		InOrder(o, "SOUND: OFF | MUSIC: OFF", "screen CreditsScreen:", "[UniRate]", "message: No purchases to restore.",
			"screen SettingsScreen:", "screen StartScreen: START GAME | SETTINGS");
	}

	[Fact]
	public void RestoreFindsNothingOwnedOrTheCouchTheTestPaidFor()
	{
		string restore = Menu + "press RightArrow\npress Return\nwait 1\npress LeftArrow\npress LeftArrow\npress LeftArrow\npress Return\nwait 1\nshow\n";
		Assert.Contains("message: No purchases to restore.", Play(restore));
		string o = Game.RunInContext(Game.NewDataFolder(), restore + "wait 3\npress RightArrow\npress RightArrow\npress Return\nwait 1\npress LeftArrow\npress Return\nwait 1\npress LeftArrow\nshow\n", stubs => Game.MarkPaid(stubs, SuperCouch));
		InOrder(o, "message: Purchases restored: Super Couch Unlimited Retries", "Press O To Start With Super Couch  [selected: Super Couch]");
	}

	[Fact]
	public async Task CongratsAtTheThresholdLeadsToTheFollowbackFormKeptUntilItsPostSucceeds()
	{
		string data = Game.NewDataFolder();
		// A listener on port 0 takes a free port and is stopped at once, so the first run posts to
		// an address where nothing answers and the form is kept.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/form/";
		probe.Stop();
		string o = Game.Run(data, Run + "wait 370\nhold Space 0.1\nwait 4\nshow\npress Return\nwait 1\ntype @couchfan\npress Return\nwait 1\nsleep 1\nwait 0.1\nshow\n", "--infinite", "--followback-url", url);
		// The @ of the typed handle is sent form-encoded as %40.
		InOrder(o, "screen CongratsScreen: 01", "[WWW] POST " + url + " handle=%40couchfan&score=1", "screen ResultsScreen: 01");
		using (HttpListener listener = new HttpListener())
		{
			listener.Prefixes.Add(url);
			listener.Start();
			Task<string> received = Task.Run(() =>
			{
				HttpListenerContext context = listener.GetContext();
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				context.Response.Close();
				return body;
			});
			// A later launch on the same data sends the kept post again; WhenAny against a
			// five-second delay keeps the test from hanging if it never arrives.
			Game.Run(data, "wait 1\nsleep 1\nwait 0.1\n", "--followback-url", url);
			Assert.Same(received, await Task.WhenAny(received, Task.Delay(5000)));
			Assert.StartsWith("handle=%40couchfan&score=1", await received);
		}
		// Once a post has gone through, a further launch sends nothing.
		Assert.DoesNotContain("[WWW]", Game.Run(data, "wait 1\n", "--followback-url", url));
	}

	[Fact]
	public void TheScoreCapBringsThePartyBusAndTheKillScreenThenTheResults()
	{
		// After 1040 seconds of an infinite run the score stands at its cap, and the kill screen's
		// share and close both run before the results.
		string o = Play(Run + "wait 1040\nshow\npress Return\nwait 1\npress RightArrow\npress Return\nwait 8\npress RightArrow\npress RightArrow\npress Return\nwait 2\nshow\n", "--infinite");
		InOrder(o, "screen KillScreen: 0999913 | SHARE | CLOSE", "[Share] subject: I DID IT!", "broke the game!", "screen ResultsScreen: 0999913 | BEST: 0999913");
	}

	[Fact]
	public void ShareSendsTheSavedImageAndTheMessage()
	{
		string data = Game.NewDataFolder();
		string o = Game.Run(data, Over + "press RightArrow\npress Return\nwait 1\n");
		string image = Path.Combine(data, "ShareImage.png");
		InOrder(o, "[Share] action: android.intent.action.SEND", "[Share] type: image/*", "[Share] subject: Ouch! Couch Rocks!",
			"[Share] text: 1 fans flew off my #OuchCouch with 29 points!", "[Share] stream: file://" + image);
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(image)[0..4]);
	}

	[Fact]
	public void AnalyticsSendTheFunnelOfARunInOrder()
	{
		InOrder(Play(Over), "[GA] design Funnel:Launch", "[GA] design Funnel:MainMenu", "[GA] design Funnel:CouchSelect",
			"[GA] design Funnel:GameStart:Normal:BIG_RED", "[GA] design Funnel:GameComplete:Normal", "[GA] design Game:Score 29");
	}

	[Fact]
	public void TheLeaderboardGetsTheScoreAtGameOverAndShowsIt()
	{
		InOrder(Play(Over + "press RightArrow\npress RightArrow\npress Return\nwait 1\n"), "[PlayGames] score 29 posted", "[PlayGames]   1. Player 29");
	}
}
