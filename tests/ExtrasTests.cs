// J24-J28, J30-J32, J34-J38, J40, J43 and issue 5's profile and audio tests, through the example host's scenes and loop.
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using Prime31;
using Xunit;

public class ExtrasTests {
	/// <summary>
	/// Menu path most tests chain after start-up: click the menu button, then let 120 frames pass
	/// so the menu is ready before the next click.
	/// </summary>
	static readonly string[] ToMenu = { "click MenuButton", "step 120" };
	/// <summary>
	/// Read through the getter on every use, so this class keeps no reference from an earlier start
	/// between the separate Play sessions of one test.
	/// </summary>
	static ProgressManager Profile { get { return ProgressManager.SharedInstance; } }
	/// <summary>
	/// Turns a Progress into its XmlSerializer text; comparing two such strings checks every
	/// serialized field at once, not just loot.
	/// </summary>
	static string Xml(Progress p) {
		StringWriter w = new StringWriter();
		new XmlSerializer(typeof(Progress)).Serialize(w, p);
		return w.ToString();
	}

	[Fact]
	public void ProfileSavedInOneStartIsLoadedWholeInTheNext() {
		string data, saved, user;
		using (Play first = new Play()) {
			data = first.Data;
			// Starts from 5000 loot; buying the weapon below leaves 4500, so it costs 500 (5000 -
			// 500 = 4500).
			Profile.AddLoot(5000, false);
			first.Do(ToMenu).Do("click StoreButton", "step 30", "click aa01 Weapon/Collapsed", "step 10", "click BuyButton", "step 10");
			// The sound level, the tutorial box and the weapon bought above are each checked again
			// after the restart.
			first.Do("click BackButton", "step 30", "click OptionsButton", "step 30", "slider SoundSlider 0.25", "click TutorialCheck");
			Assert.Equal(4500, Profile.GetCurrentLoot());
			// Snapshot taken before quitting so the second start's loaded profile can be compared
			// field by field.
			saved = Xml(Profile.GetProgressStore());
			user = Profile.GetProgressStore().UserID();
			first.Do("quit");
		}
		// After the first start ends, the data folder holds the ALT_newprogress.txt copy as well.
		Assert.True(File.Exists(Path.Combine(data, "ALT_newprogress.txt")));
		// Passing the same folder makes this start read what the first one wrote.
		using (Play second = new Play(data)) {
			Assert.Contains("Reading:", second.Log);
			Assert.DoesNotContain("DECRYPT FAIL", second.Log);
			Assert.Equal(saved, Xml(Profile.GetProgressStore()));
			Assert.Equal(user, Profile.GetProgressStore().UserID());
			// The single purchase shows up as weapon chain level 1.
			Assert.Equal(1, Profile.GetUpgradeLevelForChainType(UpgradeChain.UpgradeType.Weapon));
			Assert.Equal(0.25f, AudioManager.Instance.SoundVolume);
			Assert.Contains("[EquipGUI]", second.Screen);
		}
	}

	[Fact]
	public void CorruptProfileFileGivesAFreshProfile() {
		string data;
		using (Play first = new Play()) {
			data = first.Data;
			// This loot must not survive the damaged file below.
			Profile.AddLoot(777);
		}
		string file = Path.Combine(data, "newprogress.txt");
		byte[] bytes = File.ReadAllBytes(file);
		// Flips bit 0x40 of the middle byte (byte 50 of a 100-byte file, for example), so the file
		// no longer decrypts.
		bytes[bytes.Length / 2] ^= 0x40;
		File.WriteAllBytes(file, bytes);
		using (Play damaged = new Play(data)) {
			// A failed decrypt yields a fresh profile: loot back to 0 and sound volume at 0.5.
			Assert.Contains("DECRYPT FAIL", damaged.Log);
			Assert.Equal(0, Profile.GetCurrentLoot());
			Assert.Equal(0.5f, Profile.GetSoundVolume());
		}
		// A block of the right key that holds no profile is wiped and saved fresh.
		byte[] junk = System.Text.Encoding.UTF8.GetBytes("<Progress><CurrentLoot>12");
		// The truncated XML decrypts without error but is not a whole Progress, so the log has no
		// DECRYPT FAIL yet loot is still 0.
		File.WriteAllBytes(file, new Warble(82572).Encrypt(ref junk));
		using (Play unreadable = new Play(data)) {
			Assert.DoesNotContain("DECRYPT FAIL", unreadable.Log);
			Assert.Equal(0, Profile.GetCurrentLoot());
		}
		// A third start on the same folder loads normally, showing that the previous start wrote a
		// readable profile.
		using (Play again = new Play(data)) {
			Assert.Contains("Loaded Data", again.Log);
		}
	}

