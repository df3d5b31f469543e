/*
 * Tests for moving between scenes and for the chase built on them: fades and loading, carrying
 * place, facing and pace over, the enemy's start margin, escape, hiding, a random chase, game over
 * and the ending. Play dismisses the room's opening and, when chased is set, also opens the owl
 * cage and takes the door into nakaniwa with the enemy in sight. The managers keep their state
 * across scene loads, which the tests read through Manager and EngineHost.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SceneChangeTests : GameTest
{
	/// <summary>
	/// The room with its opening clicked away; chased: the owl cage opened (the chase starts) and the
	/// door to nakaniwa taken with the enemy in sight, nakaniwa's opening clicked away.
	/// </summary>
	string Play (bool chased, params string[] steps)
	{
		string[] opening = { "scene zousyositu", "wait 1", "click EventText", "wait 1", "click EventText", "wait 0.3" };
		// Up to the cage, left, face it and check to start the chase; then right to the door,
		// through it, and dismiss nakaniwa's opening.
		string[] chase = { "hold W 3", "wait 0.3", "hold A 0.4", "wait 0.3", "press W", "press Space", "wait 1", "click EventText", "wait 0.5",
			"hold D 0.4", "wait 0.3", "press W", "press Space", "wait 3", "click EventText", "wait 0.3" };
		// Without a chase an empty array is joined, so only the opening and the steps run.
		return Run (opening.Concat (chased ? chase : new string[0]).Concat (steps).ToArray ());
	}

	static MyCharacterController Character (string name)
	{
		return Find (name).GetComponent<MyCharacterController> ();
	}

	static bool Covered ()
	{
		// True while any draw without text has nonzero alpha, which the tests take as the fade
		// overlay covering the screen; text draws such as NowLoading are excluded.
		return EngineHost.Drawn.Any (d => d.text == null && d.color.a > 0f);
	}

	[Fact]
	public void DoorFadesOutShowsLoadingLoadsTheSceneAndItsScriptFadesIn ()
	{
		// 0.5 s after the door is checked, the fade out is covering the screen.
		Play (false, "hold W 3", "wait 0.3", "press Space", "wait 0.5");
		Assert.True (Covered ());
		List<string> labels = new List<string> ();
		// 90 frames, collecting every drawn label, cover the loading screen and the load of
		// nakaniwa while it is still covered; the fade in ends within 1.5 s more.
		for (int i = 0; i < 90; i++) {
			EngineHost.Frame ();
			labels.AddRange (EngineHost.Drawn.Select (d => d.text));
		}
		Assert.Contains ("NowLoading", labels);
		Assert.Equal ("nakaniwa", SceneManager.GetActiveScene ().name);
		Assert.True (Covered ());
		Run ("wait 1.5");
		Assert.False (Covered ());
		Assert.Equal (new Vector3 (0, -2, 0), Find ("Player").transform.localPosition);
	}

	[Fact]
	public void LongFormTakesOverPlaceFacingAndPaceAndSavedObjectsKeepTheirPlace ()
	{
		// The route goes down and left to a check, back right and up through the door, then
		// returns running and faces S through the same door.
		Play (false, "hold S 0.65", "wait 0.3", "hold A 1.4", "wait 0.3", "press W", "press Space", "wait 1.5", "click EventText", "wait 0.5",
			"hold D 1.4", "wait 0.3", "hold W 3", "wait 0.3", "press Space", "wait 3", "click EventText", "wait 1", "press R",
			"press S", "wait 0.3", "press Space", "wait 3");
		Assert.Equal ("zousyositu", SceneManager.GetActiveScene ().name);
		MyCharacterController player = Character ("Player");
		Assert.Equal (new Vector3 (0, 2.5f, 0), player.transform.localPosition);
		Assert.Equal (MyCharacterController.DirState.Bottom, player.dirState);
		Assert.True (player.isRun);
		// The take-over flag is cleared once the new scene has used it, and Box is expected back
		// at (-3, 0).
		Assert.False (Manager<FadeManager> ().isTakeOver);
		Assert.Equal (new Vector3 (-3, 0, 0), Find ("Box").transform.localPosition);
	}

	[Fact]
	public void ChaseStartsAndTheEnemyIsFrozenWhileAScriptRuns ()
	{
		Play (false, "hold W 3", "wait 0.3", "hold A 0.4", "wait 0.3", "press W", "press Space", "wait 1", "click EventText", "wait 0.5");
		Assert.Equal (1, Manager<FlagManager> ().flags ["OwlHeadChasing"]);
		Assert.True (Manager<FadeManager> ().isChase);
		Assert.Contains ("BGM nightmare", EngineHost.Log);
		AILerp enemy = Find ("OwlHead").GetComponent<AILerp> ();
		Assert.True (enemy.canMove);
		// Checking an event mid-chase freezes the enemy, and it moves again once both messages of
		// that script are dismissed.
		Run ("hold A 0.4", "wait 0.3", "press W", "press Space", "wait 0.5");
		Assert.False (enemy.canMove);
		Run ("wait 0.5", "click EventText", "wait 2", "click EventText", "wait 0.5");
		Assert.True (enemy.canMove);
		// The safe answers with a message in a chase, instead of going to the scene Safe.
		Run ("hold D 1.4", "wait 0.3", "press W", "press Space", "wait 1.5");
		Assert.Equal ("zousyositu", SceneManager.GetActiveScene ().name);
		Assert.Contains ("没空开保险箱", Run ("show"));
	}

	[Fact]
	public void ChaseIsCarriedIntoTheNextSceneAndTheEnemyComesAfterItsMargin ()
	{
		Play (true);
		// On arrival the margin is 2.125, compared to three decimals; the enemy is hidden and
		// appears, moving, 2 s later.
		Assert.Equal (2.125f, Manager<FadeManager> ().player_Enemy_distance, 3);
		GameObject enemy = Find ("OwlHead");
		Assert.False (enemy.activeSelf);
		Run ("wait 2");
		Assert.True (enemy.activeSelf);
		Assert.True (enemy.GetComponent<AILerp> ().canMove);
	}

	[Fact]
	public void TwoSceneChangesOutOfSightEscapeAndFirstEncountRunsOnce ()
	{
		// Two door checks out of the enemy's sight end the chase in zousyositu, fade its music out
		// and clear OwlHeadChasing.
		Play (true, "press Space", "wait 2.5", "press Space", "wait 3");
		Assert.Equal ("zousyositu", SceneManager.GetActiveScene ().name);
		Assert.False (Manager<FadeManager> ().isChase);
		Assert.Contains ("Stop nightmare fade out 2s", EngineHost.Log);
		Assert.Equal (0, Manager<FlagManager> ().flags ["OwlHeadChasing"]);
		Assert.Contains ("甩掉它了", Run ("show"));
		Run ("click EventText", "wait 1", "click EventText", "wait 0.5");
		Assert.Equal (1, Manager<FlagManager> ().flags ["FirstEncount"]);
		// FirstEncount is already 1, so calling it again starts no cut scene.
		Character ("Player").FirstEncount ();
		Assert.False (Find ("CutScene").GetComponent<CutScene> ().isStart);
	}

	[Fact]
	public void GoingBackToTheSceneTheChaseCameFromSetsTheMarginToZero ()
	{
		// Returning through the door the chase came from gives a margin of 0, no escape, and the
		// enemy shown at once.
		Play (true, "press S", "wait 0.3", "press Space", "wait 3");
		Assert.Equal ("zousyositu", SceneManager.GetActiveScene ().name);
		Assert.Equal (0f, Manager<FadeManager> ().player_Enemy_distance);
		Assert.False (Manager<FadeManager> ().isSuccessEscape);
		Assert.True (Find ("OwlHead").activeSelf);
	}

	[Fact]
	public void ANewGameAfterAChaseStartsWithFreshFlagsItemsAndNoChase ()
	{
		Play (true);
		Manager<ItemManager> ().SetValue ("key", 1);
		// Clearing the log here lets the last assert see only the new game.
		EngineHost.TakeLog ();
		Run ("click MenuOpen", "wait 0.5", "click ExitGame", "click YesButton", "wait 3");
		Assert.Equal ("TitleMenu", SceneManager.GetActiveScene ().name);
		Assert.False (Manager<FadeManager> ().isChase);
		Assert.All (Manager<FlagManager> ().flags.Values, value => Assert.Equal (0, value));
		Assert.Empty (Manager<ItemManager> ().itemList);
		Assert.Equal (0, Manager<ItemManager> ().items ["key"].flagValue);
		// The combination table is not emptied by a new game, and game time restarts near zero.
		Assert.Single (Manager<ItemManager> ().combinations);
		Assert.InRange (Manager<FlagManager> ().saveData.gameTime, 0f, 3f);
		Run ("click Background", "wait 2", "click Next", "wait 4");
		Assert.Contains ("……醒来时", Run ("show"));
		Assert.False (Find ("OwlHead").activeSelf);
		// The new game's room must start without the enemy, any logged exception or the roar2
		// sound.
		Assert.DoesNotContain (EngineHost.Log, l => l.Contains ("Exception") || l == "SE roar2");
	}

	[Fact]
	public void HidingInAChaseOutlastsItAndHideExitRunsFirstEncount ()
	{
		// Hiding in a chase shows HidePanel, hides the controls and stops all music.
		Play (true, "press D", "wait 0.2", "press Space", "wait 1");
		Assert.True (Find ("HidePanel").activeSelf);
		Assert.False (Find ("ControlPanel").activeSelf);
		Assert.Contains ("Stop all BGM", EngineHost.Log);
		// Staying hidden for 15 s plays gatyabatan and ends the chase; leaving then runs its
		// script.
		Run ("wait 15");
		Assert.Contains ("SE gatyabatan", EngineHost.Log);
		Assert.False (Manager<FadeManager> ().isChase);
		Run ("click HideExit", "wait 2.5");
		Assert.False (Find ("HidePanel").activeSelf);
		Assert.Contains ("（呼……呼……", Run ("show"));
	}

	[Fact]
	public void RandomChaseAtTheWindowPutsTheEnemyBehindThePlayerAndChases ()
	{
		Play (false, "hold W 0.4", "wait 0.3", "hold A 3", "wait 0.3");
		GameObject enemy = Find ("OwlHead");
		// The chase at the window is random, so the check repeats, up to 100 times, until the
		// enemy appears.
		for (int i = 0; i < 100 && !enemy.activeSelf; i++) {
			Run ("press Space", "wait 0.3", "click EventText", "wait 0.3");
		}
		// The enemy is placed at (5, -3) and starts moving within 0.6 s.
		Assert.Equal (new Vector3 (5, -3, 0), enemy.transform.localPosition);
		Assert.Equal (1, Manager<FlagManager> ().flags ["OwlHeadChasing"]);
		Run ("wait 0.6");
		Assert.True (Manager<FadeManager> ().isChase);
		Assert.True (enemy.GetComponent<AILerp> ().canMove);
		Assert.Contains ("BGM nightmare", EngineHost.Log);
		// A second hit leaves the chase's BGM playing, one copy.
		Find ("CutScene").GetComponent<CutScene> ().Invoke ("Chase", 0f);
		Run ("wait 0.1");
		// A second Chase call must leave exactly one source playing nightmare.
		Assert.Single (Find ("SoundManager").GetComponents<AudioSource> (), s => s.isPlaying && s.clip.name == "nightmare");
	}

	[Theory]
	[InlineData (NetworkReachability.ReachableViaLocalAreaNetwork, 1)]
	[InlineData (NetworkReachability.NotReachable, 0)]
	public void DeathFadesInTheGameOverPanelWithItsButtonsAndTweetShares (NetworkReachability network, int shares)
	{
		// Reachability decides whether Tweet shares: one SocialConnector line when reachable, none
		// when not.
		Application.internetReachability = network;
		Play (false, "hold D 0.4", "wait 0.3", "hold S 3", "wait 0.3", "press D", "wait 0.5", "press Space", "wait 1.5", "click EventText", "wait 0.8");
		GameObject panel = Find ("GameOverPanel");
		float alpha = panel.GetComponent<Image> ().color.a;
		// Partway through the fade the panel's alpha is between 0.1 and 0.9 and Tweet is still
		// hidden; after 1.7 s more the alpha is 1 and both buttons show.
		Assert.InRange (alpha, 0.1f, 0.9f);
		Assert.False (Find ("Tweet").activeSelf);
		Run ("wait 1.7");
		Assert.Equal (1f, panel.GetComponent<Image> ().color.a);
		Assert.True (Find ("Tweet").activeSelf && Find ("GotoTitle").activeSelf);
		Assert.False (Character ("Player").isControl);
		// Clearing the log means the count covers only the Tweet click.
		EngineHost.TakeLog ();
		Run ("click Tweet");
		Assert.Equal (shares, EngineHost.TakeLog ().Count (l => l.StartsWith ("SocialConnector") && l.Contains ("之后被吃得面目全非了。")));
	}

	[Fact]
	public void EndingWritesResultAndEndTweetShowsAndSharesIt ()
	{
		Play (false);
		Assert.False (Find ("Result").activeSelf || Find ("EndTweet").activeSelf);
		// The unlock flag is set directly, so the route below reaches the ending without solving
		// the safe.
		Manager<FlagManager> ().SetFlag ("zousyosituSafeUnlock", 1);
		Run ("hold W 3", "wait 0.3", "press Space", "wait 3", "click EventText", "wait 0.3",
			"hold A 0.15", "wait 0.3", "hold W 3", "wait 0.3", "press D", "wait 0.3", "press Space", "wait 3");
		CutScene cutScene = Find ("CutScene").GetComponent<CutScene> ();
		// clearTime is eight digits and colons, and the Result text is built from the difficulty
		// and that time.
		Assert.Matches ("^[0-9:]{8}$", cutScene.clearTime);
		Assert.Equal ("难度\n" + Manager<FlagManager> ().saveData.difficulty + "\n\n\n通关时间\n" + cutScene.clearTime, Find ("Result").GetComponent<Text> ().text);
		Assert.Equal ("HAPPY END", Find ("EndTweet").GetComponentInChildren<Text> ().text);
		Assert.True (Find ("Result").activeSelf && Find ("EndTweet").activeSelf);
		Run ("click EndTweet");
		Assert.Contains (EngineHost.Log, l => l.StartsWith ("SocialConnector") && l.Contains ("以HAPPY END通关了猫头鹰！\n通关时间 " + cutScene.clearTime));
	}
}
