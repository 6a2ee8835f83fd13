/*
 * Drives the level scenes through the engine host and checks the in-level GUI, the level timer and
 * the exit trigger by what they show and report. Areas registers builders for a loading scene, a
 * title scene and three area scenes. Each area build assigns the shared gui field, so a test must
 * call Areas and load an area before reading gui. The timer tests build a TextTimer alone through
 * the Timer helper, which turns on StartOnLevelLoad so the timer counts from the first frame.
 */
using UnityEngine;
using Xunit;

public class LevelTests : EngineTest
{
	void Areas()
	{
		// LoadingScreen and TitleScreen are registered here so that the Replay and Exit messages
		// in the second test have scenes to reach.
		Host.Scene("LoadingScreen", () => Make("Loading").AddComponent<LoadLevelAsync>());
		Host.Scene("TitleScreen", () => Make("Title"));
		foreach (string area in new[] { "Area1", "Area2", "Area3" })
			Host.Scene(area, () =>
			{
				gui = BuildGui();
				// GameCenter is made only when no object of that name exists, so loading one area
				// after another keeps a single one; the second test finds it still present in
				// TitleScreen.
				if (!GameObject.Find("GameCenter")) Add<GameCenterController>("GameCenter");
				// The exit trigger is given the GUI object, which is where the finish time, the
				// panel change and the victory sound appear in the first test.
				Add<EndLevelTrigger>("Exit").GUI_obj = gui.gameObject;
			});
	}

	[Fact]
	public void HudCountsInTimesTheLevelAndPostsTheFinishTime()
	{
		Areas();
		Host.LoadScene("Area2");
		// The Ready animation starts between 0.18 and 0.22 seconds after load, which these two Run
		// calls bracket.
		Host.Run(0.18f);
		Assert.False(gui.Ready_obj.animation.isPlaying);
		Assert.Equal("Panel_HUD", gui.PanelManager.CurrentPanel.name);
		Assert.False(gui.HitFlashObj.enabled);
		Host.Run(0.04f);
		Assert.True(gui.Ready_obj.animation.isPlaying);
		// With timeScale at zero, two seconds of frames must not start the Go animation, so its
		// delay is counted in scaled time only.
		Time.timeScale = 0;
		Host.Run(2);
		Assert.False(gui.Go_obj.animation.isPlaying);
		Time.timeScale = 1;
		// Counting scaled time only, Go has started by 0.18 + 0.04 + 0.8 = 1.02 seconds.
		Host.Run(0.8f);
		Assert.True(gui.Go_obj.animation.isPlaying);
		Host.Run(2);
		// After 1.02 + 2 = 3.02 scaled seconds the countdown shows 118.
		Assert.Equal("118", gui.Timer.TextDisplay.Text);

		// UpdatePoints adds to a running total rather than replacing it: 100 and then 50 shows
		// 150.
		gui.SendMessage("UpdatePoints", 100);
		gui.SendMessage("UpdatePoints", 50);
		Assert.Equal("150", gui.Text_Points.Text);
		// HitFlash enables the flash overlay with its material alpha at 0.3.
		gui.SendMessage("HitFlash");
		Assert.True(gui.HitFlashObj.enabled);
		Assert.Equal(0.3f, gui.HitFlashObj.material.color.a);

		EndLevelTrigger exit = (EndLevelTrigger)GameObject.Find("Exit").GetComponent(typeof(EndLevelTrigger));
		// A collider named Crate does not finish the level, which the unchanged timeScale shows;
		// the one named Player does.
		exit.SendMessage("OnTriggerEnter", Add<Collider>("Crate"));
		Assert.Equal(1f, Time.timeScale);
		// With the timer stopped, LB_time 95.5 is posted as 9550, that is hundredths of a second,
		// while the finish-time label keeps the timer's display of 118.
		gui.Timer.StopTimer();
		gui.Timer.LB_time = 95.5f;
		exit.SendMessage("OnTriggerEnter", Add<Collider>("Player"));
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("118", gui.Text_FinishTime.Text);
		Assert.Equal("Panel_LevelFinish", gui.PanelManager.CurrentPanel.name);
		Assert.True(gui.Sound_Victory.audio.isPlaying);
		Assert.False(gui.Sound_SoundTrack.audio.isPlaying);
		// Area2 posts to the board named Town.
		Assert.Equal(new[] { new System.Collections.Generic.KeyValuePair<string, long>("Town", 9550) }, Social.ReportedScores);
		NoErrors();
	}

