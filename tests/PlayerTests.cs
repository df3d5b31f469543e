/*
 * Tests for movement and interaction in the first room. RoomTest loads zousyositu, clicks through
 * its two opening messages and exposes the player controller and the shown message. The player
 * tests move with key holds and presses, then check grid positions, facing, pace, the camera dead
 * zone, the Android cross key, event checks and triggers, item use, the item close-up, and the tap
 * mark on the title.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A room test: zousyositu with its opening clicked away, then the given commands.</summary>
public abstract class RoomTest : GameTest
{
	protected string Play (params string[] commands)
	{
		// Each of the two opening messages gets 1 s to show before its click; only the output of
		// the given commands is returned.
		Run ("scene zousyositu", "wait 1", "click EventText", "wait 1", "click EventText", "wait 0.3");
		return Run (commands);
	}

	protected static MyCharacterController Player => Find ("Player").GetComponent<MyCharacterController> ();

	/// <summary>
	/// Null when EventText is inactive in the hierarchy, so a test can tell that no message is
	/// shown.
	/// </summary>
	protected static string Message => Find ("EventText").activeInHierarchy ? Find ("TextArea").GetComponentInChildren<Text> ().text : null;
}

public class PlayerTests : RoomTest
{
	[Fact]
	public void WalkingStopsOnTheGridAtTheWallAndTheCameraFollows ()
	{
		// Up half a cell, then right for 5 s against the wall, then 1 s more, which must not move
		// the player past x = 4.
		Play ("hold W 0.15", "wait 0.3", "hold D 5", "wait 0.3", "hold D 1", "wait 0.3");
		Assert.Equal (new Vector3 (4f, 0.5f, 0f), Player.transform.localPosition);
		Assert.Equal (MyCharacterController.DirState.Right, Player.dirState);
		// The camera keeps the player on the dead zone's edge (2.75), give or take the last frame's step.
		Assert.InRange (Find ("Main Camera").transform.localPosition.x, 1.25f, 1.3f);
	}

	[Theory]
	[InlineData (0.5f, 0f, "hold D 0.15")]
	[InlineData (1f, 0f, "hold D 0.4")]
	[InlineData (-0.5f, 0f, "hold A 0.15")]
	[InlineData (-1f, 0f, "hold A 0.4")]
	[InlineData (-1.5f, 0f, "hold A 0.6")]
	[InlineData (0f, 0.5f, "hold W 0.15")]
	[InlineData (0f, 1f, "hold W 0.4")]
	[InlineData (0f, -0.5f, "hold S 0.15")]
	[InlineData (0f, -1f, "hold S 0.4")]
	[InlineData (0f, -1.5f, "hold S 0.6")]
	[InlineData (0.5f, 0f, "hold D 0.4", "wait 0.3", "hold A 0.15")]
	[InlineData (-0.5f, 0f, "hold A 0.4", "wait 0.3", "hold D 0.15")]
	[InlineData (0f, 0.5f, "hold W 0.4", "wait 0.3", "hold S 0.15")]
	[InlineData (0f, -0.5f, "hold S 0.4", "wait 0.3", "hold W 0.15")]
	public void StopsOnTheNextHalfCellOnBothSigns (float x, float y, params string[] moves)
	{
		// Walking, 0.15 s ends on the next half cell, 0.4 s on 1 and 0.6 s on 1.5. The reverse
		// cases start at ±1 and step back to ±0.5, so stopping holds for both signs.
		Play (moves);
		// The extra wait lets the last step finish before the position is read.
		Run ("wait 0.5");
		Assert.Equal (new Vector3 (x, y, 0f), Player.transform.localPosition);
	}

	[Fact]
	public void RAndTheRunWalkButtonsSwitchPace ()
	{
		Play ("press R");
		Assert.True (Player.isRun);
		Assert.True (Find ("Run").activeSelf);
		Assert.False (Find ("Walk").activeSelf);
		Run ("hold D 0.15", "wait 0.3");
		// Running, the same 0.15 s hold reaches 1 instead of the 0.5 a walk reaches.
		Assert.Equal (1f, Player.transform.localPosition.x);
		// The Run button switches to walking and the Walk button switches back to running.
		Run ("click Run");
		Assert.False (Player.isRun);
		Run ("click Walk");
		Assert.True (Player.isRun);
	}

	[Theory]
	[InlineData (2.5f, 0f, 0f, 0f)]
	[InlineData (2.75f, 0f, 0f, 0f)]
	[InlineData (-4f, 0f, -1.25f, 0f)]
	[InlineData (0f, 4.9f, 0f, 0f)]
	[InlineData (0f, 6f, 0f, 1f)]
	[InlineData (0f, -6f, 0f, -1f)]
	public void CameraMovesOnlyOutsideItsDeadZone (float x, float y, float cameraX, float cameraY)
	{
		Play ();
		// The player is placed directly and one frame is run. The dead zone ends at x = 2.75
		// (inclusive) and y = 5: x = -4 puts the camera at -4 + 2.75 = -1.25, and y = ±6 puts it
		// at ±1, while 2.5, 2.75 and 4.9 leave it at 0.
		Player.transform.localPosition = new Vector3 (x, y, 0f);
		EngineHost.Frame ();
		Transform camera = Find ("Main Camera").transform;
		Assert.Equal (new Vector3 (cameraX, cameraY, -10f), camera.localPosition);
	}

	[Fact]
	public void AndroidCrossKeyMovesAndIsReleasedWhenAScriptStarts ()
	{
		Run ("platform Android");
		// A tap outside the controls, and a finger that slides off the cross key onto the room; the
		// tap again with no UI under it.
		Play ("touch Player 0.2", "drag Bottom 400 0");
		// With TouchArea off, the second tap lands where no UI is under it, and neither tap may
		// log an exception.
		Find ("TouchArea").SetActive (false);
		Run ("touch Player 0.2");
		Assert.DoesNotContain (EngineHost.Log, l => l.Contains ("Exception"));
		Image key = Find ("Bottom").GetComponent<Image> ();
		Color released = key.color;
		// Holding Bottom for 0.5 s tints the key and walks the player down; after 1.7 s more a
		// script has taken control, and the key is back to its released colour.
		EngineHost.PointerDown (Find ("Bottom"));
		EngineHost.Run (0.5f);
		Assert.NotEqual (released, key.color);
		Assert.True (Player.transform.localPosition.y < 0f);
		EngineHost.Run (1.7f);
		Assert.False (Player.isControl);
		Assert.Equal (released, key.color);
	}

	[Theory]
	[InlineData ("press Space")]
	[InlineData ("click Check")]
	public void CheckingRunsTheEventFaced (string check)
	{
		// Holding left for 2 s walks the player to the desk, and both Space and the Check button
		// run its script.
		Play ("hold A 2", "wait 0.3", check, "wait 3");
		Assert.StartsWith ("书桌的抽屉没有上锁", Message);
	}

	[Fact]
	public void SteppingOntoTheFloorTriggerRunsItsScript ()
	{
		// The trigger's script ends with the player at (0, -2), facing Top and in control again.
		Play ("hold S 2", "wait 0.5");
		Assert.StartsWith ("脚下的地板", Message);
		Run ("click EventText", "wait 2");
		Assert.Equal (new Vector3 (0f, -2f, 0f), Player.transform.localPosition);
		Assert.Equal (MyCharacterController.DirState.Top, Player.dirState);
		Assert.True (Player.isControl);
	}

	[Theory]
	[InlineData (true, "hold W 0.4", "wait 0.3", "hold D 3")]
	[InlineData (false, "hold W 0.15", "wait 0.3", "hold D 5", "wait 0.3", "press W")]
	public void AnEventRunsOnlyFromTheSidesItAllows (bool runs, params string[] moves)
	{
		// The first route reaches the event from a side it accepts and opens HidePanel; the second
		// faces it from the wall side, so HidePanel stays closed.
		Play (moves);
		Run ("wait 0.3", "press Space", "wait 0.5");
		Assert.Equal (runs, Find ("HidePanel").activeSelf);
	}

	[Fact]
	public void AStatueBlockedBehindIsNotPushed ()
	{
		Play ("hold D 1.4", "wait 0.3", "hold W 2", "wait 0.3", "press Space", "wait 1", "click EventText", "wait 0.5");
		Transform statue = Find ("Statue").transform;
		// After the first push the statue stands at (3, 2.5); a second push from below leaves it
		// there and returns control.
		Assert.Equal (new Vector3 (3f, 2.5f, 0f), statue.localPosition);
		Run ("hold W 1", "wait 0.3", "press Space", "wait 1");
		Assert.Equal (new Vector3 (3f, 2.5f, 0f), statue.localPosition);
		Assert.True (Player.isControl);
	}

	[Theory]
	[InlineData ("key", "旧钥匙", "用旧钥匙打开了柜子")]
	[InlineData ("memo", "纸条", "这个好像打不开柜子")]
	public void UsingAnItemRunsTheEventsScriptForIt (string item, string name, string message)
	{
		Play ();
		Manager<ItemManager> ().SetValue (item, 1);
		// The route goes down and left to the cabinet; key and memo each run their own script.
		Run ("hold S 0.9", "wait 0.3", "hold A 3", "wait 0.3", "click MenuOpen", "wait 0.5", "click ItemFrame", "click " + name, "click ItemUse", "wait 0.5");
		Assert.StartsWith (message, Message);
	}

	[Fact]
	public void UsingAnItemOnNothingSaysNothingHappened ()
	{
		Play ();
		Manager<ItemManager> ().SetValue ("key", 1);
		Run ("click MenuOpen", "wait 0.5", "click ItemFrame", "click 旧钥匙", "click ItemUse", "wait 1");
		// With no event faced, the fallback message is built from the item's name.
		Assert.Equal ("使用了旧钥匙。\n但是并没有发生什么。", Message);
	}

	[Theory]
	[InlineData ("", 0)]
	[InlineData ("key", 1)]
	[InlineData ("memo", 1)]
	public void AnItemEventWaitsForItsItemAndFlag (string item, int doorUnlocked)
	{
		Play ();
		Manager<FlagManager> ().SetFlag ("doorUnlocked", doorUnlocked);
		// Each of these item and flag pairs makes Action return false and starts no cut scene.
		Assert.False (Find ("Cabinet").GetComponent<OnEvent> ().Action (item));
		Assert.False (Find ("CutScene").GetComponent<CutScene> ().isStart);
	}

	[Fact]
	public void TheItemCloseUpTurnsByADragAndATouchClosesIt ()
	{
		Play ("hold A 0.4", "wait 0.3", "hold S 3", "wait 0.3", "press Space", "wait 0.5", "drag ItemDetail 400 0");
		GameObject detail = Find ("ItemDetail");
		// A 400 px drag turns the close-up so that eulerAngles.y, which reads in 0–360, is 320.
		Assert.Equal (320f, detail.transform.eulerAngles.y, 2);
		Run ("click ItemDetail", "wait 0.5");
		Assert.False (detail.activeSelf);
		Assert.StartsWith ("仔细看了看", Message);
	}

	[Theory]
	[InlineData (0, true)]
	[InlineData (300, false)]
	public void ATitleTapLeavesAFadingMarkADragNone (int distance, bool mark)
	{
		// A tap (distance 0) leaves a Tegata mark that fades to between 0.1 and 0.9 alpha by 0.5 s
		// and is gone by 1.1 s; a 300 px drag leaves none.
		Run ("scene TitleMenu", "wait 1", "drag Background " + distance + " 0");
		Image tegata = EngineHost.Objects.Where (o => o.name.StartsWith ("Tegata")).Select (o => o.GetComponent<Image> ()).FirstOrDefault ();
		Assert.Equal (mark, tegata != null);
		if (mark) {
			Run ("wait 0.5");
			Assert.InRange (tegata.color.a, 0.1f, 0.9f);
			Run ("wait 0.6");
			Assert.DoesNotContain (EngineHost.Objects, o => o.name.StartsWith ("Tegata"));
		}
	}
}