	[Fact]
	public void ButtonTapPlaysItsNamedSoundAtTheOptionsVolume() {
		using (Play play = new Play()) {
			// Leaving the options with the back button plays the tap sound at the 0.3 just set.
			play.Do(ToMenu).Do("click OptionsButton", "step 30", "slider SoundSlider 0.3", "click BackButton");
			// Searches every AudioSource under the audio manager for the one whose clip is named
			// general_button_tap; sources with no clip are skipped.
			AudioSource tap = Array.Find(AudioManager.Instance.gameObject.GetComponentsInChildren<AudioSource>(), s => s.clip != null && s.clip.name == "general_button_tap");
			Assert.NotNull(tap);
			Assert.True(tap.isPlaying);
			Assert.Equal(0.3f, tap.volume, 3);
			// Moving the sliders while the tap source exists changes its volume, and the music
			// slider sets the music source's volume.
			play.Do("click OptionsButton", "step 30", "slider SoundSlider 0.8", "slider MusicSlider 0.1");
			Assert.Equal(0.8f, tap.volume, 3);
			Assert.Equal(0.1f, AudioManager.Instance.MusicAudioSource.volume, 3);
		}
	}

	[Fact]
	public void OptionsSlidersAndTutorialCheckAreSavedAndShownOnTheNextStart() {
		string data;
		using (Play first = new Play()) {
			data = first.Data;
			// Clicking the box once unchecks it, which marks the tutorial complete, as the log
			// line shows.
			first.Do(ToMenu).Do("click OptionsButton", "step 30", "slider SoundSlider 0.2", "slider MusicSlider 0.9", "click TutorialCheck", "step 5");
			Assert.Contains("Tutorial complete!", first.Log);
		}
		using (Play second = new Play(data)) {
			second.Do(ToMenu).Do("click OptionsButton", "step 30");
			// The next start shows the box empty and both sliders at the saved values, printed
			// with two decimals.
			Assert.Contains("TutorialCheck 'Show Tutorial' [ ], SoundSlider 'Sound' 0.20, MusicSlider 'Music' 0.90", second.Screen);
			Assert.Equal(0.9f, AudioManager.Instance.MusicVolume, 3);
			Assert.True(Profile.TutorialComplete());
			// Checking it again brings the tutorial back.
			second.Do("click TutorialCheck");
			Assert.Contains("resetting tutorial!", second.Log);
			Assert.False(Profile.TutorialComplete());
		}
	}

	[Fact]
	public void OptionsButtonsShowTheUserIdMailSupportAndToggleTheFpsCounter() {
		using (Play play = new Play()) {
			play.Do(ToMenu).Do("click OptionsButton", "step 30");
			// Upper-cased because the screen shows the id that way; it must be hidden until the
			// secret button is clicked.
			string id = Profile.GetProgressStore().UserID().ToUpper();
			Assert.DoesNotContain(id, play.Screen);
			play.Do("click SecretButton", "step 2");
			Assert.Contains("UserID: " + id, play.Screen);
			play.Do("click userIdButton");
			// The support button opens a mail link that carries the id, with the space encoded as
			// %20.
			Assert.StartsWith("mailto:", Application.s_LastURL);
			Assert.Contains("UserID:%20" + id, Application.s_LastURL);
			// 60 frames let the counter take a reading before its line is checked; a second click
			// removes it.
			play.Do("click FPSButton", "step 60");
			Assert.Matches("frame counter: [0-9.]+ FPS", play.Screen);
			play.Do("click FPSButton", "step 2");
			Assert.DoesNotContain("frame counter", play.Screen);
		}
	}