	[Fact]
	public void EachAreaPostsToItsLeaderboardAndMenusLeaveTheLevel()
	{
		Areas();
		// Each area posts to its own board in area order: Area1 to Farm, Area2 to Town, Area3 to
		// Base.
		string[] boards = { "Farm", "Town", "Base" };
		for (int area = 1; area <= 3; area++)
		{
			Host.LoadScene("Area" + area);
			Host.Step();
			gui.Timer.LB_time = 10;
			gui.SendMessage("FinishLevel");
			Assert.Equal(boards[area - 1], Social.ReportedScores[area - 1].Key);
		}
		// FinishLevel with LB_time 0 posts nothing, so the count stays at three.
		gui.Timer.LB_time = 0;
		gui.SendMessage("FinishLevel");
		Assert.Equal(3, Social.ReportedScores.Count);
		GameObject.Find("GameCenter").SendMessage("GC_Leaderboards");
		Assert.Equal(1, Social.LeaderboardUIShown);

		// UnPauseGame and PauseGame set timeScale to 1 and 0 and start or stop the soundtrack
		// along with it.
		gui.SendMessage("UnPauseGame");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(gui.Sound_SoundTrack.audio.isPlaying);
		gui.SendMessage("PauseGame");
		Assert.Equal(0f, Time.timeScale);
		Assert.False(gui.Sound_SoundTrack.audio.isPlaying);
		gui.SendMessage("TimerUp");
		Assert.Equal("Panel_OutOfTime", gui.PanelManager.CurrentPanel.name);
		gui.SendMessage("Death");
		Assert.Equal("Panel_Death", gui.PanelManager.CurrentPanel.name);
		// Replay reloads the current area, Area3, two frames later; timeScale is back at 1 one
		// frame after that.
		gui.SendMessage("Replay");
		Host.Step();
		Host.Step();
		Assert.Equal("Area3", Application.loadedLevelName);
		Host.Step();
		Assert.Equal(1f, Time.timeScale);
		// Exit reaches TitleScreen in two frames, and the GameCenter object is still found there.
		gui.SendMessage("Exit");
		Host.Step();
		Host.Step();
		Assert.Equal("TitleScreen", Application.loadedLevelName);
		Assert.True(GameObject.Find("GameCenter"));
		NoErrors();
	}

	/// <summary>
	/// Adds a TextTimer with a SpriteText display on its own object; StartOnLevelLoad is set true,
	/// so a caller wanting a waiting timer clears it before the first frame.
	/// </summary>
	static TextTimer Timer(TimerType type, DisplayType display, int length)
	{
		TextTimer timer = Add<TextTimer>("Timer");
		timer.TextDisplay = timer.gameObject.AddComponent<SpriteText>();
		timer.type = type;
		timer.display = display;
		timer.TimerLengthInSeconds = length;
		timer.StartOnLevelLoad = true;
		return timer;
	}

	[Fact]
	public void TimerFormatsCountingDownAndUp()
	{
		// Index d picks the six DisplayType values in declaration order. The strings match 0.52
		// seconds counted during 0.54 of run time: 125 − 0.52 = 124.48 down and 0.52 up, shown as
		// seconds, tenths and hundredths, then with minutes (124.48 s is 2:04.48).
		string[] down = { "124", "124.5", "124.48", "2:04", "2:04.5", "2:04.48" }, up = { "01", "00.5", "00.52", "0:01", "0:00.5", "0:00.52" };
		for (int d = 0; d < 6; d++)
		{
			// Host.Reset clears the previous pair, so each format starts from a fresh scene and
			// clock.
			Host.Reset();
			TextTimer countDown = Timer(TimerType.CountDown, (DisplayType)d, 125), countUp = Timer(TimerType.CountUp, (DisplayType)d, 125);
			Host.Run(0.54f);
			Assert.Equal(down[d], countDown.TextDisplay.Text);
			Assert.Equal(up[d], countUp.TextDisplay.Text);
		}
		// A timer that waits to be begun shows its starting time.
		TextTimer waiting = Timer(TimerType.CountDown, DisplayType.MinutesWithSeconds, 125);
		waiting.StartOnLevelLoad = false;
		Host.Step();
		Assert.Equal("2:05", waiting.TextDisplay.Text);
	}

	[Fact]
	public void TimerAtZeroInvokesItsMethodAfterTheDelayAndStopTimerStops()
	{
		GUI_Controller gui = BuildGui();
		TextTimer timer = Timer(TimerType.CountDown, DisplayType.Tenths, 1);
		timer.ScriptWithMethodToInvoke = gui.gameObject;
		timer.MethodToInvoke = "TimerUp";
		timer.Delay = 0.5f;
		// A one-second countdown shows 00.0 by 1.2 s, but the method runs only after the 0.5 s
		// Delay, so timeScale is still nonzero; by 1.6 s TimerUp has run, paused the game and
		// opened Panel_OutOfTime.
		Host.Run(1.2f);
		Assert.Equal("00.0", timer.TextDisplay.Text);
		Assert.NotEqual(0f, Time.timeScale);
		Host.Run(0.4f);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("Panel_OutOfTime", gui.PanelManager.CurrentPanel.name);

		TextTimer stopped = Timer(TimerType.CountUp, DisplayType.Seconds, 0);
		// TimerUp left timeScale at 0, and the timers count scaled time, so it is restored for the
		// count-up timer to advance.
		Time.timeScale = 1;
		Host.Run(1.1f);
		// StopTimer freezes the display: a further second of frames leaves the text as it was.
		stopped.StopTimer();
		string shown = stopped.TextDisplay.Text;
		Host.Run(1);
		Assert.Equal(shown, stopped.TextDisplay.Text);
	}
}
