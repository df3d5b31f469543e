/*
 * Tests for the in-room menu: its opening animation and banner ad, the item list and details,
 * combining items, the five save slots, refusal to save in a chase, exit to the title, settings
 * read from file, and the item and flag tables. Most tests build on RoomTest.Play, which dismisses
 * the room's opening, and hand items to the player through Give; the tests then drive clicks and
 * waits and read the text and active state of the UI objects.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : RoomTest
{
	static string TextOf (string parent, string child)
	{
		// FindGrandChild searches every level under parent, so the child does not need to be a
		// direct child.
		return Find (parent).FindGrandChild (child).GetComponent<Text> ().text;
	}

	/// <summary>
	/// The keys of the held items, in the order they were gained.
	/// </summary>
	static List<string> Items => Manager<ItemManager> ().itemList;

	void Give (params string[] items)
	{
		foreach (string item in items) {
			// A value of 1 appends the key to itemList and sets its flagValue, as
			// TheItemTablesLoadAndGiveAndTakeItems checks.
			Manager<ItemManager> ().SetValue (item, 1);
		}
	}

	[Fact]
	public void TheMenuOpensWithTheAdAndClosesBackToTheControls ()
	{
		Play ("click MenuOpen", "wait 0.6");
		AdMobManager ad = Find ("AdMobManager").GetComponent<AdMobManager> ();
		Assert.True (Find ("MenuPanel").activeSelf);
		// After the 0.6 s opening slide the panel rests at y = -250, compared to two decimals.
		Assert.Equal (-250f, Find ("MenuPanel").transform.localPosition.y, 2);
		Assert.False (Find ("ControlPanel").activeSelf);
		Assert.True (ad.isRectangleShown);
		// Closing takes 0.5 s and must hide the ad and bring the controls back.
		Run ("click Close", "wait 0.5");
		Assert.False (Find ("MenuPanel").activeSelf);
		Assert.True (Find ("ControlPanel").activeSelf);
		Assert.False (ad.isRectangleShown);
		// Closed, or left for the item list, before the ad's half second: it stays hidden.
		Run ("click MenuOpen", "click Close", "wait 1");
		Assert.False (ad.isRectangleShown);
		Run ("click MenuOpen", "click ItemFrame", "wait 1");
		Assert.False (ad.isRectangleShown);
	}

	[Fact]
	public void TheItemListOpensAnItemsDetailWithItsLineBreaks ()
	{
		Play ();
		Give ("key", "memo");
		Run ("click MenuOpen", "wait 0.5", "click ItemFrame");
		Transform list = Find ("ItemScrollViewContent").transform;
		// List entries appear in the order the items were given: key, then memo.
		Assert.Equal (new[] { "旧钥匙", "纸条" }, Enumerable.Range (0, list.childCount).Select (i => list.GetChild (i).GetComponentInChildren<Text> ().text));
		Run ("click 旧钥匙");
		Assert.Equal ("旧钥匙", TextOf ("ItemName", "Text"));
		// Lines in the stored description are expected to be joined with Environment.NewLine in
		// the detail text.
		Assert.Equal ("一把生锈的旧钥匙。" + System.Environment.NewLine + "上面刻着一只猫头鹰。", TextOf ("ItemDetailPanel", "ItemDescription"));
	}

	[Theory]
	[InlineData ("纸条", "放大镜")]
	[InlineData ("放大镜", "纸条")]
	public void CombiningTwoItemsEitherWayRoundRunsTheirScript (string first, string second)
	{
		Play ();
		Give ("memo", "lens");
		// The combination table holds only memo then lens, yet both click orders must run the same
		// script; the 2 s wait lets its first text show.
		Run ("click MenuOpen", "wait 0.5", "click ItemFrame", "click " + first, "click ItemCombination", "click " + second, "wait 2");
		Assert.StartsWith ("用放大镜看了看纸条", Message);
		Run ("click EventText", "wait 0.5");
		// After the script, memo has been replaced by note and lens is still held, so the list
		// reads lens, note.
		Assert.Equal (new[] { "lens", "note" }, Items);
	}

	[Fact]
	public void APairNotInTheTableSaysNothingHappened ()
	{
		Play ();
		Give ("key", "lens");
		Run ("click MenuOpen", "wait 0.5", "click ItemFrame", "click 旧钥匙", "click ItemCombination", "click 放大镜", "wait 2");
		// key with lens is not in the table, so the fallback message appears and both items stay
		// held.
		Assert.Equal ("将旧钥匙和\n放大镜\n进行了组合。\n但是并没有发生什么。", Message);
		Assert.Equal (new[] { "key", "lens" }, Items);
	}

	[Fact]
	public void SavingFillsTheChosenSlotOnly ()
	{
		Play ();
		Manager<FlagManager> ().saveData.playerName = "小明";
		Manager<FlagManager> ().saveData.gameTime = 3725f;
		// Data2 already has a save prompt shown as overwrite, although the save folder is new for
		// each test.
		Run ("click MenuOpen", "wait 0.5", "click SaveFrame", "click Data2");
		Assert.Equal ("数据2", TextOf ("SaveConfirmPanel", "DataNumber"));
		Assert.Equal ("覆盖已经存在的存档\n这可以吗？", TextOf ("SaveConfirmPanel", "Text"));
		Run ("click YesButton", "wait 0.3");
		Assert.True (Find ("SaveSuccessPanel").activeSelf);
		// 3725 s is 1 h 2 min 5 s, so the time starts "01:02:0"; the last digit is left open
		// because game time keeps running before the save.
		Assert.StartsWith ("01:02:0", TextOf ("Data2", "Time"));
		Assert.Equal ("小明", TextOf ("Data2", "Name"));
		// The date is expected as yyyy/MM/dd HH:mm.
		Assert.Matches (@"^\d{4}/\d\d/\d\d \d\d:\d\d$", TextOf ("Data2", "Date"));
		foreach (string slot in new[] { "Data1", "Data3", "Data4", "Data5" }) {
			Assert.Equal (string.Empty, TextOf (slot, "Name"));
		}
		// Slot 1 was never written in this test's folder, so loading it gives null.
		Assert.Null (Find ("Menu").GetComponent<SaveManager> ().LoadSaveData ("1"));
	}

	[Fact]
	public void ASavedGameIsReadBackAsItWasSaved ()
	{
		Play ();
		Give ("key");
		Manager<FlagManager> ().SetFlag ("deskChecked", 1);
		Manager<FlagManager> ().saveData.playerName = "小明";
		Manager<ObjectPositionManager> ().SetEventObject ("Box", new Position_Angle (new Vector3 (-3f, 0f, 0f), Vector3.zero, Vector3.one, true));
		SaveManager saveManager = Find ("Menu").GetComponent<SaveManager> ();
		// The save is written directly, then the live flag and item are changed, so the asserts
		// below prove the data comes from the file and not from the live tables.
		saveManager.MySave ("3");
		Manager<FlagManager> ().SetFlag ("deskChecked", 2);
		Manager<ItemManager> ().RemoveValue ("key", 0);

		SaveData save = saveManager.LoadSaveData ("3");
		Assert.Equal ("小明", save.playerName);
		Assert.Equal ("zousyositu", save.sceneName);
		Assert.Equal (Manager<FlagManager> ().saveData.dateTime, save.dateTime);
		Assert.True (save.gameTime > 0f);
		Assert.Equal (1, save.flags["deskChecked"]);
		// zousyosituOpening is 1 because Play went through the room's opening before the save.
		Assert.Equal (1, save.flags["zousyosituOpening"]);
		Assert.Equal (new[] { "key" }, save.itemList);
		Assert.Equal (1, save.items["key"].flagValue);
		Assert.Equal (-3f, save.eventObjects["Box"].positionX);
		Assert.True (save.eventObjects["Box"].isActive);
		Assert.Empty (save.pausableObjects);
	}

	[Fact]
	public void SavingIsRefusedInAChase ()
	{
		Play ();
		// The chase flag is set by hand, so the save panel stays closed and the top menu stays
		// shown.
		Manager<FadeManager> ().isChase = true;
		Run ("click MenuOpen", "wait 0.5", "click SaveFrame");
		Assert.False (Find ("SavePanel").activeSelf);
		Assert.True (Find ("MenuTopPanel").activeSelf);
	}

	[Fact]
	public void ExitGameGoesBackToTheTitleWithTheChaseFlagCleared ()
	{
		Play ();
		Manager<FlagManager> ().SetFlag ("OwlHeadChasing", 1);
		Run ("click MenuOpen", "wait 0.5", "click ExitGame");
		Assert.StartsWith ("在返回标题画面的时候", TextOf ("ExitPanel", "Text"));
		Run ("click YesButton", "wait 3");
		Assert.Equal ("TitleMenu", SceneManager.GetActiveScene ().name);
		// Leaving for the title must reset OwlHeadChasing to 0.
		Assert.Equal (0, Manager<FlagManager> ().flags["OwlHeadChasing"]);
	}

	[Fact]
	public void TheSavedSettingsPlaceTheControlsAndSetTheTextSpeed ()
	{
		SettingsData settings = new SettingsData {
			crossKeySize = 1.5f, crossKeyPositionX = -200f, crossKeyPositionY = -600f,
			checkButtonSize = 0.8f, checkButtonPositionX = 300f,
			runButtonSize = 1.2f, runButtonPositionY = -300f,
			menuButtonSize = 0.5f, menuButtonPositionX = -420f,
			sliderValue = 0.2f,
		};
		// The settings are serialized into the test's own save folder before the room loads, so
		// the room reads them on start.
		using (FileStream stream = File.Create (Application.persistentDataPath + "/settings.dat")) {
			new BinaryFormatter ().Serialize (stream, settings);
		}
		Play ();
		Transform cross = Find ("CrossKey").transform;
		Assert.Equal (1.5f, cross.localScale.y);
		Assert.Equal (new Vector3 (-200f, -600f, 0f), cross.localPosition);
		Assert.Equal (0.8f, Find ("Check").transform.localScale.x);
		// The data gives Check no Y, and the test expects its Y to be -700.
		Assert.Equal (new Vector3 (300f, -700f, 0f), Find ("Check").transform.localPosition);
		// Run and Walk share the run button's size and position, so they line up when one swaps
		// for the other.
		foreach (string pace in new[] { "Run", "Walk" }) {
			Assert.Equal (1.2f, Find (pace).transform.localScale.x);
			Assert.Equal (new Vector3 (360f, -300f, 0f), Find (pace).transform.localPosition);
		}
		Assert.Equal (0.5f, Find ("MenuOpen").transform.localScale.x);
		Assert.Equal (new Vector3 (-420f, 840f, 0f), Find ("MenuOpen").transform.localPosition);
		// A slider value of 0.2 is expected to give 0.02 s per character, compared to four
		// decimals.
		Assert.Equal (0.02f, Find ("EventText").GetComponent<EventText> ().intervalForCharacterDisplay, 4);
	}

	[Fact]
	public void TheItemTablesLoadAndGiveAndTakeItems ()
	{
		Run ("scene zousyositu");
		ItemManager items = Manager<ItemManager> ();
		// The table holds five items in file order and exactly one combination: memo with lens
		// makes MemoLens.
		Assert.Equal (new[] { "key", "memo", "lens", "note", "photo" }, items.items.Keys);
		Assert.Equal ("密码纸条", items.items["note"].name);
		Assert.Equal (new[] { "memo", "lens", "MemoLens" }, Assert.Single (items.combinations));
		items.SetValue ("lens", 1);
		Assert.Equal (new[] { "lens" }, items.itemList);
		Assert.Equal (1, items.items["lens"].flagValue);
		// Removing with 0 drops the key from the list and sets its flagValue back to 0.
		items.RemoveValue ("lens", 0);
		Assert.Empty (items.itemList);
		Assert.Equal (0, items.items["lens"].flagValue);
	}

	[Fact]
	public void EveryFlagTheRoomReadsStandsInTheTableAndAMissingOneThrows ()
	{
		Run ("scene zousyositu");
		Dictionary<string, int> flags = Manager<FlagManager> ().flags;
		// The table is a plain Dictionary, so reading a missing key throws.
		Assert.Throws<KeyNotFoundException> (() => flags["noSuchFlag"]);
		// Every OnEvent in the room whose confirmFlag is not empty must name a key in the table,
		// or reading the flag would throw as above.
		foreach (OnEvent onEvent in EngineHost.Objects.Select (o => o.GetComponent<OnEvent> ()).Where (e => e != null && e.confirmFlag != string.Empty)) {
			Assert.Contains (onEvent.confirmFlag, flags.Keys);
		}
	}
}
