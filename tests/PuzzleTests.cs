/*
 * Tests for the safe and dial-lock puzzles and for the title and naming screens. InRoom plays the
 * same room opening as RoomTest.Play and then the steps; Flag reads the flag table directly, so an
 * unknown name throws. The safe and dial tests check that the right answer sets its flag and runs
 * its script, and the screen tests check each scene change and the stored name.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PuzzleTests : GameTest
{
	/// <summary>
	/// The room with its opening clicked away, then the steps.
	/// </summary>
	string InRoom (params string[] steps)
	{
		return Run (new[] { "scene zousyositu", "wait 1", "click EventText", "wait 1", "click EventText", "wait 0.3" }.Concat (steps).ToArray ());
	}

	static int Flag (string name)
	{
		return Manager<FlagManager> ().flags [name];
	}

	[Fact]
	public void SafeOpensWith1130AndBackReturnsToWhereThePlayerStood ()
	{
		// Up to the wall, right half a cell, face up and check: this opens the Safe scene.
		InRoom ("hold W 3", "wait 0.3", "hold D 0.4", "wait 0.3", "press W", "press Space", "wait 1.5");
		Assert.Equal ("Safe", SceneManager.GetActiveScene ().name);
		// The answer 1130 and two dismissed messages set the unlock flag, show the open safe and
		// add the old photo, which the show output lists.
		Run ("click 1", "click 1", "click 3", "click 0", "click Enter", "wait 0.5", "click EventText", "wait 1", "click EventText", "wait 0.5");
		Assert.Equal (1, Flag ("zousyosituSafeUnlock"));
		Assert.True (Find ("SafeOpen").activeSelf);
		Assert.Contains ("items: 旧照片", Run ("show"));
		Run ("click Back", "wait 2");
		Assert.Equal ("zousyositu", SceneManager.GetActiveScene ().name);
		MyCharacterController player = Find ("Player").GetComponent<MyCharacterController> ();
		// Back returns to the room at (1, 2.5), facing Top, where the player stood before the
		// check.
		Assert.Equal (new Vector3 (1, 2.5f, 0), player.transform.localPosition);
		Assert.Equal (MyCharacterController.DirState.Top, player.dirState);
	}

	[Theory]
	[InlineData ("1 2", "密码好像不对")]
	[InlineData ("1 1 3 0 0", "密码好像不对")]
	[InlineData ("9 Clear 1 1 3 0", "保险箱打开了")]
	public void SafeRunsTheSuccessScriptOnlyForExactly1130 (string keys, string message)
	{
		Run ("scene Safe");
		// Each key becomes a click, then Enter. "12" is too short and "11300" too long; Clear
		// throws away the 9, so the following 1130 is exact.
		Run (keys.Split (' ').Select (k => "click " + k).Concat (new[] { "click Enter", "wait 1" }).ToArray ());
		Assert.Contains (message, Run ("show"));
		// SafeOpen is shown only when the success script ran.
		Assert.Equal (message == "保险箱打开了", Find ("SafeOpen").activeSelf);
	}

	[Fact]
	public void LockDialsStartFromTheFlagPaddedWithZeros ()
	{
		Run ("scene Naming");
		// Naming is loaded first so the FlagManager exists before the room; 42 is read as four
		// dials, padded to 0, 0, 4, 2.
		Manager<FlagManager> ().flags ["dialLockNumber"] = 42;
		InRoom ();
		Assert.Equal (new[] { 0, 0, 4, 2 }, Find ("DialLock").GetComponent<Lock> ().numbers);
	}

	[Fact]
	public void EachDialChangeIsStoredAndTheAnswerRunsTheLockScript ()
	{
		InRoom ();
		Lock dial = Find ("DialLock").GetComponent<Lock> ();
		CutScene cutScene = Find ("CutScene").GetComponent<CutScene> ();
		// Dial 0 is the thousands digit: 6 on dial 1 and 1 on dial 2 store 0·1000 + 6·100 + 1·10 +
		// 0 = 610.
		dial.SetNumber (1, 6);
		dial.SetNumber (2, 1);
		Assert.Equal (610, Flag ("dialLockNumber"));
		Assert.False (cutScene.isStart);
		// Dial 3 set to 4 gives 614, which is the answer and starts the lock's cut scene.
		dial.SetNumber (3, 4);
		Assert.Equal (614, Flag ("dialLockNumber"));
		Run ("wait 1", "click EventText", "wait 0.5");
		Assert.Equal (1, Flag ("dialUnlocked"));
	}

	[Fact]
	public void ATapOnTheTitleGoesOnToTheNamingScreen ()
	{
		// The tap logs its sound at once, but the scene is still TitleMenu after 0.3 s and becomes
		// Naming 1.5 s later.
		Run ("scene TitleMenu", "wait 1", "click Title", "wait 0.3");
		Assert.Contains ("SE ok", EngineHost.Log);
		Assert.Equal ("TitleMenu", SceneManager.GetActiveScene ().name);
		Run ("wait 1.5");
		Assert.Equal ("Naming", SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void NamingStoresTheNameAndGoesOnToTheFirstRoom ()
	{
		Run ("scene Naming", "wait 1", "type NameField 小明", "click Next", "wait 3");
		Assert.Equal ("小明", Manager<FlagManager> ().saveData.playerName);
		Assert.Equal ("zousyositu", SceneManager.GetActiveScene ().name);
		// The room's opening text, read after 2 s, includes the stored name.
		Assert.Contains ("小明倒在", Run ("wait 2", "show"));
	}

	[Theory]
	[InlineData ("")]
	[InlineData (" ")]
	[InlineData ("　")]
	public void ABlankNameGivesTheDefault (string name)
	{
		Run ("scene Naming", "wait 1", "type NameField " + name, "click Next");
		// Empty, an ASCII space and a full-width space all count as blank and give the default
		// name.
		Assert.Equal ("孝志", Manager<FlagManager> ().saveData.playerName);
	}

	[Fact]
	public void NamingBackReturnsToTheTitle ()
	{
		Run ("scene Naming", "wait 1", "click Back", "wait 2");
		Assert.Equal ("TitleMenu", SceneManager.GetActiveScene ().name);
	}
}