	[Fact]
	public void ResetProgressAsksThenWipesTheSavedProfile() {
		string data;
		using (Play play = new Play()) {
			data = play.Data;
			Profile.AddLoot(3000);
			Profile.AddPotion(PotionManager.PotionTypes.Valor, 2);
			// Completing the tutorial first lets the reset be seen turning it back on.
			play.Do(ToMenu).Do("click OptionsButton", "step 30", "click TutorialCheck", "click ResetProgress", "step 5");
			// Cancelling the prompt leaves the 3000 loot untouched.
			play.Do("click Cancel", "step 5");
			Assert.Equal(3000, Profile.GetCurrentLoot());
			// Confirming wipes loot and the tutorial flag, and ticks the box again.
			play.Do("click ResetProgress", "step 5", "click RESET!", "step 5");
			Assert.Contains("Your game progress has been reset.", play.Screen);
			Assert.Equal(0, Profile.GetCurrentLoot());
			Assert.False(Profile.TutorialComplete());
			Assert.True(GameOptions.SharedInstance.TutorialCheck.isChecked);
		}
		// The wipe was saved: the next start has 0 loot and every potion at 0, including the two
		// Valor potions added above.
		using (Play next = new Play(data)) {
			Assert.Equal(0, Profile.GetCurrentLoot());
			Assert.True(Profile.GetPotionQuantities().TrueForAll(p => p.Quantity == 0));
		}
	}

	[Fact]
	public void InterruptedRunIsSavedOnPauseAndComesBackPausedOnTheNextStart() {
		string data;
		float distance;
		using (Play first = new Play()) {
			data = first.Data;
			// 660 frames carry the run past 50 m, where the log shows a save; pausing then saves
			// it again.
			first.WithoutTutorial().Do("click StartButton", "step 660", "pause");
			Assert.Contains("We went 50 meters...save, save!", first.Log);
			distance = Character.SharedInstance.distanceTraveled;
			first.Do("quit");
		}
		// The quit leaves the interrupted run in savegame.txt.
		Assert.True(File.Exists(Path.Combine(data, "savegame.txt")));
		using (Play second = new Play(data)) {
			// The file is used up by the load, so the same run is not restored twice.
			Assert.False(File.Exists(Path.Combine(data, "savegame.txt")));
			Assert.StartsWith("mode: Running (paused), knight: Run", second.Screen);
			Assert.Equal(distance, Character.SharedInstance.distanceTraveled);
			// Resume waits through its countdown, hence the 240 frames before checking the run
			// mode.
			second.Do("click ResumeButton", "step 240");
			Assert.StartsWith("mode: Running, knight: Run", second.Screen);
		}
	}

	[Fact]
	public void PauseStopsTheRunAndResumeCountsDownInRealTime() {
		using (Play play = new Play()) {
			play.Do("click StartButton", "step 300", "press PauseButton", "step 5");
			float at = Character.SharedInstance.distanceTraveled;
			// Pausing sets the time scale to 0, so the next 60 frames move the knight no distance.
			Assert.Equal(0f, Time.timeScale);
			play.Do("step 60");
			Assert.Equal(at, Character.SharedInstance.distanceTraveled);
			Assert.Contains("PAUSED", play.Screen);
			play.Do("click ResumeButton", "step 10");
			// Counts observed: 3 after 10 frames, 2 after 60 more, and running after 130 more; the
			// knight stays put during the countdown.
			Assert.Contains("Count: 3", play.Screen);
			play.Do("step 60");
			Assert.Contains("Count: 2", play.Screen);
			Assert.Equal(at, Character.SharedInstance.distanceTraveled);
			play.Do("step 130");
			Assert.StartsWith("mode: Running, knight: Run", play.Screen);
			Assert.True(Character.SharedInstance.distanceTraveled > at);
		}
	}

