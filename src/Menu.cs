/*
 * Drives the in-game menu. It slides the panel in and out, lists held items to view, use and
 * combine, writes and lists save slots, confirms a return to the title, and runs the game-over and
 * sharing sequence. Start applies the saved control layout and text speed, finds the player, hooks
 * the item-use button and fills in label texts, and later calls switch panels on and off in pairs.
 * equipItem links the detail, combination and item-use steps, and saveNumber carries the chosen
 * slot from confirmation to the actual save. Death and ending both pass through ScreenShot and
 * ShowIndicator, then go either to the game-over panel or to Tweet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Menu : MonoBehaviour
{
    public SaveManager saveManager = null;
    public GameObject controlPanel = null;
    public GameObject menuPanel = null;
    public GameObject menuTopPanel = null;
    public GameObject itemPanel = null;
    public Text itemPanelText = null;
    public GameObject itemScrollViewContent = null;
    public GameObject itemDetailPanel = null;
    public string equipItem = null;
    public Text itemDetailName = null;
    public Text itemDetailDescription = null;
    public GameObject savePanel = null;
    public GameObject saveConfirmPanel = null;
    public Text saveDataNumber = null;
    string saveNumber  = null;
    public GameObject saveSuccessPanel = null;
    public GameObject exitPanel = null;
    public GameObject gameOverPanel = null;
    public GameObject eventText = null;
    public GameObject hidePanel = null;
    GameObject player;
    CutScene cutScene;
    string path = string.Empty;
    string escapeGame;
    string tweet = string.Empty;
    public AdMobManager admobManager;
    bool isEnemyAttack = false;

    void Start ()
    {
        escapeGame = "\n#猫头鹰之头# #逃生游戏#";
        SettingsData settings = saveManager.LoadSettingsData();
        // Each on-screen control is sized and placed from saved settings by its name, and children
        // with other names keep their layout; Walk reads the run button's size and position, so it
        // lands where Run does.
        for (int i = 0; i < controlPanel.transform.childCount; i++)
        {
            Transform control = controlPanel.transform.GetChild(i);
            switch (control.name)
            {
                case "CrossKey" :
                control.localScale = new Vector2(settings.crossKeySize, settings.crossKeySize);
                control.localPosition = settings.GetCrossKeyPosition();
                break;

                
                case "Check" :
                control.localScale = new Vector2(settings.checkButtonSize, settings.checkButtonSize);
                control.localPosition = settings.GetCheckButtonPosition();
                break;

                
                case "Run" :
                control.localScale = new Vector2(settings.runButtonSize, settings.runButtonSize);
                control.localPosition = settings.GetRunButtonPosition ();
                break;

                
                case "Walk" :
                control.localScale = new Vector2(settings.runButtonSize, settings.runButtonSize);
                control.localPosition = settings.GetRunButtonPosition ();
                break;

                
                case "MenuOpen" :
                control.localScale = new Vector2(settings.menuButtonSize, settings.menuButtonSize);
                control.localPosition = settings.GetMenuButtonPosition();
                break;
            }
        }

        // The character interval is one tenth of the saved slider value, so a slider value of 0.5
        // gives 0.05.
        eventText.GetComponent<EventText>().intervalForCharacterDisplay = settings.sliderValue * 0.1f;

        Transform eventObjects = GameObject.Find("EventObjects").transform;
        // The first EventObjects child whose MyCharacterController has isPlayer set becomes
        // player, which the item-use listener below relies on.
        for (int i = 0; i < eventObjects.childCount; i++)
        {
            if (eventObjects.GetChild(i).GetComponent<MyCharacterController>()
                && eventObjects.GetChild(i).GetComponent<MyCharacterController>().isPlayer)
            {
                player = eventObjects.GetChild(i).gameObject;
                break;
            }
        }

        for (int i = 0; i < itemDetailPanel.transform.childCount; i++)
        {
            Transform parent = itemDetailPanel.transform.GetChild (i);
            if (parent.name == "ItemUse" )
            {
                // The listener reads the player field when clicked, not when added, so it uses
                // whatever this search found.
                parent.GetComponent<Button> ().onClick.AddListener
                ( () => {
                player.GetComponent<MyCharacterController>().ItemCheck();
                } );
            }
        }

        // cutScene is looked up by name here and used later by combinations and by the ending
        // share text.
        cutScene = GameObject.Find("CutScene").GetComponent<CutScene>();

        // 設定関連の変換
        menuTopPanel.FindGrandChild("ItemFrame").FindGrandChild("Text").GetComponent<Text>().text = "道具";
        menuTopPanel.FindGrandChild("SaveFrame").FindGrandChild("Text").GetComponent<Text>().text = "保存";
        menuTopPanel.FindGrandChild("ExitGame").FindGrandChild("Text").GetComponent<Text>().text = "结束游戏";
        itemPanel.FindGrandChild("ItemsTitle").FindGrandChild("Text").GetComponent<Text>().text = "道具一览";
        itemPanel.FindGrandChild("ItemBack").FindGrandChild("Text").GetComponent<Text>().text = "返回";
        itemDetailPanel.FindGrandChild("ItemName").FindGrandChild("Text").GetComponent<Text>().text = "アイテムの名前";
        itemDetailPanel.FindGrandChild("ItemCombination").FindGrandChild("Text").GetComponent<Text>().text = "组合";
        itemDetailPanel.FindGrandChild("ItemUse").FindGrandChild("Text").GetComponent<Text>().text = "使用";
        itemDetailPanel.FindGrandChild("ItemDetailBack").FindGrandChild("Text").GetComponent<Text>().text = "返回";
        savePanel.FindGrandChild("Data1").FindGrandChild("Number").GetComponent<Text>().text = "DATA1";
        savePanel.FindGrandChild("Data2").FindGrandChild("Number").GetComponent<Text>().text = "DATA2";
        savePanel.FindGrandChild("Data3").FindGrandChild("Number").GetComponent<Text>().text = "DATA3";
        savePanel.FindGrandChild("Data4").FindGrandChild("Number").GetComponent<Text>().text = "DATA4";
        savePanel.FindGrandChild("Data5").FindGrandChild("Number").GetComponent<Text>().text = "DATA5";
        savePanel.FindGrandChild("SaveBack").FindGrandChild("Text").GetComponent<Text>().text = "返回";
        saveConfirmPanel.FindGrandChild("Frame").FindGrandChild("Text").GetComponent<Text>().text = "覆盖已经存在的存档\n这可以吗？";
        saveConfirmPanel.FindGrandChild("YesButton").FindGrandChild("Text").GetComponent<Text>().text = "是";
        saveConfirmPanel.FindGrandChild("NoButton").FindGrandChild("Text").GetComponent<Text>().text = "不";
        saveSuccessPanel.FindGrandChild("Frame").FindGrandChild("Text").GetComponent<Text>().text = "保存完毕。";
        exitPanel.FindGrandChild("Frame").FindGrandChild("Text").GetComponent<Text>().text = "在返回标题画面的时候\n如果不保存存档，数据将会丢失。\n这可以吗？";
        exitPanel.FindGrandChild("YesButton").FindGrandChild("Text").GetComponent<Text>().text = "是";
        exitPanel.FindGrandChild("NoButton").FindGrandChild("Text").GetComponent<Text>().text = "不";

        hidePanel.FindGrandChild("Text").GetComponent<Text>().text = "离开";

        gameOverPanel.FindGrandChild("Tweet").FindGrandChild("Text").GetComponent<Text>().text = "分享截图";
        gameOverPanel.FindGrandChild("GotoTitle").FindGrandChild("Text").GetComponent<Text>().text = "回到标题画面";

        // Both event text boxes get single line spacing whatever their prefab settings are.
        GameObject.Find("UI").FindGrandChild("EventDocument").FindGrandChild("Text").GetComponent<Text>().lineSpacing = 1.0f;
        eventText.FindGrandChild("TextArea").FindGrandChild("Text").GetComponent<Text>().lineSpacing = 1.0f;

        // This lookup overwrites any admobManager assigned in the inspector.
        admobManager = GameObject.Find("AdMobManager").GetComponent<AdMobManager>();
    }

    public void Open ()
    {
        controlPanel.SetActive (false);
        menuPanel.SetActive (true);
        // The panel slides to local y -250 over 0.4 seconds; the ad is requested 0.5 seconds
        // later, after the slide has ended.
        iTween.MoveTo(menuPanel, iTween.Hash("position", new Vector3(0, -250f, 0), "time", 0.4, "islocal", true, "easeType", "easeInOutQuad"));
        Invoke("DelayShowAd", 0.5f);
    }

    public void DelayShowAd()
    {
        admobManager.ShowRectangle();
    }

    public void Close ()
    {
        // Cancelling first stops an ad queued by Open from appearing after a quick close.
        CancelInvoke("DelayShowAd");
        admobManager.HideRectangle();
        iTween.MoveTo(menuPanel, iTween.Hash("position", new Vector3(0, -1610, 0), "time", 0.4, "islocal", true, "easeType", "easeInOutQuad"));
        // Controls return after 0.4 seconds, the slide's duration. Invoke finds methods by their
        // name string, so these strings must follow any rename of DerayOnControl or DelayShowAd.
        Invoke("DerayOnControl", 0.4f);
    }

    public void DerayOnControl ()
    {
        menuPanel.SetActive (false);
        controlPanel.SetActive (true);
    }

    public void Close_ItemUse ()
    {
        // A zero-time move snaps the panel closed at once, and the panels are reset so the next
        // Open starts on the top panel.
        iTween.MoveTo(menuPanel, iTween.Hash("position", new Vector3(0, -1610, 0), "time", 0.0, "islocal", true, "easeType", "easeInOutQuad"));
        itemDetailPanel.SetActive(false);
        menuTopPanel.SetActive(true);
        menuPanel.SetActive(false);
    }

    public void OpenItem ()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("ok");
        // A pending ad is cancelled and the rectangle hidden while the item list covers the menu;
        // CloseItem shows it again.
        CancelInvoke("DelayShowAd");
        admobManager.HideRectangle();
        itemPanelText.text = "道具一览";

        // 既存のボタンを削除
        for(int i = 0; i < itemScrollViewContent.transform.childCount; i++)
        {
            // Destroy takes effect only at the end of the frame, so childCount stays fixed during
            // this loop and the buttons added below are not removed.
            Destroy(itemScrollViewContent.transform.GetChild(i).gameObject);
        }

        // アイテム一覧からボタンを作成
        for(int i = 0; i < SingletonMonoBehaviour<ItemManager>.Instance.itemList.Count; i++)
        {
            // One button is made per itemList entry, in list order, so a name listed twice gives
            // two buttons; item is declared inside the loop, so each click handler keeps its own
            // item.
            var item = SingletonMonoBehaviour<ItemManager>.Instance.items[SingletonMonoBehaviour<ItemManager>.Instance.itemList[i]];
            GameObject origin = (GameObject)Resources.Load("Prefabs/ItemButton");
            GameObject go = Instantiate(origin) as GameObject;
            go.GetComponentInChildren<Text>().text = item.name;

            // クリックした時のイベントを登録しておく
            go.GetComponent<Button>().onClick.AddListener ( () => {
            OpenItemDetail (item.flagName);
            } );

            // スクロールビューの子要素に登録
            go.transform.SetParent(itemScrollViewContent.transform, false);
        }

        menuTopPanel.SetActive (false);
        itemPanel.SetActive (true);
    }

    public void CloseItem ()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("cancel");
        admobManager.ShowRectangle();
        menuTopPanel.SetActive (true);
        itemPanel.SetActive (false);
    }

    public void OpenItemDetail (string name)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("ok");
        // equipItem stays set after the detail panel closes, and it is what OpenItemCombination
        // and ItemCombination pair with.
        equipItem = name;
        MyItem item = SingletonMonoBehaviour<ItemManager>.Instance.items[name];
        itemPanel.SetActive (false);
        itemDetailPanel.SetActive (true);
        itemDetailName.text = item.name;
        // Backslashes in the CSV description stand for line breaks, since each CSV line is one
        // record.
        itemDetailDescription.text = item.description.Replace("\\", System.Environment.NewLine);
    }

    public void CloseItemDetail ()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("cancel");
        itemPanel.SetActive (true);
        itemDetailPanel.SetActive (false);
    }

    public void OpenItemCombination ()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("ok");
        // The header shows the equipped item's name followed by a fixed suffix, because the list
        // below offers partners for that item.
        itemPanelText.text = SingletonMonoBehaviour<ItemManager>.Instance.items[equipItem].name + "和…";

        // 既存のボタンを削除
        for(int i = 0; i < itemScrollViewContent.transform.childCount; i++)
        {
            Destroy(itemScrollViewContent.transform.GetChild(i).gameObject);
        }

        // アイテム一覧からボタンを作成
        for(int i = 0; i < SingletonMonoBehaviour<ItemManager>.Instance.itemList.Count; i++)
        {
            // Every entry equal to the equipped item is skipped, so an item is never offered as a
            // partner for itself.
            if (equipItem == SingletonMonoBehaviour<ItemManager>.Instance.itemList[i])
            {
                continue;
            }

            var item = SingletonMonoBehaviour<ItemManager>.Instance.items[SingletonMonoBehaviour<ItemManager>.Instance.itemList[i]];
            GameObject origin = (GameObject)Resources.Load("Prefabs/ItemButton");
            GameObject go = Instantiate(origin) as GameObject;
            go.GetComponentInChildren<Text>().text = item.name;

            // クリックした時のイベントを登録しておく
            go.GetComponent<Button> ().onClick.AddListener
            (() => 
            {
                ItemCombination (item.flagName);
            } );

            // スクロールビューの子要素に登録
            go.transform.SetParent(itemScrollViewContent.transform, false);
        }

        itemPanel.SetActive (true);
        itemDetailPanel.SetActive (false);
    }

    public void ItemCombination (string flagName)
    {
        // Both orders are tried, so a CSV row may list the pair either way: with equipItem key and
        // flagName box, name1 is boxkey and name2 is keybox, and a row key,box,door joins to
        // keybox and starts COMBINATION/door.
        var name1 = flagName + equipItem;
        var name2 = equipItem + flagName;
        bool done = false;
        // The loop checks all rows and does not stop at a match; done records whether any row
        // matched.
        for (int i = 0; i < SingletonMonoBehaviour<ItemManager>.Instance.combinations.Count; i++)
        {
            List<string> combi = SingletonMonoBehaviour<ItemManager>.Instance.combinations[i];
            string itemCombination = combi[0] + combi[1];
            if ((name1 == itemCombination) || (name2 == itemCombination)){
                cutScene.SetCutSceneMessage("COMBINATION");
                cutScene.SetStart("COMBINATION/" + combi[2]);
                done = true;
            }
        }

        if (!done)
        {
            // With no matching row, a message naming both items goes to the cut scene instead.
            string message = "ナレ,ナレ,将" + SingletonMonoBehaviour<ItemManager>.Instance.items[equipItem].name + "和\\" + SingletonMonoBehaviour<ItemManager>.Instance.items[flagName].name + "\\进行了组合。\\但是并没有发生什么。";
            cutScene.Message(message);
        }

        // As in Close_ItemUse, the menu snaps shut and the top panel is restored for the next
        // Open.
        iTween.MoveTo(menuPanel, iTween.Hash("position", new Vector3(0, -1610, 0), "time", 0.0, "islocal", true, "easeType", "easeInOutQuad"));
        itemPanel.SetActive(false);
        menuTopPanel.SetActive(true);
        menuPanel.SetActive(false);
    }

    public void OpenSave ()
    {
        // Saving is refused during a chase, with no sound or feedback.
        if (SingletonMonoBehaviour<FadeManager>.Instance.isChase)
        {
            return;
        }
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("ok");
        CancelInvoke("DelayShowAd");
        admobManager.HideRectangle();
        menuTopPanel.SetActive (false);
        savePanel.SetActive (true);
        SetSaveData();
    }

    public void SetSaveData ()
    {
        // Each child of savePanel is a slot numbered by its index plus one, so the order of the
        // children decides which save each row shows.
        for (int i = 0; i < savePanel.transform.childCount; i++)
        {
            Transform saveset = savePanel.transform.GetChild (i);
            for (int j = 0; j < saveset.childCount; j++)
            {
                Transform frame = saveset.GetChild(j);
                for (int k = 0; k < frame.childCount; k++)
                {
                    // The slot's save is loaded for each grandchild; when it is null, the row's
                    // texts are left as they were.
                    SaveData save = saveManager.LoadSaveData((i + 1).ToString());
                    if (save != null)
                    {
                        Transform child = frame.GetChild (k);
                        switch (child.name)
                        {
                            case "Time":
                            child.gameObject.GetComponent<Text>().text = save.GetTime();
                            break;
                            case "Name":
                            child.gameObject.GetComponent<Text>().text = save.playerName;
                            break;
                            case "Date":
                            child.gameObject.GetComponent<Text>().text = save.dateTime;
                            break;
                        }
                    }
                }
            }
        }
    }

    public void CloseSave ()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("cancel");
        admobManager.ShowRectangle();
        menuTopPanel.SetActive (true);
        savePanel.SetActive (false);
    }

    public void SaveConfirm (string saveNumber)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("ok");
        saveDataNumber.text = "数据" + saveNumber;
        // The chosen slot is kept for _SaveConfirmYes, which runs only after the player confirms.
        this.saveNumber = saveNumber;
        saveConfirmPanel.SetActive (true);
    }

    public void SaveConfirmYes ()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("save");
        // The save runs 0.1 seconds after the save sound starts.
        Invoke("_SaveConfirmYes", 0.1f);
    }

    public void _SaveConfirmYes ()
    {
        saveManager.MySave(saveNumber);
        saveConfirmPanel.SetActive (false);
        saveSuccessPanel.SetActive (true);
        // The slot list is refreshed so the overwritten slot shows its new time, name and date.
        SetSaveData();
    }

    public void SaveSuccessOK ()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("ok");
        saveSuccessPanel.SetActive (false);
    }

    public void SaveConfirmNo ()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("cancel");
        saveConfirmPanel.SetActive (false);
    }

    public void TitleConfirm ()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("ok");
        CancelInvoke("DelayShowAd");
        admobManager.HideRectangle();
        menuTopPanel.SetActive (false);
        exitPanel.SetActive (true);
    }

    public void TitleYes ()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("ok");
        SingletonMonoBehaviour<SoundManager>.Instance.StopAllBGM();
        SingletonMonoBehaviour<FlagManager>.Instance.SetFlag("OwlHeadChasing", 0);
        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("TitleMenu", 1f, 1f, "000000", false);
    }

    public void TitleNo ()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("cancel");
        admobManager.ShowRectangle();
        menuTopPanel.SetActive (true);
        exitPanel.SetActive (false);
    }

    public void Dead (bool isEnemyAttack)
    {
        // tweet holds the share text that Tweet reads later, and isEnemyAttack decides whether
        // HideIndicator and GameOver play the roar and eating sounds.
        tweet = "之后被吃得面目全非了。\n";
        this.isEnemyAttack = isEnemyAttack;
        controlPanel.SetActive(false);
        SingletonMonoBehaviour<SoundManager>.Instance.StopAllBGM();
        StartCoroutine(ScreenShot(true));
    }

    IEnumerator ScreenShot(bool isDead)
    {
        // Only iPhone and Android capture a screenshot; elsewhere path keeps its previous value,
        // empty until a capture has run, and the chain goes straight to ShowIndicator.
        if((Application.platform == RuntimePlatform.IPhonePlayer) || (Application.platform == RuntimePlatform.Android))
        {
            // スクリーンショットを撮る
            path = Application.persistentDataPath + "/Screenshot.png";

            // 既存のスクリーンショット画像を消しておく
            System.IO.File.Delete(path);

            // タイムスタンプを入れるとUnityが二重に保存する
            Application.CaptureScreenshot("Screenshot.png");

            // なぜかスクリーンショットのフラグが立ってからファイル保存するまで
            // タイムラグがあるので、1フレーム待つ
            yield return new WaitForEndOfFrame();
        }
       StartCoroutine(ShowIndicator(isDead));
    }

    IEnumerator ShowIndicator(bool isDead)
    {
        // スクリーンショットのサイズを取得
        if((Application.platform == RuntimePlatform.IPhonePlayer) || (Application.platform == RuntimePlatform.Android))
        {
            long filesize = 0;
            // Polls every 0.3 seconds until the screenshot exists with a nonzero size, because
            // CaptureScreenshot writes the file some time after the call.
            while (filesize == 0)
            {
                yield return new WaitForSeconds(0.3f);
        
                if (System.IO.File.Exists(path))
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(path);
        
                    if (fi != null)
                    {
                        filesize = fi.Length;
                    }
                }
            }
        }
        // isDead picks the branch: a death shows the game-over panel, and an ending goes straight
        // to sharing.
        if (isDead == true)
        {
         StartCoroutine(HideIndicator());
        }
        else
        {
            Tweet();
        }
    }

    IEnumerator HideIndicator()
    {
      yield return new WaitForSeconds(0.3f);
      gameOverPanel.SetActive(true);
      gameOverPanel.GetComponent<FadeImageManagerAttach>().FadeIn(0f, 1f, 1);
      if (isEnemyAttack)
      {
          SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("roar2");
      }
      // GameOver runs one second after the fade starts and then reveals every child of the panel.
      Invoke("GameOver", 1f);
    }

    void GameOver()
    {
      if (isEnemyAttack)
      {
          SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("eating", true);
      }
      for (int i = 0; i < gameOverPanel.transform.childCount; i++)
      {
          gameOverPanel.transform.GetChild(i).gameObject.SetActive(true);
      }
    }

    public void Tweet ()
    {
        // With no network at all, the share is skipped without a message.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }
        // The link is the store page for this package followed by the hashtag line set in Start,
        // and it is passed along with the tweet text and the screenshot path.
        string url = "\nhttps://play.google.com/store/apps/details?id=jp.lorvirex." + TitleMenu.packageName + escapeGame;
        SocialConnector.Share(tweet, url, path);
    }

    public void EndTweet ()
    {
        // The ending text uses cutScene's ending pattern and clear time, and the screenshot chain
        // then runs with isDead false, so it ends in Tweet.
        tweet = "以" + cutScene.endingPattern + "通关了猫头鹰！\n通关时间 " + cutScene.clearTime;
        StartCoroutine(ScreenShot(false));
    }
}
