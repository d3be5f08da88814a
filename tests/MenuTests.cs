// The menus, driven as a player would: the plane chooser and shop, the tutorial, the pause, game over,
// options and main menus, and the profile and settings that a new start of the app finds again.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>The lines that one menu shows on the printed screen, or "" when it does not show.</summary>
	static string Section (string screen, string menu)
	{
		// The screen is one printed block; a menu's header line reads like "[Main menu]", and the
		// lines under it that belong to that menu are indented by two spaces.
		string[] lines = screen.Split ('\n');
		// Skips up to the header, drops it, then keeps the indented lines. For example, "[Main
		// menu]\n  plane 1: Biplane\n  (play)\n[Options]" gives "  plane 1: Biplane\n  (play)".
		// The indent stays on each line, which is why later checks such as "(buy)\n  price: 500"
		// include it. A missing header makes SkipWhile consume everything, so the result is "".
		return string.Join ("\n", lines.SkipWhile (l => l != "[" + menu + "]").Skip (1).TakeWhile (l => l.StartsWith ("  ")));
	}

	/// <summary>Waits half a second at a time, for at most the given game seconds, until the condition holds.</summary>
	static void WaitFor (Play play, Func<bool> condition, float seconds = 60)
	{
		// The condition is tested before each half-second step, so a condition that already holds
		// costs no frames. With the default 60 s there are at most 120 steps. The counter is game
		// time that passes through the session, not wall-clock time.
		for (float waited = 0; !condition () && waited < seconds; waited += 0.5f) {
			play.Do ("wait 0.5");
		}
		// Checks once more after the loop, so a timeout fails with the last printed screen in its
		// message.
		Assert.True (condition (), "still not so after " + seconds + " s:\n" + play.Screen);
	}

	/// <summary>Runs the action, then frames until the profile that PlayerProfile encrypts on a worker thread is written.</summary>
	static void Saving (Play play, Action action)
	{
		string before = PlayerPrefs.GetString ("profile");
		action ();
		Stopwatch watch = Stopwatch.StartNew ();
		// Bounded by a real-time stopwatch rather than game time, because the write happens off
		// the game's frames. The short sleep gives the other thread time, and each 0.1 s of game
		// time lets the game pick up the result.
		while (PlayerPrefs.GetString ("profile") == before && watch.Elapsed.TotalSeconds < 10) {
			Thread.Sleep (5);
			play.Do ("wait 0.1");
		}
		Assert.NotEqual (before, PlayerPrefs.GetString ("profile"));
	}

	/// <summary>Plays until a missile hits the plane and the game over menu shows.</summary>
	static void PlayUntilHit (Play play)
	{
		// Bounded by WaitFor's 60 game seconds. The extra second afterwards lets the game over
		// menu appear before the caller reads the screen.
		WaitFor (play, () => GameState.instance.State == GameState.States.Ended);
		play.Do ("wait 1");
	}

	static void WithAccount (string account, Action test)
	{
		// The account holds only for the wrapped test. The finally clears it even when an
		// assertion throws, so later tests start signed out. Because Play.cs turns off parallel
		// test runs, no other test sees the variable while it is set.
		Environment.SetEnvironmentVariable ("PLAY_GAMES_ACCOUNT", account);
		try {
			test ();
		} finally {
			Environment.SetEnvironmentVariable ("PLAY_GAMES_ACCOUNT", null);
		}
	}

	/// <summary>
	/// Walks the three planes. The first, owned plane offers play and no previous. The Jet offers
	/// buy with its price. The last plane offers no next.
	/// </summary>
	[Fact]
	public void ChooserShowsEachPlaneWithPlayOrItsPrice ()
	{
		Play play = new Play ();
		string menu = Section (play.Do ("wait 3"), "Main menu");
		Assert.Contains ("plane 1: Biplane", menu);
		Assert.Contains ("(play)", menu);
		Assert.DoesNotContain ("(buy)", menu);
		Assert.DoesNotContain ("(previous)", menu);

		play.Do ("click next", "wait 0.3");
		menu = Section (play.Screen, "Main menu");
		Assert.Contains ("plane 2: Jet", menu);
		Assert.Contains ("(buy)\n  price: 500", menu);
		Assert.DoesNotContain ("(play)", menu);
		Assert.Contains ("(previous)", menu);
		// Moving to a plane also switches the engine sound that the screen reports to that plane's
		// engine.
		Assert.Contains ("sound playing: engine of the Jet", play.Screen);

		menu = Section (play.Do ("click next", "wait 0.3"), "Main menu");
		Assert.Contains ("plane 3: Rocket", menu);
		Assert.Contains ("price: 1500", menu);
		Assert.DoesNotContain ("(next)", menu);

		// Two steps back from the third plane return to the first, which is owned again and so
		// shows play.
		menu = Section (play.Do ("click previous", "wait 0.3", "click previous", "wait 0.3"), "Main menu");
		Assert.Contains ("plane 1: Biplane", menu);
		Assert.Contains ("(play)", menu);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void TheChooserAnswersAgainAfterAGame ()
	{
		Play play = new Play ();
		play.StartGame ();
		// Pausing, going home and then choosing the next plane shows that the chooser still takes
		// clicks once a game has run.
		play.Do ("wait 2", "click pause", "click home", "wait 1", "click next", "wait 0.3");
		Assert.Contains ("plane 2: Jet", Section (play.Screen, "Main menu"));
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void SwipeOverTheChooserChangesPlane ()
	{
		Play play = new Play ();
		// A leftward drag of 100 pixels across the chooser's row, at y 640, moves on to the next
		// plane.
		play.Do ("wait 3", "touch 500 640", "drag 400 640", "release", "wait 0.3");
		Assert.Contains ("plane 2: Jet", play.Screen);
		// Shorter than minSwipePosition, or begun outside the chooser: no change.
		play.Do ("touch 300 640", "drag 330 640", "release", "wait 0.3");
		play.Do ("touch 300 1100", "drag 500 1100", "release", "wait 0.3");
		Assert.Contains ("plane 2: Jet", play.Screen);
		// A rightward drag of 120 pixels, started inside the chooser, goes back to the previous
		// plane.
		play.Do ("touch 300 640", "drag 420 640", "release", "wait 0.3");
		Assert.Contains ("plane 1: Biplane", play.Screen);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void BuyingWithoutEnoughPointsShowsAPopUp ()
	{
		Play play = new Play ();
		// Trying to buy the Jet with the points of a fresh profile, which is 0, opens the pop-up.
		play.Do ("wait 3", "click next", "wait 0.3", "click buy", "wait 0.5");
		Assert.Contains ("[Not enough points]", play.Screen);
		// While the pop-up shows, the menu underneath takes no clicks: the session answers that
		// the button does not show.
		Assert.StartsWith ("no button 'previous' shows", play.Do ("click previous"));
		play.Do ("click ok", "wait 0.5");
		Assert.DoesNotContain ("[Not enough points]", play.Screen);
		Assert.Contains ("plane 2: Jet (locked)", Section (play.Screen, "Main menu"));
		// Plane indexes start at zero, so index 1 is the Jet, which stays locked.
		Assert.False (PlayerProfile.instance.planes.planes [1].available);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void BoughtPlaneStaysBoughtAfterARestart ()
	{
		Play play = new Play ();
		play.Do ("wait 3");
		// Seeds the points as a finished game scoring 600 reports them.
		Saving (play, () => PlayerProfile.instance.UpdateScore (600));
		// Buying the 500-point Jet from 600 points leaves 600 − 500 = 100. The buy must change the
		// stored profile for Saving to pass.
		Saving (play, () => play.Do ("click next", "wait 0.3", "click buy"));
		string menu = Section (play.Screen, "Main menu");
		Assert.Contains ("points: 100", menu);
		Assert.Contains ("(play)", menu);
		Assert.DoesNotContain ("(buy)", menu);

		// The chosen plane is the one that flies, and a new start chooses it again.
		Saving (play, () => play.StartGame ());
		Assert.Contains ("plane Jet at", play.Screen);
		// Restart quits this session and starts a new Play on the same folder, so the new start
		// reads the saved data.
		play = play.Restart ();
		menu = Section (play.Do ("wait 3"), "Main menu");
		Assert.Contains ("points: 100", menu);
		Assert.Contains ("plane 2: Jet", menu);
		Assert.Contains ("(play)", menu);
		Assert.Contains ("plane Jet at", play.Do ("click play", "wait 1"));
		Assert.Equal (GameState.States.Running, GameState.instance.State);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void FirstGameShowsTheTutorialOnce ()
	{
		Play play = new Play ();
		// The first press of play opens the tutorial instead of the game, on page 1 of 3 and with
		// no previous button.
		string tutorial = Section (play.Do ("wait 3", "click play"), "Tutorial");
		Assert.Equal (GameState.States.Tutorial, GameState.instance.State);
		Assert.Contains ("page: 1/3", tutorial);
		Assert.DoesNotContain ("(previous)", tutorial);
		Assert.Contains ("board 1: Steer", tutorial);
		tutorial = Section (play.Do ("click next", "wait 0.5"), "Tutorial");
		Assert.Contains ("page: 2/3", tutorial);
		Assert.Contains ("board 2: Missiles that meet", tutorial);
		Assert.DoesNotContain ("board 1", tutorial);
		Assert.Contains ("(previous)", tutorial);
		// No wait follows this next click, yet the page has already changed to 3/3 when the screen
		// is read.
		tutorial = Section (play.Do ("click next"), "Tutorial");
		Assert.Contains ("page: 3/3", tutorial);
		Assert.Contains ("(next) on", tutorial);

		// Next on the last page closes the tutorial and runs the game at normal speed, with a time
		// scale of 1.
		play.Do ("click next", "wait 1");
		Assert.DoesNotContain ("[Tutorial]", play.Screen);
		Assert.Equal (GameState.States.Running, GameState.instance.State);
		Assert.Equal (1f, Time.timeScale);

		// The second game from the same profile goes straight to Running with no tutorial.
		play.Do ("click pause", "click home", "wait 1", "click play", "wait 0.5");
		Assert.DoesNotContain ("[Tutorial]", play.Screen);
		Assert.Equal (GameState.States.Running, GameState.instance.State);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void OptionsShowTheTutorialAndBackClosesIt ()
	{
		Play play = new Play ();
		// The tutorial can also be opened from the options. The back key then closes only the
		// tutorial, returning to the options while the game stays Ready.
		play.Do ("wait 3", "click options", "wait 0.5", "click tutorial", "wait 0.5");
		Assert.Contains ("page: 1/3", Section (play.Screen, "Tutorial"));
		play.Do ("back", "wait 0.5");
		Assert.DoesNotContain ("[Tutorial]", play.Screen);
		Assert.Contains ("[Options]", play.Screen);
		Assert.Equal (GameState.States.Ready, GameState.instance.State);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void PauseMenuResumesRestartsAndGoesHomeWithAnAdEveryThirdTime ()
	{
		Play play = new Play ();
		play.StartGame ();
		play.Do ("wait 2", "click pause");
		Assert.Equal (GameState.States.Paused, GameState.instance.State);
		Assert.Contains ("[Pause]", play.Screen);
		play.Do ("click resume", "wait 0.5");
		Assert.Equal (GameState.States.Running, GameState.instance.State);
		Assert.DoesNotContain ("[Pause]", play.Screen);

		// showFirstAdInterval 1, then showNextAdInterval 3: ads at the first and the fourth restart or home.
		string[] ads = { "> ad shown", null, null };
		foreach (string ad in ads) {
			play.Do ("wait 2", "click pause", "wait 0.5", "click restart");
			Assert.Equal (ad != null, play.Screen.Contains ("> ad shown"));
			play.Do ("wait 0.5");
			Assert.Equal (GameState.States.Running, GameState.instance.State);
			// A restart resets the game clock to 0 as well as the state.
			Assert.Equal (0, GameState.instance.CurrentTime);
		}
		// The HUD hears each change of state once, and no more once it is gone.
		Func<int> hudHandlers = () => ((Delegate)typeof(GameState).GetField ("StateChangedListeners", BindingFlags.Static | BindingFlags.NonPublic)
			.GetValue (null)).GetInvocationList ().Count (d => d.Target is GameUI);
		// After three restarts exactly one GameUI handler remains, so restarting does not pile up
		// subscriptions.
		Assert.Equal (1, hudHandlers ());
		// The back key pauses a running game, and the options open over the pause menu.
		play.Do ("back", "wait 0.5", "click options", "wait 0.5");
		Assert.Contains ("[Options]", play.Screen);
		// Back closes the options and leaves the pause menu showing. Home from there is the fourth
		// ad-counting action.
		Assert.Contains ("[Pause]", play.Do ("back", "wait 0.5", "click home"));
		Assert.DoesNotContain ("[Options]", play.Screen);
		Assert.Contains ("> ad shown", play.Screen);
		play.Do ("wait 0.5");
		Assert.Equal (GameState.States.Ready, GameState.instance.State);
		Assert.Contains ("[Main menu]", play.Screen);
		Assert.DoesNotContain ("[Pause]", play.Screen);
		Assert.Empty (Engine.Errors);
		// Once the HUD's object is destroyed, its handler must be gone from the delegate.
		UnityEngine.Object.Destroy (Scene.Menus.OfType<GameUI> ().Single ().gameObject);
		Assert.Equal (0, hudHandlers ());
	}

	[Fact]
	public void GameOverShowsTheScoreAndHomeTheBestAndPoints ()
	{
		Play play = new Play ();
		play.StartGame ();
		PlayUntilHit (play);
		int score = GameState.instance.Score;
		Assert.True (score > 0);
		string end = Section (play.Screen, "Game over");
		Assert.Contains ("score: " + score, end);
		// A fresh profile has no earlier best, so the first score is also the best.
		Assert.Contains ("best: " + score, end);

		string menu = Section (play.Do ("click home", "wait 0.5"), "Main menu");
		Assert.Equal (GameState.States.Ready, GameState.instance.State);
		Assert.DoesNotContain ("[Game over]", play.Screen);
		// The home menu prints best then points on adjacent lines. Both equal the one game's score
		// because the profile started at 0.
		Assert.Contains ("best: " + score + "\n  points: " + score, menu);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void GameOverRestartStartsANewGame ()
	{
		Play play = new Play ();
		play.StartGame ();
		PlayUntilHit (play);
		play.Do ("click restart", "wait 0.5");
		Assert.DoesNotContain ("[Game over]", play.Screen);
		Assert.Equal (GameState.States.Running, GameState.instance.State);
		Assert.Equal (0, GameState.instance.CurrentTime);
		// A restart from game over brings the plane back, active and with its trail.
		Assert.True (GameController.instance.player.Active);
		Assert.DoesNotContain ("no trail", play.Screen);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void SignedInBestScoreGoesToTheLeaderboard ()
	{
		WithAccount ("pilot", () => {
			Play play = new Play ();
			play.StartGame ();
			PlayUntilHit (play);
			int score = GameState.instance.Score;
			// Searches Log rather than Screen because Log keeps every screen printed during the
			// waits. The achievement line may appear only on one of them.
			Assert.Contains ("> achievement " + GPGConstants.achievement_hobbyist + ": 1 steps", play.Log);
			play.Do ("click home", "wait 1", "click leaderboard");
			Assert.Contains ("> leaderboard " + GPGConstants.leaderboard_best_scores + ": pilot " + score, play.Screen);
			Assert.Empty (Engine.Errors);
		});
	}

	[Fact]
	public void ScoreUnsentWhileSignedOutGoesAtTheNextLogin ()
	{
		// Played signed out, so the score cannot be sent when the game ends.
		Play play = new Play ();
		play.StartGame ();
		PlayUntilHit (play);
		int score = GameState.instance.Score;
		play.Do ("click home", "wait 1", "click options", "wait 0.5");
		Assert.Contains ("login text: Log in", play.Screen);
		WithAccount ("pilot", () => {
			// Logging in from the options sends the stored score, which the leaderboard then lists
			// under the new account.
			play.Do ("click login", "click close", "wait 0.5", "click leaderboard");
			Assert.Contains ("> leaderboard " + GPGConstants.leaderboard_best_scores + ": pilot " + score, play.Screen);
		});
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void SoundToggleAgreesInBothMenusAndStopsTheEngine ()
	{
		Play play = new Play ();
		// Turning sound off on the main menu also stops the engine sound. The options show the
		// same setting because both menus read one shared value.
		play.Do ("wait 3", "click sound");
		Assert.Contains ("(sound) off", Section (play.Screen, "Main menu"));
		Assert.DoesNotContain ("sound playing", play.Screen);
		play.Do ("click options", "wait 0.5");
		Assert.Contains ("(sound) off", Section (play.Screen, "Options"));

		play.Do ("click sound");
		Assert.Contains ("(sound) on", Section (play.Screen, "Options"));
		Assert.Contains ("sound playing: engine of the Biplane", play.Screen);
		Assert.True (Settings.instance.SoundEnabled);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void InputButtonCyclesTheInputTypes ()
	{
		Play play = new Play ();
		play.Do ("wait 3", "click options", "wait 0.5");
		Assert.Contains ("(input) Touch", play.Screen);
		// Four clicks go Touch, Joystick, Standard, Buttons and back to Touch, and each click is
		// also checked on Settings.
		foreach (Settings.InputTypes input in new[] { Settings.InputTypes.Joystick, Settings.InputTypes.Standard, Settings.InputTypes.Buttons, Settings.InputTypes.Touch }) {
			play.Do ("click input");
			Assert.Contains ("(input) " + input, Section (play.Screen, "Options"));
			Assert.Equal (input, Settings.instance.InputType);
		}
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void LoginButtonLogsOutAndIn ()
	{
		WithAccount ("pilot", () => {
			Play play = new Play ();
			// The options menu is looked up before it opens, so it is already in Scene.Menus while
			// hidden. Its login label is then read directly.
			OptionsMenu options = Scene.Menus.OfType<OptionsMenu> ().Single ();
			play.Do ("wait 3", "click options", "wait 0.5");
			Assert.Contains ("(login) on", play.Screen);
			Assert.Equal ("Log out", options.loginText.text);
			play.Do ("click login");
			Assert.False (SocialController.instance.LoggedIn);
			Assert.Contains ("(login) off", play.Screen);
			Assert.Equal ("Log in", options.loginText.text);
			play.Do ("click login");
			Assert.True (SocialController.instance.LoggedIn);
			Assert.Contains ("(login) on", play.Screen);
			Assert.Equal ("Log out", options.loginText.text);
			Assert.Empty (Engine.Errors);
		});
	}

	[Fact]
	public void OptionsCloseByButtonAndByBackKey ()
	{
		Play play = new Play ();
		play.Do ("wait 3", "click options", "wait 0.5", "click close", "wait 0.5");
		Assert.DoesNotContain ("[Options]", play.Screen);
		play.Do ("click options", "wait 0.5", "back", "wait 0.5");
		Assert.DoesNotContain ("[Options]", play.Screen);
		Assert.Contains ("[Main menu]", play.Screen);
		// Options cover the main menu; closed by its button, it leaves the back key to the game.
		Assert.StartsWith ("no button 'play' shows in [Options]", play.Do ("click options", "wait 0.5", "click play"));
		Assert.Equal (GameState.States.Ready, GameState.instance.State);
		// The back key, pressed on the tutorial opened by play, leaves it open and the state at
		// Tutorial. Back did close the tutorial opened from the options.
		play.Do ("click close", "wait 0.5", "click play", "back", "wait 0.5");
		Assert.Contains ("[Tutorial]", play.Screen);
		Assert.Equal (GameState.States.Tutorial, GameState.instance.State);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void FacebookOpensThePage ()
	{
		Play play = new Play ();
		// The button only makes the session report the URL it opened.
		play.Do ("wait 3", "click facebook");
		Assert.Contains ("> URL opened: https://www.facebook.com/", play.Screen);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void LeaderboardWithoutAccountShowsThePopUp ()
	{
		Play play = new Play ();
		// With no account set, the leaderboard button opens a pop-up and no leaderboard line is
		// printed.
		play.Do ("wait 3", "click leaderboard", "wait 0.5");
		Assert.Contains ("[Sign-in impossible]", play.Screen);
		Assert.DoesNotContain ("> leaderboard", play.Screen);
		play.Do ("click ok", "wait 0.5");
		Assert.DoesNotContain ("[Sign-in impossible]", play.Screen);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void ProfileIsSavedEncryptedAndReloaded ()
	{
		Play play = new Play ();
		play.StartGame ();
		// The game over writes the profile, so Saving around the whole game waits for that write.
		Saving (play, () => PlayUntilHit (play));
		int score = PlayerProfile.instance.BestScore;
		Assert.True (score > 0);
		play.Do ("click home", "wait 0.5");
		// The prefs file in the test's own folder must not contain the profile's field names as
		// plain text.
		string saved = File.ReadAllText (Path.Combine (play.Folder, "playerprefs.json"));
		Assert.DoesNotContain ("bestScore", saved);
		Assert.DoesNotContain ("points", saved);

		play = play.Restart ();
		// After the restart the best score is read back from the stored profile.
		Assert.Equal (score, PlayerProfile.instance.BestScore);
		Assert.Contains ("best: " + score + "\n  points: " + score, Section (play.Do ("wait 3"), "Main menu"));
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void UnreadableProfileGivesTheDefaults ()
	{
		// Gives the test its own empty folder, named by a new GUID, so that no earlier test's
		// prefs are read.
		string folder = Path.Combine (Path.GetTempPath (), "game-tests", Guid.NewGuid ().ToString ("N"));
		Directory.CreateDirectory (folder);
		// Stores a profile of 900 best and 900 points as plain JSON, not in the form the game
		// writes.
		File.WriteAllText (Path.Combine (folder, "playerprefs.json"), "{\"profile\":\"{\\\"bestScore\\\":900,\\\"points\\\":900}\"}");
		Play play = new Play (folder);
		// The game cannot read that profile, so it starts from the defaults, with best and points
		// at 0.
		Assert.Contains ("best: 0\n  points: 0", Section (play.Do ("wait 3"), "Main menu"));
		Assert.Equal (0, PlayerProfile.instance.Points);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void SettingsSurviveARestart ()
	{
		Play play = new Play ();
		play.StartGame ();
		// Turns sound off, and with one click moves the input from Touch to Joystick, before the
		// restart.
		play.Do ("click pause", "click home", "wait 1", "click sound", "click options", "wait 0.5", "click input", "click close", "wait 0.5");
		play = play.Restart ();
		play.Do ("wait 3");
		Assert.Contains ("(sound) off", Section (play.Screen, "Main menu"));
		Assert.DoesNotContain ("sound playing", play.Screen);
		play.Do ("click options", "wait 0.5");
		Assert.Contains ("(input) Joystick", Section (play.Screen, "Options"));
		play.Do ("click close", "wait 0.5", "click play", "wait 0.5");
		Assert.DoesNotContain ("[Tutorial]", play.Screen);
		Assert.Equal (GameState.States.Running, GameState.instance.State);
		Assert.Empty (Engine.Errors);
	}
}