	[Fact]
	public void QuitRunAsksThenEndsTheRunOnTheGameOverScreen() {
		using (Play play = new Play()) {
			// Answering No to the quit prompt returns to the paused run.
			play.WithoutTutorial().Do("click StartButton", "step 300", "press PauseButton", "step 5", "click QuitRunButton", "step 5", "click No", "step 5");
			Assert.StartsWith("mode: Running (paused)", play.Screen);
			// Yes ends the run on the game over screen, with the distance printed in metres.
			play.Do("click QuitRunButton", "step 5", "click Yes", "step 5");
			Assert.StartsWith("mode: Menu", play.Screen);
			Assert.Contains("[GameOverGUI]", play.Screen);
			Assert.Contains("RunDistance: " + Character.SharedInstance.LastRunDistance + "m", play.Screen);
		}
	}

	[Fact]
	public void NewsFromTheFeedFillsTheNewsPanelAndARowOpensItsLink() {
		// A two-item news feed in a temporary folder, handed to the game through GAME_NEWS_FEED.
		string feed = Path.Combine(Directory.CreateTempSubdirectory("news").FullName, "news.json");
		File.WriteAllText(feed, "[{\"NewsHeadline\":\"New outfits!\",\"NewsBody\":\"The Dread Knight is here.\",\"NewsDate\":\"2013-05-01\",\"NewsLinkURL\":\"http://news.example/dread\"}," +
			"{\"NewsHeadline\":\"Update 1.1\",\"NewsBody\":\"Fixes.\",\"NewsDate\":\"2013-04-01\",\"NewsLinkURL\":\"http://news.example/1.1\"}]");
		Environment.SetEnvironmentVariable("GAME_NEWS_FEED", feed);
		try {
			using (Play play = new Play()) {
				// The feed counts as unread until the news panel is opened.
				Assert.True(GarralioNewsManager.SharedInstance.IsUnreadNews());
				play.Do(ToMenu).Do("click NewsButton", "step 30");
				Assert.Contains("'New outfits! / 2013-05-01 / The Dread Knight is here.'", play.Screen);
				Assert.Contains("'Update 1.1 / 2013-04-01 / Fixes.'", play.Screen);
				Assert.False(GarralioNewsManager.SharedInstance.IsUnreadNews());
				// A row is clicked by its headline and opens that item's link.
				play.Do("click Update 1.1");
				Assert.Equal("http://news.example/1.1", Application.s_LastURL);
			}
		} finally {
			// Cleared so later starts in this process do not read the feed.
			Environment.SetEnvironmentVariable("GAME_NEWS_FEED", null);
		}
	}

	[Fact]
	public void SocialBugsLogInThenPostTheTweetAndTheFacebookStory() {
		// The social plugin classes keep static state across tests, so it is cleared before the
		// test and again in finally.
		TwitterAndroid.ResetState();
		FacebookAndroid.ResetState();
		try {
			using (Play play = new Play()) {
				// The bugs fly onto the main menu when it opens again.
				play.Do(ToMenu).Do("click OptionsButton", "step 5", "click BackButton", "step 200");
				Assert.Contains("buttons: TwitterBug, FacebookBug", play.Screen);
				play.Do("click TwitterBug", "step 30");
				Assert.True(TwitterAndroid.isLoggedIn());
				Assert.Contains("#DungeonRun http://game.example", play.Screen);
				play.Do("click Tweet!", "step 5");
				// Exactly one tweet is posted, and a confirmation is shown.
				Assert.Single(TwitterAndroid.updates);
				Assert.Contains("Message posted!", play.Screen);
				play.Do("click OK", "click FacebookBug", "step 30");
				// The Facebook story goes out as one stream.publish dialog, asking only for
				// publish_actions.
				Assert.Equal("stream.publish", Assert.Single(FacebookAndroid.dialogs).Key);
				Assert.Equal(new[] { "publish_actions" }, FacebookAndroid.permissions);
			}
		} finally {
			TwitterAndroid.ResetState();
			FacebookAndroid.ResetState();
		}
	}

