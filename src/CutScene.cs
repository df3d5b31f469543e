/*
 * Runs timed, scripted scenes. A script is a list of steps, each with a start time and tagged
 * commands; it is loaded through CutSceneUtil and run by Update as the script clock passes each
 * step's time. Play sends each command by its tag to flag, item, sound, text and scene-change
 * handling, and hands ACTION commands to SetAction, which tweens the camera or objects that
 * GetObject finds under eventObjects. Start, SetStart, ChooseStart, IFEVENT and Message(string)
 * each replace cutScenes and reset the step counter and clock. END or a NULL choice hands control
 * back to the player. A chasing enemy is frozen while a script runs, and Update brings it back
 * after a delay that SCENECHANGE stores in FadeManager and Start reads back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CutScene : MonoBehaviour
{
    /// <summary>
    /// Parallel to confirmFlag and confirmValue by index. Start walks the three arrays together, so
    /// confirmFlag needs at least as many elements as this array, and confirmValue needs an element
    /// for every entry whose flag name is filled in.
    /// </summary>
    public string[] cutSceneName;
    public string[] confirmFlag;
    public int[] confirmValue;
    public MyCharacterController player;
    public GameObject controller;
    /// <summary>
    /// Counts the steps of the current script that have already fired. Update resumes its scan from
    /// this index each frame, and every start path sets it back to 0.
    /// </summary>
    private int cutSceneCount;
    /// <summary>
    /// The loaded script. The outer list holds steps, each step is a list of entries, and each
    /// entry is a list of string fields. Entry 0 of a step carries the step time in field 1. Every
    /// later entry is a command whose field 0 is the tag that Play switches on, trailing colon
    /// included.
    /// </summary>
    List<List<List<string>>> cutScenes = new List<List<List<string>>>();
    /// <summary>
    /// Saved local positions and Euler angles, keyed by object name, for the TempPositionSave and
    /// TempPositionLoad actions. A load removes the entry, so each save pairs with exactly one
    /// load.
    /// </summary>
    private Dictionary<string, Vector3> tempObjPosition = new Dictionary<string, Vector3>();
    private Dictionary<string, Vector3> tempObjRotation = new Dictionary<string, Vector3>();
    /// <summary>
    /// True while a script is running. Update fires steps and advances the clock only while it is
    /// set, and runs the chase countdown only while it is clear.
    /// </summary>
    public bool isStart;
    public GameObject eventObjects;
    public GameObject eventText;
    public GameObject eventDocument;
    private string tempCamera;
    /// <summary>
    /// A single slot for the camera's TempPositionSave, so a second save overwrites the first.
    /// </summary>
    private Vector3 tempCameraPosition;
    private Vector3 tempCameraRotation;
    /// <summary>
    /// Set by the object RotateAround action and cleared by Update once the z angle lands inside
    /// the stop range. The fields below hold that action's pivot, speed and bounds.
    /// </summary>
    private bool isRotateAround;
    private GameObject rotateAroundObj;
    private float aroundX;
    private float aroundY;
    private float aroundZ;
    private float rotateAroundSpeed;
    private float rotateAroundTop;
    private float rotateAroundBottom;
    /// <summary>
    /// While this is set, Update turns the main camera toward lookAtObject every frame until
    /// StopLookAt clears it; lookAtSpeed scales the Slerp step.
    /// </summary>
    private bool isLookAt;
    private float lookAtSpeed = 1f;
    private GameObject lookAtObject;
    /// <summary>
    /// Lines of the active message resource, indexed by the number given to MESSAGE and CHOOSE.
    /// </summary>
    private string[] messageList;
    /// <summary>
    /// Name of the scene whose message resource is loaded. END and a NULL choice compare it with
    /// the active scene and reload the lines when a GENERAL set has replaced them.
    /// </summary>
    private string currentMessageScene;
    private string[] newLine = new string[] { "\n" };
    private string[] comma = new string[] { "," };
    /// <summary>
    /// Script clock in seconds since the current script started. It pauses while a text box waits
    /// for input or a document is open.
    /// </summary>
    private float time;
    /// <summary>
    /// Set when a script paused a moving enemy or when FadeManager reports a chase. Once isStart
    /// clears, Update counts chaseWaitTime up to enemyAppearTime and then brings the enemy back.
    /// </summary>
    public bool isChase;
    /// <summary>
    /// Never reset when the enemy reappears. Once it has reached enemyAppearTime, any later resume
    /// of the chase happens on the first frame in which no script is running.
    /// </summary>
    private float chaseWaitTime;
    /// <summary>
    /// Delay in seconds before the chasing enemy reappears, copied in Start from the distance value
    /// that SCENECHANGE stored in FadeManager.
    /// </summary>
    private float enemyAppearTime;

    void Start()
    {
        // Overwrites any value set in the Inspector. The choice buttons are expected under this
        // component's first child, and CHOOSE addresses them by child index.
        chooseCanvas = gameObject.transform.GetChild(0).gameObject;

        // The active scene's message lines are loaded before the script choice below, since a
        // chosen script may show MESSAGE lines in its first steps.
        SetCutSceneMessage(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        // Starts at most one script. Example: names A and B, flags "met" and blank, values 1 and
        // 0, with met at 0. Entry 0 fails its flag test and entry 1, which has no flag, starts B.
        // If no entry qualifies, isStart stays false.
        for (int i = 0; i < cutSceneName.Length; i++)
        {
            if(cutSceneName[i] != string.Empty && confirmFlag[i] != string.Empty && SingletonMonoBehaviour<FlagManager>.Instance.flags[confirmFlag[i]] == confirmValue[i])
            {
                cutScenes = CutSceneUtil.GetCutSceneData(cutSceneName[i]);
                CutScenesStart();
                break;
            }
            else if (cutSceneName[i] != string.Empty && confirmFlag[i] == string.Empty)
            {
                cutScenes = CutSceneUtil.GetCutSceneData(cutSceneName[i]);
                CutScenesStart();
                break;
            }
            else
            {
                isStart = false;
            }
        }

        // Resumes a chase that FadeManager still records. The distance saved by SCENECHANGE
        // becomes the number of seconds Update waits before showing the enemy again.
        if(SingletonMonoBehaviour<FadeManager>.Instance.isChase == true)
        {
            isChase = true;
            enemyAppearTime = SingletonMonoBehaviour<FadeManager>.Instance.player_Enemy_distance;
        }

    }

    /// <summary>
    /// Reads Resources/CutScenes/&lt;sceneName&gt;/message as text, puts the player's name in place
    /// of every [NAME] and splits the text at line breaks. If the resource is missing, messageList
    /// keeps the lines of the previous call, but currentMessageScene still takes the new name.
    /// </summary>
    public void SetCutSceneMessage(string sceneName)
    {
        currentMessageScene = sceneName;

        TextAsset message = (TextAsset)Resources.Load("CutScenes/" + sceneName + "/message");

        if (message != null)
        {
            string message_string = message.text.Replace("[NAME]", SingletonMonoBehaviour<FlagManager>.Instance.saveData.playerName);

            // Example: the text Hi, line break, Bye, line break splits into Hi, Bye and an empty
            // last element, which the check below drops. Only one trailing empty element is
            // removed, so text ending in two line breaks keeps one empty last line.
            messageList = message_string.Split(newLine, StringSplitOptions.None);

            List<string> tmp = new List<string>(messageList);
            // Split always returns at least one element, so reading the last one is valid even for
            // empty text.
            if(tmp[tmp.Count - 1] == string.Empty || tmp[tmp.Count - 1] == null)
            {
                tmp.RemoveAt(tmp.Count - 1);
                
            }
            messageList = tmp.ToArray();

        }
    }

    /// <summary>
    /// Called after a GENERAL script so that MESSAGE numbers refer again to the active scene's own
    /// lines.
    /// </summary>
    public void ResetCutSceneMessage()
    {
        SetCutSceneMessage(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
    
    /// <summary>
    /// Starts a named script from outside the normal start-up, such as from another component or
    /// from IFEVENT. A name containing GENERAL also switches the message lines to the shared
    /// GENERAL set, which END later swaps back.
    /// </summary>
    public void SetStart(string cutSceneName)
    {

        cutScenes = CutSceneUtil.GetCutSceneData(cutSceneName);
        if(cutSceneName.IndexOf("GENERAL") != -1)
        {
            SetCutSceneMessage("GENERAL");
        }
        
        CutScenesStart();
    }

    /// <summary>
    /// Common start path. It locks the player, hides the on-screen controller, resets the clock and
    /// step counter, and pauses a moving enemy. The caller must already have placed the script in
    /// cutScenes.
    /// </summary>
    private void CutScenesStart()
    {
        if (player != null)
        {
            // StopDir and StopMove are called so that a direction held at the moment the script
            // starts does not keep the player moving.
            player.isControl = false;
            player.StopDir();
            player.StopMove();
        }

        if (controller != null)
        {
            controller.SetActive(false);
        }

        cutSceneCount = 0;
        time = 0;
        isStart = true;

        // GetObject searches the hierarchy on every call. The enemy is frozen only if its AILerp
        // is moving, and isChase then records that Update must restart it after the script ends.
        if (GetObject(enemyName) && GetObject(enemyName).GetComponent<AILerp>().canMove)
        {
            GetObject(enemyName).GetComponent<AILerp>().canMove = false;
            isChase = true;
        }

        if (controller != null)
        {
            // Every AndroidButton_UI directly under a child named CrossKey gets ResetButton while
            // the controller is hidden. Buttons elsewhere under the controller are left as they
            // are.
            for (int i = 0; i < controller.transform.childCount; i++)
            {
                if (controller.transform.GetChild(i).name == "CrossKey")
                {
                    for (int j = 0; j < controller.transform.GetChild(i).childCount; j++)
                    {
                        if (controller.transform.GetChild(i).GetChild(j).GetComponent<AndroidButton_UI>())
                        {
                            controller.transform.GetChild(i).GetChild(j).GetComponent<AndroidButton_UI>().ResetButton();
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// Parent of the choice buttons. Start assigns it from this object's first child.
    /// </summary>
    public GameObject chooseCanvas;
    /// <summary>
    /// Written by ENDING from the nakaniwa2Exit flag. Flag values other than 3, 4 and 5 leave
    /// whatever the field held before.
    /// </summary>
    public string endingPattern;
    /// <summary>
    /// The clear time text that ENDING takes from GameTimer.
    /// </summary>
    public string clearTime;

    /// <summary>
    /// Listener target of the CHOOSE buttons. It first hides the text box, the choice canvas and
    /// every button. It then either starts the chosen script or, for the name NULL, ends the
    /// current script the way END does.
    /// </summary>
    public void ChooseStart(string cutSceneName)
    {
        eventText.SetActive(false);
        eventText.GetComponent<EventText>().isChoose = false;
        chooseCanvas.SetActive(false);

        for (int i = 0; i < chooseCanvas.transform.childCount; i++)
        {
            chooseCanvas.transform.GetChild(i).gameObject.SetActive(false);
        }

        // NULL is the reserved script name for a choice that starts nothing; it plays the cancel
        // sound instead of the ok sound.
        if (cutSceneName != "NULL")
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("ok");

            cutScenes = CutSceneUtil.GetCutSceneData(cutSceneName);
            CutScenesStart();
        }
        else
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("cancel");

            if (currentMessageScene != UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)
            {
                ResetCutSceneMessage();
            }
            isStart = false;
            cutSceneCount = 0;
            time = 0;

            if (controller != null)
            {
                controller.SetActive(true);
            }
            if (player != null)
            {
                player.isControl = true;
            }
        }
    }

    /// <summary>
    /// Runs the script clock, fires due steps, and restarts an interrupted chase when no script is
    /// running. The RotateAround and LookAt effects advance every frame whether or not a script
    /// runs.
    /// </summary>
    void Update()
    {
        if (isStart)
        {
            // Steps must be listed in ascending time order. cutSceneCount counts the steps that
            // have fired and is reused as the next start index, so an earlier-timed step placed
            // after a later one would shift which steps are skipped. Each step's first entry holds
            // its time in field 1. A step that replaces the script (IFEVENT) ends the loop, and the
            // new script starts from its first step.
            List<List<List<string>>> running = cutScenes;
            for (int i = cutSceneCount; i < cutScenes.Count && cutScenes == running; i++)
            {
                float t = float.Parse(cutScenes[i][0][1]);

                // Every step whose time has passed fires in the same frame, in list order.
                // Example: at time 1.2 with steps at 0, 0.5 and 1.0 not yet fired, all three run
                // this frame, while a step at 2.0 waits.
                if (time >= t)
                {
                    cutSceneCount += 1;

                    // Only ArgumentOutOfRangeException is caught, which a command with too few
                    // fields raises. It is printed, the rest of that step is skipped, and the step
                    // still counts as fired. Parse errors and null objects are not caught here and
                    // leave Update for this frame.
                    try
                    {
                        for (int j = 1; j < cutScenes[i].Count && cutScenes == running; j++)
                        {
                            string key = cutScenes[i][j][0];
                            Play(key, cutScenes[i][j]);
                        }
                    }
                    catch (ArgumentOutOfRangeException e)
                    {
                        print(e);
                    }

                }
            }

            // The clock stops while a text box or document is open, so a step timed after a
            // MESSAGE waits until the box closes. Auto-advancing text lets the clock keep running.
            if (eventText.activeSelf == false && eventDocument.activeSelf == false)
            {
                time += Time.deltaTime;
            }
            else if(eventText.activeSelf && eventText.GetComponent<EventText>().isAutoNextLine)
            {
                time += Time.deltaTime;
            }

        }
        else if(isChase && !isStart)
        {
            // Runs only between scripts. Example: with enemyAppearTime 4.5, the enemy is placed at
            // FadeManager's saved position and direction, and starts moving once 4.5 seconds of
            // script-free frames have added up.
            chaseWaitTime += Time.deltaTime;
            if(chaseWaitTime >= enemyAppearTime)
            {
                isChase = false;
                GetObject(enemyName).SetActive(true);
                GetObject(enemyName).GetComponent<MyCharacterController>().SetDir(SingletonMonoBehaviour<FadeManager>.Instance.dir);
                GetObject(enemyName).transform.localPosition = SingletonMonoBehaviour<FadeManager>.Instance.enemyPosition;
                GetObject(enemyName).GetComponent<AILerp>().MoveStart();
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("roar2");
            }
        }

        if (isRotateAround)
        {
            // The object turns about its own forward axis through the pivot point at
            // rotateAroundSpeed degrees per second. Example: speed 90 at 60 frames per second
            // turns 1.5 degrees a frame.
            rotateAroundObj.transform.RotateAround(new Vector3(aroundX, aroundY, aroundZ), rotateAroundObj.transform.forward, rotateAroundSpeed * Time.deltaTime);
            // The spin stops once the z angle falls inside [rotateAroundBottom, rotateAroundTop].
            // Because eulerAngles.z is reported in 0..360, the bounds must be given in that range.
            // At the stop, rotateAroundObj's angle is snapped to the middle of the bounds.
            if (rotateAroundObj.transform.eulerAngles.z <= rotateAroundTop)
            {
                if (rotateAroundObj.transform.eulerAngles.z >= rotateAroundBottom)
                {
                    rotateAroundObj.transform.eulerAngles = new Vector3(0, 0, (rotateAroundTop + rotateAroundBottom) / 2);
                    isRotateAround = false;
                }
            }
        }

        if (isLookAt)
        {
            // Slerp with t equal to deltaTime times lookAtSpeed covers a fraction of the remaining
            // angle each frame. Example: at 60 frames per second and speed 1, about one sixtieth
            // of the remaining turn is made per frame, so the camera eases in and keeps following
            // a moving target.
            Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation,
                                             Quaternion.LookRotation(lookAtObject.transform.position - Camera.main.transform.position), Time.deltaTime * lookAtSpeed);
        }
    }

    /// <summary>
    /// Runs one command. Field 0 is the tag with its trailing colon, and fields from 1 on are its
    /// arguments. A tag with no case here is ignored.
    /// </summary>
    private void Play(string tag, List<string> values)
    {
        switch (tag)
        {
            case "ACTION:":

                SetAction(values);
                break;

            case "FADEOUT:":
                // Both fade tags pass the same three fields to FadeManager.Fade: two numbers and
                // then a string.
                SingletonMonoBehaviour<FadeManager>.Instance.Fade(float.Parse(values[1]), float.Parse(values[2]), values[3]);
                break;
            case "FADEIN:":
                SingletonMonoBehaviour<FadeManager>.Instance.Fade(float.Parse(values[1]), float.Parse(values[2]), values[3]);
                break;

            case "PLAYSE:":
                PlaySE(values);
                break;
            case "PLAYBGM:":
                PlayBGM(values);
                break;

            case "PLAYFADEBGM:":
                PlayFadeBGM(values);
                break;

            case "STOPSOUND:":
                StopSound(values);
                break;
            case "STOPFADESOUND:":
                StopFadeSound(values);
                break;

            case "SETSTOPSOUND:":
                SetStopSound(values);
                break;
            case "STOPFADESETSOUND:":
                StopFadeSetSound(values);
                break;

            case "SETVOLUME:":
                SetVolume(values);
                break;

            case "PLAYMOVIE:":
                // Handheld.PlayFullScreenMovie plays the file named in field 1 on a black
                // background with its controls hidden.
                Handheld.PlayFullScreenMovie(values[1], Color.black, FullScreenMovieControlMode.Hidden);
                break;

            case "TEXT:":
                Text(values);
                break;

            case "MESSAGE:":
                // Field 1 is an index into messageList. The lines from there up to the next marker
                // line are shown.
                Message(int.Parse(values[1]), false);
                break;

            case "DOCUMENT:":
                Document(values);
                break;

            case "SCENECHANGE:":

                // During a chase, records how far ahead the player is before the scene loads.
                // Example: a visible enemy 8 units away gives 8 × 0.3125 = 2.5; one 3 units away
                // gives 0.9375, which is raised to the 1.5 floor.
                if (SingletonMonoBehaviour<FadeManager>.Instance.isChase == true)
                {


                    if (GetObject(enemyName).activeSelf)
                    {
                        float player_Enemy_distance = Vector2.Distance(player.transform.localPosition, GetObject(enemyName).transform.localPosition) * 0.3125f;


                        if (player_Enemy_distance < 1.5)
                        {
                            player_Enemy_distance = 1.5f;
                        }

                        SingletonMonoBehaviour<FadeManager>.Instance.player_Enemy_distance = player_Enemy_distance;
                    }
                    else
                    {
                        // With the enemy hidden, each scene change adds 3. The value is reset to 0
                        // instead when the destination equals the first entry of FadeManager's
                        // sceneHistory.
                        SingletonMonoBehaviour<FadeManager>.Instance.player_Enemy_distance += 3;

                        if (values[1] == SingletonMonoBehaviour<FadeManager>.Instance.sceneHistory[0])
                        {
                            SingletonMonoBehaviour<FadeManager>.Instance.player_Enemy_distance = 0;
                        }



                    }




                    // Example: 2.5 after one change with the enemy visible, then 5.5 and 8.5 after
                    // two changes with it hidden. At 8.5 the escape is marked successful.
                    if (SingletonMonoBehaviour<FadeManager>.Instance.player_Enemy_distance >= 8)
                    {
                        SingletonMonoBehaviour<FadeManager>.Instance.isSuccessEscape = true;

                    }
                }




                // SaveObjectPosition runs before LoadLevel so that it still sees this scene's
                // objects.
                eventObjects.GetComponent<EventObjects>().SaveObjectPosition();

                

                // Fields: 1 is the scene name, 2 and 3 are coordinates, 4 is a direction name and
                // 5 is the fade-in flag. With more than six fields, fields 6 and 7 give the player
                // position, or field 6 holds current, and field 8 must then be present as a
                // direction or current.
                string sceneName = values[1];
                float x = float.Parse(values[2]);
                float y = float.Parse(values[3]);
                string dir = values[4];
                bool isFadeIn = bool.Parse(values[5]);

                if (values.Count > 6)
                {
                    Vector2 playerPosition;

                    // current keeps the player's present local position. In that case field 7 is
                    // not read, but field 8 is still required.
                    if (values[6] == "current")
                    {
                        playerPosition = player.transform.localPosition;
                    }
                    else
                    {
                        playerPosition = new Vector2(float.Parse(values[6]), float.Parse(values[7]));
                    }


                    string playerDir = string.Empty;
                    if (values[8] == "current")
                    {
                        playerDir = player.dirState.ToString();
                    }
                    else
                    {
                        playerDir = values[8];
                    }



                    SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel(sceneName, x, y, dir, isFadeIn, playerPosition, playerDir, player.isRun);


                }
                else
                {
                    SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel(sceneName, x, y, dir, isFadeIn);
                }


                break;

            case "SETFLAG:":
                // Example: a flag at 3 with field 2 set to "++" is written as 4. Any other text
                // must parse as an integer and is written as given.
                int flagValue = 0;
                if(values[2] == "++")
                {
                    flagValue = SingletonMonoBehaviour<FlagManager>.Instance.flags[values[1]] + 1;
                }
                else if(values[2] == "--")
                {
                    flagValue = SingletonMonoBehaviour<FlagManager>.Instance.flags[values[1]] - 1;
                }
                else
                {
                    flagValue = int.Parse(values[2]);
                }

                SingletonMonoBehaviour<FlagManager>.Instance.SetFlag(values[1], flagValue);
                break;

            // The layout is: field 1 is the tested flag, field 2 the value it is compared with,
            // field 3 the flag that gets written, and field 4 the new value. The relative forms
            // "++" and "--" count from field 3's flag, as SETFLAG does.
            case "IFSETFLAG:":
                if(SingletonMonoBehaviour<FlagManager>.Instance.flags[values[1]] == int.Parse(values[2]))
                {
                    flagValue = 0;
                    if (values[4] == "++")
                    {
                        flagValue = SingletonMonoBehaviour<FlagManager>.Instance.flags[values[3]] + 1;
                    }
                    else if (values[4] == "--")
                    {
                        flagValue = SingletonMonoBehaviour<FlagManager>.Instance.flags[values[3]] - 1;
                    }
                    else
                    {
                        flagValue = int.Parse(values[4]);
                    }

                    SingletonMonoBehaviour<FlagManager>.Instance.SetFlag(values[3], flagValue);
                }
                
                break;

            case "IFSETNOTFLAG:":
                // Same layout as IFSETFLAG, but the write happens when the tested flag differs
                // from field 2.
                if(SingletonMonoBehaviour<FlagManager>.Instance.flags[values[1]] != int.Parse(values[2]))
                {
                    flagValue = 0;
                    if (values[4] == "++")
                    {
                        flagValue = SingletonMonoBehaviour<FlagManager>.Instance.flags[values[3]] + 1;
                    }
                    else if (values[4] == "--")
                    {
                        flagValue = SingletonMonoBehaviour<FlagManager>.Instance.flags[values[3]] - 1;
                    }
                    else
                    {
                        flagValue = int.Parse(values[4]);
                    }

                    SingletonMonoBehaviour<FlagManager>.Instance.SetFlag(values[3], flagValue);
                }
                
                break;

            case "SETITEMFLAG:":
                SingletonMonoBehaviour<ItemManager>.Instance.SetValue(values[1], int.Parse(values[2]));
                break;

            case "GETITEM:":

                // Without a count field, the item is set to 1.
                if (values.Count >= 3)
                {
                    SingletonMonoBehaviour<ItemManager>.Instance.SetValue(values[1], int.Parse(values[2]));
                }
                else
                {
                    SingletonMonoBehaviour<ItemManager>.Instance.SetValue(values[1], 1);
                }

                break;


            case "GETITEMDETAIL:":
                SingletonMonoBehaviour<ItemManager>.Instance.SetValue(values[1], int.Parse(values[2]));
                break;

            case "REMOVEITEM:":

                // Without a count field, RemoveValue receives 0.
                if (values.Count >= 3)
                {
                    SingletonMonoBehaviour<ItemManager>.Instance.RemoveValue(values[1], int.Parse(values[2]));
                }
                else
                {
                    SingletonMonoBehaviour<ItemManager>.Instance.RemoveValue(values[1], 0);
                }
                break;

            case "SETITEM:":
                SetItem(values);
                break;

            case "SETACTIVE:":
                // GetObject returns null when no object of that name sits within three levels
                // under eventObjects, and SetActive on null then throws. Inactive objects are
                // found too, because the search walks Transform children.
                GameObject valuesActiveObject = GetObject(values[1]);
                valuesActiveObject.SetActive(bool.Parse(values[2]));
                break;

            case "SETACTIVEALL:":
                // Only direct children of eventObjects change; deeper objects keep their own
                // state.
                for (int i = 0; i < eventObjects.transform.childCount; i++)
                {
                    eventObjects.transform.GetChild(i).gameObject.SetActive(bool.Parse(values[1]));
                }
                break;

            case "STARTPARTICLE:":
                GetObject(values[1]).GetComponent<ParticleSystem>().Play();
                break;

            case "STOPPARTICLE:":
                GetObject(values[1]).GetComponent<ParticleSystem>().Stop();
                break;

            case "PLAYMETHOD:":
                // Field 2 is a component type name and field 3 a method name. SendMessage calls
                // that method on every MonoBehaviour of the found object. When five or more fields
                // are given, field 4 is passed as its single string argument.
                if (values.Count < 5)
                {
                    GetObject(values[1]).GetComponent(values[2]).SendMessage(values[3]);

                }
                else
                {
                    GetObject(values[1]).GetComponent(values[2]).SendMessage(values[3], values[4]);
                }
                break;

            case "DETAILMODE:":
                // Stops the script like END does, but leaves the controller hidden and player
                // control off.
                isStart = false;
                cutSceneCount = 0;
                time = 0;
                break;


            case "IFEVENT:":
                if (SingletonMonoBehaviour<FlagManager>.Instance.flags[values[1]] == int.Parse(values[2]))
                {
                    isStart = false;
                    cutSceneCount = 0;
                    time = 0;

                    // The flag is checked against field 2 and then, if field 5 exists, against
                    // field 4. The first match replaces the running script, and the later commands
                    // of this step are not run.
                    SetStart(values[3]);
                }
                else if (values.Count > 5 && SingletonMonoBehaviour<FlagManager>.Instance.flags[values[1]] == int.Parse(values[4]))
                {
                    isStart = false;
                    cutSceneCount = 0;
                    time = 0;

                    SetStart(values[5]);
                }


                break;

            // Starts the script named in field 1 when the three flags in fields 3 to 5 add up to
            // field 2. Example: flags 1, 0 and 2 with field 2 set to 3 match. SetStart resets the
            // step counter and clock through CutScenesStart.
            case "IFEVENT+3:":
                int ev = int.Parse(values[2]);
                int eventSum = SingletonMonoBehaviour<FlagManager>.Instance.flags[values[3]] + SingletonMonoBehaviour<FlagManager>.Instance.flags[values[4]] + SingletonMonoBehaviour<FlagManager>.Instance.flags[values[5]];


                if (ev == eventSum)
                {
                    SetStart(values[1]);
                }
                break;

            case "CHOOSE:":
                // isChoose is set before the message opens. Field 1 is the message number, and the
                // buttons are filled from the fields after it in pairs: a label in an even field
                // and the script name in the next.
                eventText.GetComponent<EventText>().isChoose = true;

                // Example: the fields CHOOSE:, 12, Yes, talk, No, NULL give button 0 labelled Yes,
                // which starts talk, and button 1 labelled No, which cancels. At i = 4 the label
                // index is 6, equal to the count, and the loop stops.
                for (int i = 2; i < values.Count; i++)
                {
                    // labelField is captured per iteration, so each button's listener keeps its own
                    // script index.
                    int labelField = 2 * i - 2;
                    if (labelField >= values.Count)
                    {
                        break;
                    }

                    GameObject btn = chooseCanvas.transform.GetChild(i - 2).gameObject;
                    btn.SetActive(true);
                    // Old listeners are removed first because every CHOOSE reuses the same
                    // buttons.
                    btn.GetComponent<Button>().onClick.RemoveAllListeners();
                    btn.GetComponent<Button>().onClick.AddListener(() => { ChooseStart(values[labelField + 1]); });

                    Transform child = btn.transform.GetChild(0);
                    Text text = child.GetComponentInChildren<Text>();
                    text.text = values[labelField];

                }

                Message(int.Parse(values[1]), false);
                break;

            case "HIDE:":
                // Hide receives whether the enemy object is currently active.
                player.Hide(GetObject(enemyName).activeSelf);
                break;

            case "VIBRATE:":
                if(SingletonMonoBehaviour<SoundManager>.Instance.isVibrate)
                {
                    // Field 1 is in seconds and Vibrate takes milliseconds. The cast truncates, so
                    // 0.25 gives 250 and 0.0015 gives 1.
                    float vibDuration = float.Parse(values[1]) * 1000;
                    long vibLong = (long)vibDuration;
                    Vibration.Vibrate(vibLong);
                }

                break;

            case "RESETCUTSCENEMESSAGE:":
                ResetCutSceneMessage();
                break;

            case "CONTROL:":
                // Field 2 sets both the named character's control flag and the on-screen
                // controller's active state. controller is not null-checked here, so it must be
                // assigned.
                GetObject(values[1]).GetComponent<MyCharacterController>().isControl = bool.Parse(values[2]);
                controller.SetActive(bool.Parse(values[2]));
                break;


            case "ENDING:":
                
                // Builds the results text from the save's difficulty and the clear time. The
                // ending label is then picked from the nakaniwa2Exit flag, where 5, 4 and 3 each
                // give one label.
                clearTime = SingletonMonoBehaviour<GameTimer>.Instance.GetClearTime();

                GameObject result = GetObject("Result");
                result.GetComponent<Text>().text = "难度\n" + SingletonMonoBehaviour<FlagManager>.Instance.saveData.difficulty + "\n\n\n通关时间\n" + clearTime;


                int nakaniwaFlag = SingletonMonoBehaviour<FlagManager>.Instance.flags["nakaniwa2Exit"];
                GameObject endTweet = GetObject("EndTweet");
                
                // The label is written to the Text found under EndTweet's first child.
                Transform endTweetChild = endTweet.transform.GetChild(0);

                Text endTweetText = endTweetChild.GetComponentInChildren<Text>();



                if(nakaniwaFlag == 5)
                {
                    endingPattern = "HAPPY END";

                }
                else if(nakaniwaFlag == 4)
                {
                    endingPattern = "BAD END 2";
                }
                else if (nakaniwaFlag == 3)
                {
                    endingPattern = "BAD END 1";
                }

                endTweetText.text = endingPattern;

                break;


            case "END:":

                // A GENERAL script loads the shared message lines. They are swapped back to the
                // active scene's lines so that later MESSAGE numbers match that scene.
                if (currentMessageScene != UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)
                {
                    ResetCutSceneMessage();
                }

                // Clearing isStart stops fresh scans in later frames. Later commands in the same
                // step still run this frame, because only a script replacement stops Update's
                // inner loop early.
                isStart = false;
                cutSceneCount = 0;
                time = 0;

                if (controller != null)
                {
                    controller.SetActive(true);
                }
                if (player != null)
                {
                    player.isControl = true;
                }

                break;
        }
    }

    /// <summary>
    /// Handles ACTION commands. Field 1 is Camera or an object name, field 2 is the action, and
    /// later fields are its arguments. Camera actions work on Camera.main; all other actions first
    /// look the object up through GetObject.
    /// </summary>
    private void SetAction(List<string> values)
    {
        if (values[1] == "Camera")
        {
            switch (values[2])
            {
                case "MoveTo":
                    float tempX = float.Parse(values[3]);
                    float tempY = float.Parse(values[4]);
                    float tempZ = float.Parse(values[5]);
                    float tempTime = float.Parse(values[6]);
                    string tempEaseType = values[7];

                    // When field 6 is negative, the larger of the x and y distances sets the
                    // duration. Example: from (0, 0) to (3, 1) with time -1, the longer side is 3,
                    // giving 3 / 0.5 = 6 times the walk time per cell. A time of -2 or less uses
                    // the run time per cell instead.
                    float xx = Camera.main.transform.localPosition.x - tempX;
                    if (xx < 0) xx *= -1;

                    float yy = Camera.main.transform.localPosition.y - tempY;
                    if (yy < 0) yy *= -1;

                    float xy = xx > yy ? xx : yy;

                    if (tempTime <= -2)
                    {
                        tempTime = xy / 0.5f * MyCharacterController.moveCellRun;
                    }
                    else if (tempTime <= -1)
                    {
                        tempTime = xy / 0.5f * MyCharacterController.moveCellWalk;
                    }

                    iTween.MoveTo(Camera.main.gameObject,
                        iTween.Hash("position", new Vector3(tempX, tempY, tempZ),
                        "time", tempTime,
                        "islocal", true,
                        "easeType", tempEaseType));
                    break;

                case "MoveAdd":
                    tempX = float.Parse(values[3]);
                    tempY = float.Parse(values[4]);
                    tempZ = float.Parse(values[5]);

                    tempTime = float.Parse(values[6]);

                    // MoveAdd measures the offset itself rather than a distance from the current
                    // position.
                    xx = tempX < 0 ? tempX * -1 : tempX;
                    yy = tempY < 0 ? tempY * -1 : tempY;

                    xy = xx > yy ? xx : yy;

                    if (tempTime <= -2)
                    {
                        tempTime = xy / 0.5f * MyCharacterController.moveCellRun;
                    }
                    else if (tempTime <= -1)
                    {
                        tempTime = xy / 0.5f * MyCharacterController.moveCellWalk;
                    }

                    tempEaseType = values[7];

                    iTween.MoveAdd(Camera.main.gameObject,
                        iTween.Hash("amount", new Vector3(tempX, tempY, tempZ),
                        "time", tempTime,
                        "islocal", true,
                        "easeType", tempEaseType));
                    break;

                case "RotateTo":

                    float tempRotationX = float.Parse(values[3]);
                    float tempRotationY = float.Parse(values[4]);
                    float tempRotationZ = float.Parse(values[5]);
                    float tempRotationTime = float.Parse(values[6]);
                    string tempRotationEaseType = values[7];

                    iTween.RotateTo(Camera.main.gameObject,
                                        iTween.Hash("rotation", new Vector3(tempRotationX, tempRotationY, tempRotationZ),
                                        "time", tempRotationTime,
                                        "islocal", true,
                                        "easeType", tempRotationEaseType));

                    break;

                case "RotateAdd":
                    tempX = float.Parse(values[3]);
                    tempY = float.Parse(values[4]);
                    tempZ = float.Parse(values[5]);
                    tempTime = float.Parse(values[6]);
                    tempEaseType = values[7];

                    iTween.RotateAdd(Camera.main.gameObject,
                                     iTween.Hash("amount", new Vector3(tempX, tempY, tempZ),
                                     "time", tempTime,
                                     "islocal", true,
                                     "easeType", tempEaseType));

                    break;

                case "FOVTo":
                    float tempFieldOfView = float.Parse(values[3]);
                    tempTime = float.Parse(values[4]);

                    // iTween.ValueTo tweens a number from the current field of view and calls
                    // UpdateFieldOfView with each value. That method's name must therefore stay as
                    // written here.
                    iTween.ValueTo(this.gameObject, iTween.Hash(
                            "from", Camera.main.fieldOfView,
                            "to", tempFieldOfView,
                            "time", tempTime,
                            "onUpdate", "UpdateFieldOfView"));
                    break;

                case "LookAt":
                    lookAtObject = GetObject(values[3]);
                    lookAtSpeed = float.Parse(values[4]);
                    isLookAt = true;
                    break;

                case "StopLookAt":
                    Vector3 cameraRotation = Camera.main.transform.localEulerAngles;
                    Camera.main.transform.localEulerAngles = new Vector3(cameraRotation.x, cameraRotation.y, 0);

                    lookAtObject = null;
                    isLookAt = false;
                    break;

                case "Animation":
                    Camera.main.gameObject.GetComponent<Animation>().Play(values[3]);
                    break;

                case "TempPositionSave":
                    // The camera has a single saved pose. TempPositionLoad tweens both position
                    // and rotation back to it with the same time and ease.
                    tempCameraPosition = Camera.main.transform.localPosition;
                    tempCameraRotation = Camera.main.transform.localEulerAngles;
                    break;
                case "TempPositionLoad":
                    tempTime = float.Parse(values[3]);
                    tempEaseType = values[4];

                    iTween.MoveTo(Camera.main.gameObject,
                        iTween.Hash("position", new Vector3(tempCameraPosition.x, tempCameraPosition.y, tempCameraPosition.z),
                        "time", tempTime,
                        "islocal", true,
                        "easeType", tempEaseType));

                    iTween.RotateTo(Camera.main.gameObject,
                        iTween.Hash("rotation", new Vector3(tempCameraRotation.x, tempCameraRotation.y, tempCameraRotation.z),
                        "time", tempTime,
                        "islocal", true,
                        "easeType", tempEaseType));
                    break;

                case "SetFilmColor":
                    // The colour goes to the first SpriteRenderer found on the camera or its
                    // children, and the hex text is also kept in the save data.
                    Camera.main.GetComponentInChildren<SpriteRenderer>().color = HexToColor(values[3]);
                    SingletonMonoBehaviour<FlagManager>.Instance.saveData.filmColor = values[3];
                    break;

                case "LightOn":
                    // Only direct children of the camera that carry a Light are switched; LightOff
                    // below uses the same rule.
                    for (int i = 0; i < Camera.main.transform.childCount; i++)
                    {
                        if (Camera.main.transform.GetChild(i).GetComponent<Light>())
                        {
                            Camera.main.transform.GetChild(i).gameObject.SetActive(true);
                        }   
                    }
                    break;
                case "LightOff":
                    for (int i = 0; i < Camera.main.transform.childCount; i++)
                    {
                        if (Camera.main.transform.GetChild(i).GetComponent<Light>())
                        {
                            Camera.main.transform.GetChild(i).gameObject.SetActive(false);
                        }
                    }
                    break;

            }
        }
        else
        {
            GameObject actionObject = GetObject(values[1]);
            switch (values[2])
            {
                case "MoveTo":
                    float tempX = float.Parse(values[3]);
                    float tempY = float.Parse(values[4]);
                    float tempZ = float.Parse(values[5]);
                    float tempTime = float.Parse(values[6]);
                    string tempEaseType = values[7];

                    float actionX = actionObject.transform.localPosition.x;
                    float actionY = actionObject.transform.localPosition.y;

                    // Both distances are made non-negative before the comparison, as the camera's
                    // MoveTo does, so the larger one gives the time.
                    float xx = actionX - tempX;
                    if (xx < 0) xx *= -1;

                    float yy = actionY - tempY;
                    if (yy < 0) yy *= -1;

                    if (xx > yy)
                    {
                        if (tempTime <= -2)
                        {
                            tempTime = xx / 0.5f * MyCharacterController.moveCellRun;
                        }
                        else if (tempTime <= -1)
                        {
                            tempTime = xx / 0.5f * MyCharacterController.moveCellWalk;
                        }
                    }
                    else
                    {
                        if (tempTime <= -2)
                        {
                            tempTime = yy / 0.5f * MyCharacterController.moveCellRun;

                        }
                        else if (tempTime <= -1)
                        {
                            tempTime = yy / 0.5f * MyCharacterController.moveCellWalk;
                        }
                    }

                    // Only x and y are tweened here, so the object keeps its z. The camera version
                    // also moves z.
                    iTween.MoveTo(actionObject,
                        iTween.Hash("x", tempX,
                        "y", tempY,
                        "time", tempTime,
                        "islocal", true,
                        "easeType", tempEaseType));
                    break;

                case "MoveAdd":
                    tempX = float.Parse(values[3]);
                    tempY = float.Parse(values[4]);

                    tempTime = float.Parse(values[5]);

                    xx = tempX < 0 ? tempX * -1 : tempX;
                    yy = tempY < 0 ? tempY * -1 : tempY;

                    float xy = xx > yy ? xx : yy;

                    if (tempTime <= -2)
                    {
                        tempTime = xy / 0.5f * MyCharacterController.moveCellRun;
                    }
                    else if (tempTime <= -1)
                    {
                        tempTime = xy / 0.5f * MyCharacterController.moveCellWalk;
                    }

                    tempEaseType = values[6];
                    // The z offset is fixed at 0 for objects.
                    iTween.MoveAdd(actionObject,
                        iTween.Hash("amount", new Vector3(tempX, tempY, 0),
                        "time", tempTime,
                        "islocal", true,
                        "easeType", tempEaseType));



                    break;

                case "AngleAdd":
                    tempZ = float.Parse(values[3]);
                    tempTime = float.Parse(values[4]);

                    tempEaseType = values[5];

                    
                    // Only the z angle is turned; x and y keep their angles.
                    iTween.RotateAdd(actionObject,
                         iTween.Hash("z", tempZ,
                                    "time", tempTime,
                                    "islocal", true,
                                    "easeType", tempEaseType));
                    break;

                case "CharaMove":
                    tempX = float.Parse(values[3]);
                    tempY = float.Parse(values[4]);
                    tempTime = float.Parse(values[5]);

                    // Optional trailing fields: field 6 is parsed as a bool, and fields 7 and 8
                    // are passed as strings. Missing ones default to false and empty strings.
                    // Example: a seven-field entry passes field 6 and two empty strings.
                    // CharaMoveAdd below follows the same rule.
                    if (values.Count >= 9)
                    {
                        actionObject.GetComponent<MyCharacterController>().SetEventMove(tempX, tempY, tempTime, bool.Parse(values[6]), values[7], values[8]);
                    }
                    else if (values.Count >= 8)
                    {
                        actionObject.GetComponent<MyCharacterController>().SetEventMove(tempX, tempY, tempTime, bool.Parse(values[6]), values[7], string.Empty);
                    }
                    else if (values.Count >= 7)
                    {
                        actionObject.GetComponent<MyCharacterController>().SetEventMove(tempX, tempY, tempTime, bool.Parse(values[6]), string.Empty, string.Empty);
                    }
                    else
                    {
                        actionObject.GetComponent<MyCharacterController>().SetEventMove(tempX, tempY, tempTime, false, string.Empty, string.Empty);
                    }

                    break;

                case "CharaMoveAdd":
                    tempX = float.Parse(values[3]);
                    tempY = float.Parse(values[4]);
                    tempTime = float.Parse(values[5]);

                    if (values.Count >= 9)
                    {
                        actionObject.GetComponent<MyCharacterController>().SetEventMoveAdd(tempX, tempY, tempTime, bool.Parse(values[6]), values[7], values[8]);
                    }
                    else if (values.Count >= 8)
                    {
                        actionObject.GetComponent<MyCharacterController>().SetEventMoveAdd(tempX, tempY, tempTime, bool.Parse(values[6]), values[7], string.Empty);
                    }
                    else if (values.Count >= 7)
                    {
                        actionObject.GetComponent<MyCharacterController>().SetEventMoveAdd(tempX, tempY, tempTime, bool.Parse(values[6]), string.Empty, string.Empty);
                    }
                    else
                    {
                        actionObject.GetComponent<MyCharacterController>().SetEventMoveAdd(tempX, tempY, tempTime, false, string.Empty, string.Empty);
                    }

                    break;

                case "CharaFixMove":
                    tempX = float.Parse(values[3]);
                    tempTime = float.Parse(values[4]);

                    // The amount from field 3 goes to x when the character faces Left or Right and
                    // to y when it faces Top or Bottom, with its sign unchanged. The facing name
                    // fills both string arguments.
                    switch (actionObject.GetComponent<MyCharacterController>().dirState)
                    {
                        case MyCharacterController.DirState.Left:
                            actionObject.GetComponent<MyCharacterController>().SetEventMoveAdd(tempX, 0, tempTime, bool.Parse(values[5]), "Left", "Left");
                            break;
                        case MyCharacterController.DirState.Right:
                            actionObject.GetComponent<MyCharacterController>().SetEventMoveAdd(tempX, 0, tempTime, bool.Parse(values[5]), "Right", "Right");
                            break;
                        case MyCharacterController.DirState.Top:
                            actionObject.GetComponent<MyCharacterController>().SetEventMoveAdd(0, tempX, tempTime, bool.Parse(values[5]), "Top", "Top");
                            break;
                        case MyCharacterController.DirState.Bottom:
                            actionObject.GetComponent<MyCharacterController>().SetEventMoveAdd(0, tempX, tempTime, bool.Parse(values[5]), "Bottom", "Bottom");
                            break;
                    }

                    break;

                case "CharaDir":
                    actionObject.GetComponent<MyCharacterController>().SetEventDir(values[3]);
                    break;

                case "TalkDir":
                    // The object takes the direction opposite to the player's facing. Example: a
                    // player facing Left makes the object face Right.
                    switch (player.dirState)
                    {
                        case MyCharacterController.DirState.Left:
                            actionObject.GetComponent<MyCharacterController>().SetEventDir("Right");
                            break;

                        case MyCharacterController.DirState.Right:
                            actionObject.GetComponent<MyCharacterController>().SetEventDir("Left");
                            break;

                        case MyCharacterController.DirState.Top:
                            actionObject.GetComponent<MyCharacterController>().SetEventDir("Bottom");
                            break;

                        case MyCharacterController.DirState.Bottom:
                            actionObject.GetComponent<MyCharacterController>().SetEventDir("Top");
                            break;
                    }

                    break;

                case "RotateAdd":
                    float tempRotateAddX = float.Parse(values[3]);
                    float tempRotateAddY = float.Parse(values[4]);
                    float tempRotateAddZ = float.Parse(values[5]);
                    float tempRotateAddTime = float.Parse(values[6]);
                    string tempRotateAddEaseType = values[7];

                    iTween.RotateAdd(actionObject,
                                        iTween.Hash("amount", new Vector3(tempRotateAddX, tempRotateAddY, tempRotateAddZ),
                                        "time", tempRotateAddTime,
                                        "islocal", true,
                                        "easeType", tempRotateAddEaseType));

                    break;

                case "RotateAround":
                    // One RotateAround runs at a time. A new one replaces the object, pivot, speed
                    // and bounds of any running one.
                    rotateAroundObj = actionObject;
                    aroundX = float.Parse(values[3]);
                    aroundY = float.Parse(values[4]);
                    aroundZ = float.Parse(values[5]);
                    rotateAroundSpeed = float.Parse(values[6]);
                    // Field 7 is the upper bound and field 8 the lower bound of the z stop range.
                    rotateAroundTop = float.Parse(values[7]);
                    rotateAroundBottom = float.Parse(values[8]);

                    isRotateAround = true;
                    break;

                case "RotateTo":
                    float tempRotationX = float.Parse(values[3]);
                    float tempRotationY = float.Parse(values[4]);
                    float tempRotationZ = float.Parse(values[5]);
                    float tempRotationTime = float.Parse(values[6]);
                    string tempRotationEaseType = values[7];

                    iTween.RotateTo(actionObject,
                        iTween.Hash("rotation", new Vector3(tempRotationX, tempRotationY, tempRotationZ),
                                    "time", tempRotationTime,
                                    "islocal", true,
                                    "easeType", tempRotationEaseType));
                    break;

                case "ScaleTo":
                    float tempScaleX = float.Parse(values[3]);
                    float tempScaleY = float.Parse(values[4]);
                    float tempScaleZ = float.Parse(values[5]);
                    float tempScaleTime = float.Parse(values[6]);
                    string tempScaleEaseType = values[7];

                    iTween.ScaleTo(actionObject,
                       iTween.Hash("scale", new Vector3(tempScaleX, tempScaleY, tempScaleZ),
                                   "time", tempScaleTime,
                                   "islocal", true,
                                   "easeType", tempScaleEaseType));
                    break;

                case "FadeIn":
                    actionObject.GetComponent<FadeImageManagerAttach>().FadeIn(float.Parse(values[3]), float.Parse(values[4]), float.Parse(values[5]));
                    break;

                case "FadeOut":
                    actionObject.GetComponent<FadeImageManagerAttach>().FadeOut(float.Parse(values[3]), float.Parse(values[4]), float.Parse(values[5]));
                    break;

                case "SortOrder":
                    actionObject.GetComponent<Canvas>().sortingOrder = int.Parse(values[3]);
                    break;

                case "TempPositionSave":
                    // Dictionary.Add throws ArgumentException when this name was saved and not yet
                    // loaded. That exception is not an ArgumentOutOfRangeException, so Update's
                    // handler does not catch it.
                    tempObjPosition.Add(actionObject.name, actionObject.transform.localPosition);
                    tempObjRotation.Add(actionObject.name, actionObject.transform.localEulerAngles);
                    break;
                case "TempPositionLoad":
                    tempTime = float.Parse(values[3]);
                    tempEaseType = values[4];
                    // Loading a name that was never saved throws KeyNotFoundException. The entries
                    // are removed after the tweens start, so the name can be saved again.
                    Vector3 position = tempObjPosition[actionObject.name];
                    Vector3 rotation = tempObjRotation[actionObject.name];

                    iTween.MoveTo(actionObject,
                        iTween.Hash("position", new Vector3(position.x, position.y, position.z),
                        "time", tempTime,
                        "islocal", true,
                        "easeType", tempEaseType));

                    iTween.RotateTo(actionObject,
                        iTween.Hash("rotation", new Vector3(rotation.x, rotation.y, rotation.z),
                        "time", tempTime,
                        "islocal", true,
                        "easeType", tempEaseType));

                    tempObjPosition.Remove(actionObject.name);
                    tempObjRotation.Remove(actionObject.name);
                    break;

                case "Animation":
                    break;

                case "Animator":
                    actionObject.GetComponent<Animator>().SetBool(values[3], bool.Parse(values[4]));
                    break;

                case "AnimatorPlay":
                    Animator anim = actionObject.GetComponent<Animator>();
                    // Field 3 names the state to play and field 4 sets the Animator speed. The
                    // speed stays at that value for later animations on this object.
                    anim.speed = float.Parse(values[4]);
                    anim.Play(values[3]);
                    break;

                case "RigidbodyGravity":
                    actionObject.GetComponent<Rigidbody>().useGravity = bool.Parse(values[3]);
                    break;

                case "RigidbodyKinematic":
                    actionObject.GetComponent<Rigidbody>().isKinematic = bool.Parse(values[3]);
                    break;

                case "PositionSave":
                    actionObject.GetComponent<OnEvent>().isPositionSave = bool.Parse(values[3]);
                    break;

                case "RollNeck":
                    actionObject.GetComponent<GhostController>().RollNeck();
                    break;

                case "ChaseStart":
                    // Starting a chase sets the OwlHeadChasing flag and FadeManager.isChase, which
                    // SCENECHANGE and Start read.
                    SingletonMonoBehaviour<FlagManager>.Instance.SetFlag("OwlHeadChasing", 1);
                    actionObject.GetComponent<AILerp>().MoveStart();
                    SingletonMonoBehaviour<FadeManager>.Instance.isChase = true;
                    break;

                case "ChaseContinue":
                    // The enemy is unfrozen only when FadeManager already records a chase.
                    if(SingletonMonoBehaviour<FadeManager>.Instance.isChase == true)
                    {
                        actionObject.GetComponent<AILerp>().canMove = true;
                    }
                    
                    break;

                case "RandomChase":
                    // rand.Next(10) yields 0 to 9, so the enemy appears on about one call in ten.
                    if (rand.Next(10) == 0)
                    {
                        actionObject.SetActive(true);

                        float x = float.Parse(values[3]);
                        float y = float.Parse(values[4]);

                        bool isLeft = bool.Parse(values[5]);
                        bool isRight = bool.Parse(values[6]);
                        bool isTop = bool.Parse(values[7]);
                        bool isBottom = bool.Parse(values[8]);
                        bool isEnable = false;

                        // The first allowed side that matches the player's movement or facing
                        // wins, checked in the order Left, Right, Top, Bottom. Example: with x 2
                        // and y 3, a player facing Left and Left allowed, the enemy is placed at
                        // (11, 3) facing Left.
                        if (isLeft && (player.moveState == MyCharacterController.MoveState.Left || player.dirState == MyCharacterController.DirState.Left))
                        {
                            isEnable = true;
                            x += 9f;
                            actionObject.GetComponent<MyCharacterController>().SetDir(MyCharacterController.DirState.Left.ToString());
                        }
                        else if (isRight && (player.moveState == MyCharacterController.MoveState.Right || player.dirState == MyCharacterController.DirState.Right))
                        {
                            isEnable = true;
                            x -= 9f;
                            actionObject.GetComponent<MyCharacterController>().SetDir(MyCharacterController.DirState.Right.ToString());
                        }
                        else if (isTop && (player.moveState == MyCharacterController.MoveState.Top || player.dirState == MyCharacterController.DirState.Top))
                        {
                            isEnable = true;
                            y -= 16f;
                            actionObject.GetComponent<MyCharacterController>().SetDir(MyCharacterController.DirState.Top.ToString());
                        }
                        else if (isBottom && (player.moveState == MyCharacterController.MoveState.Bottom || player.dirState == MyCharacterController.DirState.Bottom))
                        {
                            isEnable = true;
                            y += 14f;
                            actionObject.GetComponent<MyCharacterController>().SetDir(MyCharacterController.DirState.Bottom.ToString());
                        }

                        if (isEnable)
                        {
                            isEnable = false;

                            SingletonMonoBehaviour<FlagManager>.Instance.SetFlag("OwlHeadChasing", 1);
                            tempVector2.x = x;
                            tempVector2.y = y;
                            // The Vector2 converts to a Vector3 with z equal to 0.
                            actionObject.transform.localPosition = tempVector2;
                            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("roar2");
                            // Invoke finds Chase by name and calls it 0.6 seconds later.
                            Invoke("Chase", 0.6f);
                        }
                        else
                        {
                            // With no matching side, the enemy is hidden again, so a successful
                            // roll can still produce no chase.
                            actionObject.SetActive(false);
                        }

                    }
                    break;

                case "Dead":
                    actionObject.GetComponent<MyCharacterController>().Dead(false);
                    break;
            }
        }


    }
    /// <summary>
    /// Reached through Invoke from RandomChase. It starts the chase music, restarts the enemy's
    /// AILerp and records the chase in FadeManager.
    /// </summary>
    void Chase()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("nightmare", true);


        GetObject(enemyName).GetComponent<AILerp>().MoveStart();
        SingletonMonoBehaviour<FadeManager>.Instance.isChase = true;
    }

    /// <summary>
    /// Reused by RandomChase for the enemy's new local position.
    /// </summary>
    private Vector2 tempVector2 = default(Vector2);
    /// <summary>
    /// Name of the enemy object that GetObject looks up for chase pauses and resumes, HIDE and
    /// distance checks.
    /// </summary>
    public string enemyName = "OwlHead";
    System.Random rand = new System.Random();


    private Vector3 LerpAngle(Quaternion a, Quaternion b, float t)
    {
        float newX = Mathf.LerpAngle(a.x, b.x, t);
        float newY = Mathf.LerpAngle(a.y, b.y, t);
        float newZ = Mathf.LerpAngle(a.z, b.z, t);

        return new Vector3(newX, newY, newZ);
    }

    /// <summary>
    /// Parses RRGGBB or RRGGBBAA hex text, with alpha defaulting to 255. Example: FF8000 gives
    /// (255, 128, 0, 255). Text shorter than six characters, or longer than six but shorter than
    /// eight, makes Substring throw.
    /// </summary>
    private Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        byte a = byte.Parse("ff", System.Globalization.NumberStyles.HexNumber);

        if(hex.Length > 6)
        {
            a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        }

        return new Color32(r, g, b, a);
    }

    /// <summary>
    /// Called by the FOVTo tween with each new value.
    /// </summary>
    private void UpdateFieldOfView(float tempFieldOfView)
    {
        Camera.main.fieldOfView = tempFieldOfView;
    }

    /// <summary>
    /// Searches eventObjects to three levels: each direct child, then its children, then theirs. It
    /// returns the first name match in that order, or null. Example: with children A and B, where A
    /// has a child named X and B is also named X, A's child is returned because A's subtree is
    /// searched first.
    /// </summary>
    private GameObject GetObject(string value)
    {
        GameObject getObject = null;
        for (int i = 0; i < eventObjects.transform.childCount; i++)
        {
            GameObject obj = eventObjects.transform.GetChild(i).gameObject;

            if (obj.name == value)
            {
                getObject = obj;
            }

            if (getObject == null && obj.transform.childCount > 0)
            {
                for (int j = 0; j < obj.transform.childCount; j++)
                {
                    GameObject child = obj.transform.GetChild(j).gameObject;

                    if (child.name == value)
                    {
                        getObject = child;
                    }

                    if (getObject != null) break;

                    if (getObject == null && child.transform.childCount > 0)
                    {
                        for (int k = 0; k < child.transform.childCount; k++)
                        {
                            GameObject child2 = child.transform.GetChild(k).gameObject;

                            if (child2.name == value)
                            {
                                getObject = child2;
                            }

                            if (getObject != null) break;
                        }
                    }
                }
            }
            if (getObject != null)
            {
                break;
            }
        }
        return getObject;
    }

    private void PlaySE(List<string> values)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(values[1]);
    }

    private void StopSound(List<string> values)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Stop(values[1]);
    }

    private void SetStopSound(List<string> values)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Stop(GetObject(values[1]), values[2]);
    }

    private void PlayBGM(List<string> values)
    {
        // Field 2, when present, is parsed as a bool; otherwise false is passed.
        if (values.Count >= 3)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(values[1], bool.Parse(values[2]));
        }
        else
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(values[1], false);
        }
    }
    private void PlayFadeBGM(List<string> values)
    {
        // Field 1 is the name, field 2 a bool, and fields 3 and 4 are numbers; the third argument
        // is the literal true.
        SingletonMonoBehaviour<SoundManager>.Instance.PlayFadeBGM(values[1], bool.Parse(values[2]), true, float.Parse(values[3]), float.Parse(values[4]));
    }

    private void StopFadeSound(List<string> values)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Stop(values[1], true, float.Parse(values[2]));
    }

    private void StopFadeSetSound(List<string> values)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Stop(values[1], true, float.Parse(values[2]));
    }

    private void SetVolume(List<string> values)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.SetVolume(values[1], float.Parse(values[2]));
    }

    /// <summary>
    /// Only the Player mode does anything. The prefab Prefabs/Object/&lt;item&gt; is loaded from
    /// Resources, instantiated and parented to eventObjects while keeping its world position. Any
    /// other value in field 2 leaves the scene unchanged.
    /// </summary>
    private void SetItem(List<string> values)
    {
        string item = values[1];

        if (values[2] == "Player")
        {
            GameObject obj = (GameObject)Resources.Load("Prefabs/Object/" + item);
            GameObject tempItem = Instantiate(obj);
            tempItem.transform.SetParent(eventObjects.transform, true);
        }
    }

    /// <summary>
    /// Shows free text taken from the command's own fields. It edits the list passed in, which is
    /// the entry held in cutScenes, removing the tag, the optional AUTO word and every empty field.
    /// Example: TEXT:, AUTO, Hi, empty, Bye becomes Hi, Bye with auto-advance on.
    /// </summary>
    public void Text(List<string> values)
    {
        eventText.SetActive(true);

        if (values[1] == "NextLine")
        {
            eventText.GetComponent<EventText>().NextLine();
        }
        else
        {
            bool isAutoNextLine = false;

            if (values[1] == "AUTO")
            {
                isAutoNextLine = true;
                values.RemoveAt(0);
            }

            values.RemoveAt(0);

            for (int i = 0; i < values.Count; i++)
            {
                if (values[i] == string.Empty)
                {
                    values.RemoveAt(i);
                    // Stepping back after a removal keeps adjacent empty fields from being
                    // skipped.
                    i--;
                }
            }
            eventText.GetComponent<EventText>().SetTextStart(values, isAutoNextLine);
        }
    }



    /// <summary>
    /// Shared buffer for the lines handed to EventText. Both Message overloads clear and refill it,
    /// so EventText receives the same list object each time.
    /// </summary>
    List<string> tempMessageList = new List<string>();
    /// <summary>
    /// Collects lines from index number up to, but not including, the first line that contains two
    /// commas in a row. Example: with the lines Hi, There, a marker line and Next, number 0 shows
    /// Hi and There, and number 3 shows Next. A number at or past the end shows an empty list.
    /// </summary>
    public void Message(int number, bool isAutoNextLine)
    {
        eventText.SetActive(true);

        tempMessageList.Clear();

        for (int i = number; i < messageList.Length; i++)
        {
            if (messageList[i].IndexOf(",,") != -1)
            {
                break;
            }
            else
            {
                tempMessageList.Add(messageList[i]);
            }
        }

        eventText.GetComponent<EventText>().Message(tempMessageList, isAutoNextLine);
    }

    /// <summary>
    /// Shows one literal message outside any script file. It installs a short script parsed from a
    /// string that names an END command, starts the clock and pauses a moving enemy like
    /// CutScenesStart does, but it neither locks the player nor hides the controller.
    /// </summary>
    public void Message(string message)
    {
        cutScenes = CutSceneUtil.GetCutSceneData_String("TIME:0.1_,END:_,");
        cutSceneCount = 0;
        time = 0;
        isStart = true;



        if (GetObject(enemyName) && GetObject(enemyName).GetComponent<AILerp>().canMove)
        {
            GetObject(enemyName).GetComponent<AILerp>().canMove = false;
            isChase = true;
        }

        eventText.SetActive(true);

        tempMessageList.Clear();
        tempMessageList.Add(message);


        eventText.GetComponent<EventText>().Message(tempMessageList, false);
    }

    /// <summary>
    /// Opens the document view, and Update stops the clock until it closes. Field 1 is passed as
    /// text, fields 2 to 7 as numbers and field 8 as a bool.
    /// </summary>
    private void Document(List<string> values)
    {
        eventDocument.SetActive(true);

        eventDocument.GetComponent<EventDocument>().DocumentStart(
            values[1],
            float.Parse(values[2]),
            float.Parse(values[3]),
            float.Parse(values[4]),
            float.Parse(values[5]),
            float.Parse(values[6]),
            float.Parse(values[7]),
            bool.Parse(values[8]));
    }


}
