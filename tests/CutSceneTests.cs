/*
 * Drives the game through the GameTest base's command scripts (scene loads, waits, clicks, held
 * and pressed keys, typed text) and checks what the cut-scene scripts do: the text shown, whether
 * the player has control, and the flags and items the managers hold. Room and Bookshelf are
 * command lists run in that order, since Bookshelf starts where Room leaves the player. Several
 * tests write flags directly between steps so that a script meets a chosen value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CutSceneTests : GameTest
{
	// The room with its opening message clicked away.
	static readonly string[] Room = { "scene zousyositu", "wait 1", "click EventText", "wait 1", "click EventText", "wait 0.3" };
	// From the room's start to the bookshelf's CHOOSE, its question clicked through.
	static readonly string[] Bookshelf = { "hold W 3", "wait 0.3", "hold A 1.4", "wait 0.3", "press W", "press Space", "wait 2", "click EventText" };

	static string Shown { get { return Find ("TextArea").GetComponentInChildren<Text> ().text; } }

	static bool Control { get { return Find ("Player").GetComponent<MyCharacterController> ().isControl; } }

	/// <summary>
	/// It returns the manager's own dictionary, so a test's writes are what the next script step
	/// reads.
	/// </summary>
	static Dictionary<string, int> Flags { get { return Manager<FlagManager> ().flags; } }

	static List<string> Items { get { return Manager<ItemManager> ().itemList; } }

	[Fact]
	public void RoomOpeningScriptShowsItsMessageThenGivesControl ()
	{
		string screen = Run ("scene zousyositu", "wait 2", "show");
		Assert.Contains ("醒来时", screen);
		Assert.Contains ("no control", screen);
		Run ("click EventText", "wait 1", "click EventText", "wait 0.3");
		Assert.True (Control);
	}

	[Fact]
	public void OpeningScriptIsPassedOverOnceItsFlagIsSet ()
	{
		Run ("scene TitleMenu");
		Flags ["zousyosituOpening"] = 1;
		Run ("scene zousyositu", "wait 1");
		Assert.False (Find ("EventText").activeSelf);
		Assert.True (Control);
	}

	[Fact]
	public void ScriptTextGivesStepsOfTaggedFieldsAndNewListsEachCall ()
	{
		// Lines split on \n or \r\n, steps split on "_,", and fields split on commas, with the tag
		// keeping its colon. Line one gives TIME: 0 and SETFLAG: a 1, and line two gives TIME: 0.5
		// and END: followed by one empty field, as the joined string shows.
		List<List<List<string>>> steps = CutSceneUtil.GetCutSceneData_String ("TIME:0_,SETFLAG:a,1_,\r\nTIME:0.5_,\nEND:_,");
		Assert.Equal ("TIME:|0;SETFLAG:|a|1/TIME:|0.5;END:|", string.Join ("/", steps.Select (s => string.Join (";", s.Select (c => string.Join ("|", c))))));
		List<List<List<string>>> first = CutSceneUtil.GetCutSceneData ("zousyositu/BlueBook");
		// Emptying a list from the first call must leave the second call's data whole, so results
		// are not shared between calls.
		first [0] [1].Clear ();
		Assert.Equal ("IFEVENT:", CutSceneUtil.GetCutSceneData ("zousyositu/BlueBook") [0] [1] [0]);
	}

	[Fact]
	public void TwoPageMessageIsTypedClickedThroughAndNamesThePlayer ()
	{
		Run ("scene Naming", "wait 1", "type NameField 小明", "click Next", "wait 4", "click EventText", "wait 1", "click EventText", "wait 0.3",
			"hold A 2", "wait 0.3", "press Space", "wait 0.2");
		// A length of 1 to 4 shows the page is still being typed when it is checked.
		Assert.InRange (Shown.Length, 1, 4);
		Run ("click EventText");
		Assert.Equal ("书桌的抽屉没有上锁。\n拉开一看，\n里面放着一把旧钥匙。\n钥匙上刻着一只猫头鹰。\n", Shown);
		Run ("wait 3");
		// Three seconds with no click do not move the script on, and nothing is given until the
		// pages are clicked away.
		Assert.Empty (Items);
		Run ("click EventText", "wait 1");
		Assert.Equal ("小明把钥匙收好了。", Shown);
		Run ("click EventText", "wait 0.5");
		Assert.False (Find ("EventText").activeSelf);
		Assert.Equal (new[] { "key" }, Items);
		Assert.True (Control);
	}

	/// <summary>
	/// Both 1 and 2 must reach the same empty-drawer text, so the branch does not depend on the
	/// flag being exactly one.
	/// </summary>
	[Theory]
	[InlineData (1)]
	[InlineData (2)]
	public void IfEventRunsItsScriptForEitherValue (int deskChecked)
	{
		Run (Room);
		Flags ["deskChecked"] = deskChecked;
		Run ("hold A 2", "wait 0.3", "press Space", "wait 1.5");
		Assert.Equal ("抽屉里已经空了。", Shown);
		Run ("click EventText", "wait 0.5");
		Assert.Empty (Items);
		Assert.True (Control);
	}

	[Fact]
	public void ChoiceNullCancelsAndGivesControlBack ()
	{
		Run (Room);
		Run (Bookshelf);
		Assert.True (Find ("ChoiceCanvas").activeSelf);
		Assert.Equal ("算了", Find ("Choice3").GetComponentInChildren<Text> ().text);
		EngineHost.TakeLog ();
		Run ("click Choice3", "wait 0.5");
		Assert.Contains ("SE cancel", EngineHost.TakeLog ());
		Assert.False (Find ("ChoiceCanvas").activeSelf);
		Assert.True (Control);
		// The second CHOOSE's buttons run only its own choices.
		Run ("press Space", "wait 2", "click EventText", "click Choice1");
		Assert.Single (EngineHost.TakeLog (), "SE ok");
	}

	[Fact]
	public void ChosenDocumentHoldsTheScriptUntilClickedAway ()
	{
		Run (Room);
		Run (Bookshelf);
		Run ("click Choice1", "wait 1");
		Text document = Find ("EventDocument").GetComponentInChildren<Text> ();
		Assert.Equal ("猫头鹰日记\n第一天　它在窗外看着我。\n第二天　它在门外看着我。\n第三天　……\n", document.text);
		Assert.Equal (new Vector2 (900, 1200), document.rectTransform.sizeDelta);
		Assert.Equal (48, document.fontSize);
		Assert.Equal (1.5f, document.lineSpacing);
		Assert.False (Control);
		Run ("click EventDocument", "wait 0.3");
		Assert.False (Find ("EventDocument").activeSelf);
		Assert.True (Control);
	}

	[Fact]
	public void AutoTextTurnsOnTheScriptClockNotOnClicks ()
	{
		Run (Room);
		Run (Bookshelf);
		Run ("click Choice2", "wait 1", "click EventText");
		Assert.Equal ("书页自己翻动了起来……", Shown);
		// The next page comes after one second and then two more with no click in between, so
		// these pages follow the script clock.
		Run ("wait 1");
		Assert.Equal ("一页，又一页……", Shown);
		Run ("wait 2");
		Assert.Equal ("书里夹着一张纸条。", Shown);
		Run ("click EventText", "click EventText", "click EventText", "wait 0.3");
		Assert.Equal (new[] { "memo" }, Items);
		Assert.True (Control);
		Run ("press Space", "wait 2", "click EventText", "click Choice2", "wait 1");
		Assert.Equal ("书里已经什么都没有了。", Shown);
		Assert.Equal (new[] { "memo" }, Items);
	}

	[Fact]
	public void ObjectMovedStraightUpAtWalkingPaceTakesItsTime ()
	{
		Run (Room);
		Run ("hold S 0.65", "wait 0.3", "hold A 1.4", "wait 0.3", "press W", "press Space", "wait 0.2");
		// A value between -0.9 and -0.1 a fifth of a second in means the box is still moving
		// toward y 0, not placed there at once.
		Assert.InRange (Find ("Box").transform.localPosition.y, -0.9f, -0.1f);
		Run ("wait 1.5", "click EventText", "wait 0.5");
		Assert.Equal (0f, Find ("Box").transform.localPosition.y, 3);
	}

	[Fact]
	public void RotateAroundSnapsTheTurnedObjectAtItsStop ()
	{
		Run (Room);
		Run ("hold W 3", "wait 0.3", "hold A 0.9", "wait 0.3", "press W", "press Space", "wait 1", "click EventText", "wait 2");
		// Only the turned object is snapped to 180 degrees, while the CutScene object itself stays
		// at 0.
		Assert.Equal (180f, Find ("ClockHand").transform.eulerAngles.z, 3);
		Assert.Equal (0f, Find ("CutScene").transform.eulerAngles.z);
		Assert.Equal (1, Flags ["safeHint"]);
	}

	[Fact]
	public void IfSetFlagCountsFromTheFlagItWrites ()
	{
		Run (Room);
		// Starting both at 5 rather than 0 means a count taken from the tested flags, both 0,
		// would give 1 instead of 6.
		Flags ["clockCount"] = 5;
		Flags ["safeHint"] = 5;
		Run ("hold W 3", "wait 0.3", "hold A 0.9", "wait 0.3", "press W", "press Space", "wait 1", "click EventText", "wait 0.5");
		// The clock's IFSETNOTFLAG and IFSETFLAG count "++" from clockCount and safeHint, not from
		// the flags they test (clockChecked and zousyosituSafeUnlock, both 0).
		Assert.Equal (6, Flags ["clockCount"]);
		Assert.Equal (6, Flags ["safeHint"]);
	}
}