	[Fact]
	public void ARunsNewHighScoreIsPostedToFacebookOnlyWhenHigher() {
		FacebookAndroid.ResetState();
		try {
			// The player signs in to Facebook in one start (the Facebook bug); the session is kept for the next.
			string data;
			using (Play first = new Play()) {
				data = first.Data;
				first.Do(ToMenu).Do("click OptionsButton", "step 5", "click BackButton", "step 200", "click FacebookBug", "step 30");
				Assert.True(FacebookAndroid.isSessionValid());
				// A run in the same start posts its score under the user id the login fetched.
				first.WithoutTutorial().Do("click StartButton");
				// Steps frame by frame, for at most 600 frames, until the knight has gone 5 m.
				Assert.True(first.Until(() => Character.SharedInstance.distanceTraveled > 5f, 600));
				first.Do("press PauseButton", "click QuitRunButton", "step 5", "click Yes", "step 5");
				Assert.Equal(Facebook.userId + "/scores", Assert.Single(Facebook.posts).Key);
			}
			// Recorded posts are cleared between the two starts so each start's posts are counted
			// on their own.
			FacebookAndroid.ResetState();
			using (Play play = new Play(data)) {
				play.Do("click StartButton", "step 300", "press PauseButton", "click QuitRunButton", "step 5", "click Yes", "step 5");
				// The first run of this start is higher than the stored 0, so it is posted and
				// becomes HighFBScore.
				Assert.Contains("Score write to Facebook success!", play.Log);
				Assert.Equal(Character.SharedInstance.LastRunScore, Profile.GetProgressStore().HighFBScore);
				Assert.Equal(Facebook.userId + "/scores", Assert.Single(Facebook.posts).Key);
				// This run lasts only 60 frames before quitting, scores below the stored high
				// score, and adds no post.
				play.Do("click RunAgainButton", "step 200", "click Woohoo!", "step 5", "click StartButton", "step 60", "press PauseButton",
					"click QuitRunButton", "step 5", "click Yes", "step 5");
				Assert.Contains("Score not high enough to post to FB", play.Log);
				Assert.Single(Facebook.posts);
			}
		} finally {
			FacebookAndroid.ResetState();
		}
	}

	[Fact]
	public void TheRunIsRecordedAndTheReplayButtonShowsEveryplay() {
		using (Play play = new Play()) {
			play.WithoutTutorial().Do("click StartButton", "step 60");
			// Recording is running 60 frames into the run and has stopped once the game over
			// screen is up.
			Assert.True(Everyplay.SharedInstance.IsRecording());
			play.Do("step 240", "press PauseButton", "click QuitRunButton", "step 5", "click Yes", "step 300");
			Assert.False(Everyplay.SharedInstance.IsRecording());
			Assert.Contains("[EveryplayPanel]", play.Screen);
			// The replay button writes its message to the log.
			play.Do("click EveryplayButton");
			Assert.Contains("Everyplay stand-in: show the Everyplay service", play.Log);
		}
	}

	[Fact]
	public void ABTestEndsTheRunWithAFreshProfileAndOpensTheSurvey() {
		// abTest 5f is handed to the game's start; after 400 frames the AB test scene is loaded
		// and the 900 loot is gone.
		using (Play game = new Play(abTest: 5f)) {
			Profile.AddLoot(900);
			game.Do("click StartButton", "step 400");
			Assert.Equal("ABTestScene", Application.s_LoadedLevelName);
			Assert.Equal(0, Profile.GetCurrentLoot());
			// No quit is asked for until the survey opens, 700 frames later.
			Assert.False(Host.QuitRequested);
			game.Do("step 700");
			Assert.Contains("FORM_KEY_FOV", Application.s_LastURL);
			Assert.True(Host.QuitRequested);
		}
	}

	[Fact]
	public void PromotionsAreAskedAtStartAndAroundARun() {
		using (Play play = new Play()) {
			// Promotions are set up at start with the offer wall on.
			Assert.Contains("PromotionManager stand-in: initialize (offer wall enabled)", play.Log);
			// After the first run, offers are fetched and a review is asked for, but no promotion
			// or interstitial is shown.
			play.WithoutTutorial().Do("click StartButton", "step 300", "press PauseButton", "click QuitRunButton", "step 5", "click Yes", "step 5");
			Assert.Contains("fetch and cache offers", play.Log);
			Assert.Contains("no promotion to show", play.Log);
			Assert.Contains("review request", play.Log);
			Assert.DoesNotContain("show interstitial", play.Log);
			// Back in the starting area the first run of the day gives a potion, then the interstitial.
			play.Do("click RunAgainButton", "step 200", "click Woohoo!");
			Assert.Contains("show interstitial", play.Log);
			// The offer wall's panel slides out in the starting area after a run.
			play.Do("step 60", "click FreeLootButton");
			Assert.Contains("show offer wall", play.Log);
		}
	}

	[Fact]
	public void DebugKeysCheatOnlyWithTheInspectorFlag() {
		using (Play plain = new Play()) {
			// Without the debug flag these keys change nothing: the weapon stays at level 0.
			plain.Do("key F", "key Alpha1");
			Assert.Equal(0, Profile.GetUpgradeLevelForChainType(UpgradeChain.UpgradeType.Weapon));
		}
		using (Play game = new Play(debugKeys: true)) {
			// With the flag, these four keys leave weapon level 2, one Fireball potion and a
			// '+Potion of Not Dying' notice.
			game.Do("key F", "key L", "key Alpha1", "key Alpha1");
			Assert.Equal(2, Profile.GetUpgradeLevelForChainType(UpgradeChain.UpgradeType.Weapon));
			Assert.Contains(Profile.GetPotionQuantities(), p => p.potionType == PotionManager.PotionTypes.Fireball && p.Quantity == 1);
			Assert.Contains("+Potion of Not Dying", game.Screen);
		}
	}

	// Steps frames until the server stand-in's answer has arrived (at most 5 s).
	static void Until(Play game, Func<bool> done) {
		// Unlike Play.Until, it sleeps 10 ms before each frame, so the 500 tries also give the
		// server's reply real time to arrive.
		for (int i = 0; i < 500 && !done(); i++) {
			System.Threading.Thread.Sleep(10);
			game.Do("step 1");
		}
		// Fails the test if the reply never came.
		Assert.True(done());
	}

	[Fact]
	public void FacebookWebBuildListsProductsBuysWithCreditsAndKeepsProgressOnTheServer() {
		// Binding port 0 makes the system pick a free port; stopping the listener frees it for the
		// game's server, reached through GAME_PAGE_URL.
		System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Environment.SetEnvironmentVariable("GAME_PAGE_URL", "http://127.0.0.1:" + port + "/");
		try {
			string data, saved;
			using (Play game = new Play(facebook: true)) {
				data = game.Data;
				// The start asks the server for the progress (none yet), then for new Credits orders.
				Until(game, () => FacebookProducts.instance.initialised && game.Log.Contains("new transactionID null"));
				// The credits command lists the products; product 2 is the 12000-coin sack.
				Assert.Contains("2 Sack of Loot 12000 coins", game.Do("credits").Log);
				// The page's order is unpaid: it answers with the failure callback and nothing is credited.
				game.Do("credits 1", "step 30");
				Assert.Contains("PlaceOrder(1", game.Log);
				Assert.Contains("answers CreditsPurchaseFail(", game.Log);
				Assert.Equal(0, Profile.GetCurrentLoot());
				// From here the page reports orders as paid.
				FacebookWebPage.TestPaid = true;
				game.Do("credits 2");
				// Waits until the server reports the progress saved, so the credited loot is
				// stored there.
				Until(game, () => game.Log.Contains("\"result\":\"saved\""));
				Assert.Equal(12000, Profile.GetCurrentLoot());
				// The paid order's transaction id is kept in the profile.
				Assert.Equal(1, Profile.GetProgressStore().lastFBTransactionID);
				saved = Xml(Profile.GetProgressStore());
			}
			// Both local profile files are deleted, so the server is the only place the progress
			// can come from.
			FacebookWebPage.TestPaid = false;
			File.Delete(Path.Combine(data, "newprogress.txt"));
			File.Delete(Path.Combine(data, "ALT_newprogress.txt"));
			using (Play game = new Play(data, facebook: true)) {
				// The progress comes back from the server; the order it holds is not credited twice.
				Until(game, () => game.Log.Contains("new transactionID null"));
				Assert.Equal(saved, Xml(Profile.GetProgressStore()));
			}
		} finally {
			FacebookWebPage.TestPaid = false;
			// The server and the page URL are shut down and cleared even if an assertion failed.
			FacebookServer.Stop();
			Environment.SetEnvironmentVariable("GAME_PAGE_URL", null);
		}
	}
}
