/*
 * Runs the game's scene flow. On the title scene it reads pad input to move a cursor over course
 * boards and start a solo or battle stage. Inside a stage it slides in the stage title and, once
 * ShowResult is true for three seconds, fills the result texts and sends Y, X or A presses to the
 * next stage, a retry, the title or "ResultScene". sceneChange sets stageNum, saves PlayerPrefs
 * and, for non-zero stages, keeps this object across the load and raises reloading. Update then
 * waits until the new scene is first in the scene list, moves itself into it and finds that
 * scene's objects again by hierarchy path.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneController : MonoBehaviour
{
    // PSコン用
    public const string PadA = "joystick 1 button 0";
    public const string PadB = "joystick 1 button 1";
    public const string PadX = "joystick 1 button 2";
    public const string PadY = "joystick 1 button 3";

    /// <summary>
    /// Played through AuSource on every menu or result confirmation.
    /// </summary>
    public AudioClip au_Decision;
    public AudioClip au_PlayerDamage;
    public AudioClip au_EnemyDamage;
    public AudioClip au_PowerUp;
    /// <summary>
    /// Assigned in Start from the AudioSource on this same object.
    /// </summary>
    [HideInInspector]
    public AudioSource AuSource;
    /// <summary>
    /// Disabled in Start and enabled only when a stage is launched from the title menu, so
    /// background music begins with play.
    /// </summary>
    public AudioSource BGMAU;

    /// <summary>
    /// Root of the stage's result panel, found again after each stage load. It stays hidden until
    /// ResultTimer reaches 3 seconds.
    /// </summary>
    [HideInInspector]
    public GameObject result;
    [HideInInspector]
    public GameObject titleBack;
    [HideInInspector]
    public GameObject menuBoard;
    [HideInInspector]
    public GameObject pad;

    [HideInInspector]
    public TextMesh buttonText;
    [HideInInspector]
    public TextMesh resultText;
    [HideInInspector]
    public TextMesh stageText;
    [HideInInspector]
    public TextMesh timeText;
    [HideInInspector]
    public TextMesh moneyText;
    public Transform textPos;
    /// <summary>
    /// Velocity state that Vector3.SmoothDamp carries from frame to frame while the stage title
    /// slides toward textPos.
    /// </summary>
    [HideInInspector]
    Vector3 currentSpeed;        // 移動速度(ダンプを使用)

    /// <summary>
    /// Replaced in Start by 9 freshly found transforms, one per course title on the menu board. It
    /// is indexed with selectStageNum - 1.
    /// </summary>
    public Transform[] padPositions;
    /// <summary>
    /// Replaced in Start by 3 transforms from the battle menu board. It is indexed with
    /// selectStageNum - 1.
    /// </summary>
    public Transform[] battlePadPositions;

    /// <summary>
    /// While true, Update counts ResultTimer up and handles result input. Every result choice sets
    /// it back to false.
    /// </summary>
    [HideInInspector]
    public bool ShowResult;
    /// <summary>
    /// Raised when a scene load starts with this object kept alive. Update polls it until the
    /// target scene is loaded, then finds the scene objects again and clears it.
    /// </summary>
    [HideInInspector]
    public bool reloading;
    /// <summary>
    /// Chooses battleStageNames over StageNames for the reload check, and switches the result texts
    /// to 1P/2P wording. Only a stage launch from the title menu sets it.
    /// </summary>
    [HideInInspector]
    public bool battleMode;
    /// <summary>
    /// Together with battleStageSelecting it holds the title menu state: idle, choosing a solo
    /// course, or choosing a battle course. PadB moves between these states.
    /// </summary>
    [HideInInspector]
    public bool stageSelecting;
    [HideInInspector]
    public bool battleStageSelecting;
    [HideInInspector]
    public bool inResultScene;
    /// <summary>
    /// Rounded to one decimal when the result is shown: 12.34 gives Round(123.4) = 123, so 12.3.
    /// </summary>
    [HideInInspector]
    public float PlayTime;
    /// <summary>
    /// Seconds since ShowResult became true. The result panel appears at 3.
    /// </summary>
    [HideInInspector]
    public float ResultTimer;
    /// <summary>
    /// Set to 3 when a solo stage loads. The title holds still while the timer runs from 3 to 1 and
    /// slides during the last second.
    /// </summary>
    [HideInInspector]
    public float titleTimer;
    /// <summary>
    /// Per-stage time allowance. The time bonus is max(allowance − PlayTime, 0) cut to an int: 60 −
    /// 42.5 = 17.5 gives 17.
    /// </summary>
    public float[] timeBonusMoney;

    /// <summary>
    /// stageNum indexes the stage name arrays, and index 0 sends sceneChange down its title path.
    /// ResultNum is 1 for a win or clear, -1 for a loss and 0 for no result yet; SetupStaff reads
    /// it.
    /// </summary>
    [HideInInspector]
    public int stageNum, ResultNum;
    /// <summary>
    /// Reset to 0 whenever a solo run starts from the title menu.
    /// </summary>
    public int totalMoney;
    public int[] clearBonusMoney;
    /// <summary>
    /// 1-based course cursor on the title menu. It wraps between 1 and Length - 1, so index 0 is
    /// never selected.
    /// </summary>
    public int selectStageNum;

    /// <summary>
    /// Compared with "Title" each frame to choose between the menu logic and the in-stage logic.
    /// </summary>
    [HideInInspector]
    public string currentStageName;
    public string[] StageNames;
    public string[] battleStageNames;
    /// <summary>
    /// Text put on the StageTitle mesh when a solo stage starts, indexed by stageNum.
    /// </summary>
    public string[] stageTitles;

    // Start is called before the first frame update
    void Start()
    {
            
        AuSource = GetComponent<AudioSource>();
        currentStageName = SceneManager.GetActiveScene().name;

        // Finds the title menu objects by hierarchy path. Each path must exist, because .transform
        // is read straight from the Find result.
        menuBoard = GameObject.Find("Main Camera/Boards");
        pad = GameObject.Find("Main Camera/Boards/Pad");
        padPositions = new Transform[9];
        battlePadPositions = new Transform[3];
        // Course title 1 to 9 map to padPositions[0] to [8]. The same lookup runs again in Update
        // after a reload back to Title.
        for(int i = 0; i < 9; i++)
        {
            padPositions[i] = GameObject.Find("Main Camera/Boards/Menu Board/Course title " + (i + 1) + "/Pad position").transform;
        }
        for(int i = 0; i < 3; i++)
        {
            battlePadPositions[i] = GameObject.Find("Main Camera/Boards/Battle Menu Board/Course title " + (i + 1) + "/Pad position").transform;
        }
        BGMAU.enabled = false;
        reloading = false;
    }

    // Update is called once per frame
    void Update()
    {
        // LoadScene completes on a later frame, so this check repeats each frame until scene 0 is
        // the stage chosen by battleMode and stageNum.
        if(reloading)
        {
            // シーンの読み込みが完了したかどうか
            if(SceneManager.GetSceneAt(0) == SceneManager.GetSceneByName(battleMode ? battleStageNames[stageNum] : StageNames[stageNum]))
            {
                currentStageName = SceneManager.GetActiveScene().name;
                // Moves this object out of the persistent scene into the loaded one, so it now
                // belongs to that scene. sceneChange calls DontDestroyOnLoad again before each
                // later stage load.
                SceneManager.MoveGameObjectToScene(gameObject, SceneManager.GetSceneByName(currentStageName));
                print("aaa");
                if(currentStageName == "Title")
                {
                    menuBoard = GameObject.Find("Main Camera/Boards");
                    pad = GameObject.Find("Main Camera/Boards/Pad");
                    padPositions = new Transform[9];
                    battlePadPositions = new Transform[3];
                    for(int i = 0; i < 9; i++)
                    {
                        padPositions[i] = GameObject.Find("Main Camera/Boards/Menu Board/Course title " + (i + 1) + "/Pad position").transform;
                    }
                    for(int i = 0; i < 3; i++)
                    {
                        battlePadPositions[i] = GameObject.Find("Main Camera/Boards/Battle Menu Board/Course title " + (i + 1) + "/Pad position").transform;
                    }
                }
                else
                {
                    // Stage scenes must contain CameraJoint/Main Camera with Result, StageTitle
                    // and TextPos, and Result must hold the three text children.
                    result = GameObject.Find("CameraJoint/Main Camera/Result");
                    stageText = GameObject.Find("CameraJoint/Main Camera/StageTitle").GetComponent<TextMesh>();
                    textPos = GameObject.Find("CameraJoint/Main Camera/TextPos").transform;
                    buttonText = result.transform.Find("ButtonText").GetComponent<TextMesh>();
                    timeText = result.transform.Find("TimeText").GetComponent<TextMesh>();
                    resultText = result.transform.Find("ResultText").GetComponent<TextMesh>();

                    if(!battleMode)
                    {
                        titleBack = GameObject.Find("CameraJoint/Main Camera/StageTitle/TitleBack");
                        stageText.text = stageTitles[stageNum];
                        // The backing plate widens with the title length: 20 characters give 20 ×
                        // 0.02 + 0.05 = 0.45.
                        titleBack.transform.localScale = new Vector3(stageText.text.Length * 0.02f + 0.05f, 1, 0.05f);
                        titleTimer = 3;
                    }
                }
                reloading = false;
            }
        }
        if(!battleMode)
        {
            // From 3 down to 1 the title only waits. Between 1 and 0 it eases toward textPos with
            // a one-second smooth time. At or below 0 nothing runs.
            if(titleTimer > 1)
            {
                titleTimer -= Time.deltaTime;
            }
            else if(titleTimer > 0)
            {
                titleTimer -= Time.deltaTime;
                
                stageText.gameObject.transform.position = Vector3.SmoothDamp(stageText.gameObject.transform.position, textPos.position, ref currentSpeed, 1f);
            }
        }
        // リザルト表示中の操作
        if(ShowResult)
        {
            ResultTimer += Time.deltaTime;
            // Input is handled only once the panel is visible. The texts below are written again
            // on every frame while the panel shows.
            if(ResultTimer >= 3.0f)
            {
                result.SetActive(true);
                if(ResultNum == 1)
                {
                    PlayTime = Mathf.Round(PlayTime * 10) / 10;
                    if(battleMode)
                    {
                        resultText.text = "1P win";
                        timeText.text = PlayTime + " sec";
                        // On the last battle stage no next stage is offered, and the stageNum
                        // check on the Y branch also blocks it.
                        if(stageNum == battleStageNames.Length - 1)
                        {
                            buttonText.text = "Ⓧ X … Retry" + "\n" + "Ⓐ A … Back to title";
                            timeText.text = PlayTime + " sec" + "\n" + "Thank you for playing!" ;
                        }
                        else
                        {
                            buttonText.text = "Ⓨ Y … Next stage" + "\n" + "Ⓧ X … Retry";
                            timeText.text = PlayTime + " sec";
                        }

                        // Only one choice is taken per frame, in the order Y, X, A. X calls
                        // sceneChange with the same index and so reloads the current battle stage.
                        if((Input.GetKeyDown(PadY) || Input.GetKeyDown(KeyCode.Y)) && stageNum < battleStageNames.Length - 1)
                        {
                            ShowResult = false;
                            AuSource.PlayOneShot(au_Decision);
                            sceneChange(stageNum + 1, true);
                        }
                        else if(Input.GetKeyDown(PadX) || Input.GetKeyDown(KeyCode.X))
                        {
                            ShowResult = false;
                            AuSource.PlayOneShot(au_Decision);
                            sceneChange(stageNum, true);
                        }
                        else if(Input.GetKeyDown(PadA) || Input.GetKeyDown(KeyCode.A))
                        {
                            ShowResult = false;
                            AuSource.PlayOneShot(au_Decision);
                            // Index 0 returns to StageNames[0] through sceneChange's title path.
                            sceneChange(0, false);
                        }
                    }
                    else
                    {
                        resultText.text = "Clear！";

                        if(stageNum == StageNames.Length - 1)
                        {
                            // A missing record counts as 9999999, so the first clear of a stage
                            // always shows as a best time.
                            float bestTime = PlayerPrefs.HasKey("BestTime" + stageNum) ?
                                            PlayerPrefs.GetFloat("BestTime" + stageNum) : 9999999f;

                            buttonText.text = "Ⓐ A … Back to the title" + "\n" + "Ⓨ Y … Result";
                            // A tie counts as a new best because the test is >=. Best results are
                            // also tinted orange-gold.
                            timeText.text = PlayTime + " sec" + "\n" + (bestTime >= PlayTime ? "Best time !!" : "\nBest " + bestTime + " sec") + "\n" + "Thank you for playing!";
                            if(bestTime >= PlayTime)
                            {
                                timeText.color = new Color(1, 0.75f, 0, 1);
                            }
                        }
                        else
                        {
                            float bestTime = PlayerPrefs.HasKey("BestTime" + stageNum) ?
                                            PlayerPrefs.GetFloat("BestTime" + stageNum) : 9999999f;
                            
                            buttonText.text = "Ⓨ Y … Next stage" + "\n" + "Ⓐ A … Back to the title";
                            timeText.text = PlayTime + " sec" + (bestTime >= PlayTime ? "\nBest time !!" : "\nBest " + bestTime + " sec");
                            if(bestTime >= PlayTime)
                            {
                                timeText.color = new Color(1, 0.75f, 0, 1);
                            }
                        }

                        if(Input.GetKeyDown(PadY) || Input.GetKeyDown(KeyCode.Y))
                        {
                            // Bonuses are recorded only on Y, into slot stageNum - 1, so solo
                            // stage 1 fills slot 0.
                            ResultManager.stageTimeBonus[stageNum - 1] = (int)Mathf.Max(timeBonusMoney[stageNum] - PlayTime, 0f);
                            ResultManager.stageClearBonus[stageNum - 1] = clearBonusMoney[stageNum];

                            // On the last solo stage, Y stores the best time, clears the result
                            // state and loads "ResultScene" instead of another stage.
                            if(stageNum == StageNames.Length - 1)
                            {
                                ShowResult = false;
                                float bestTime = PlayerPrefs.HasKey("BestTime" + stageNum) ?
                                                PlayerPrefs.GetFloat("BestTime" + stageNum) : 9999999f;
                                // The record keeps the smaller of the stored and current times:
                                // 30.0 stored and 28.4 played give 28.4.
                                PlayerPrefs.SetFloat("BestTime" + stageNum, Mathf.Min(bestTime, PlayTime));
                                AuSource.PlayOneShot(au_Decision);
                                ResultTimer = 0;
                                ResultNum = 0;
                                reloading = true;
                                SceneManager.LoadScene("ResultScene");
                            }
                            else
                            {
                                ShowResult = false;
                                float bestTime = PlayerPrefs.HasKey("BestTime" + stageNum) ?
                                                PlayerPrefs.GetFloat("BestTime" + stageNum) : 9999999f;

                                PlayerPrefs.SetFloat("BestTime" + stageNum, Mathf.Min(bestTime, PlayTime));
                                AuSource.PlayOneShot(au_Decision);
                                sceneChange(stageNum + 1, false);
                            }
                        }
                        else if(Input.GetKeyDown(PadA) || Input.GetKeyDown(KeyCode.A))
                        {
                            // Leaving to the title with A still stores the best time but records
                            // no bonus.
                            ShowResult = false;
                            float bestTime = PlayerPrefs.HasKey("BestTime" + stageNum) ?
                                            PlayerPrefs.GetFloat("BestTime" + stageNum) : 9999999f;
                            
                            PlayerPrefs.SetFloat("BestTime" + stageNum, Mathf.Min(bestTime, PlayTime));
                            AuSource.PlayOneShot(au_Decision);
                            sceneChange(0, false);
                        }
                    }
                }
                else if(ResultNum == -1) // 自機が負けた場合のリザルト操作
                {
                    PlayTime = Mathf.Round(PlayTime * 10) / 10;
                    if(battleMode)
                    {
                        resultText.text = "2P win";
                        if(stageNum == battleStageNames.Length - 1)
                        {
                            buttonText.text = "Ⓧ X … Retry" + "\n" + "Ⓐ A … Back to title";
                            timeText.text = PlayTime + " sec" + "\n" + "Thank you for playing!" ;
                        }
                        else
                        {
                            buttonText.text = "Ⓨ Y … Next stage" + "\n" + "Ⓧ X … Retry";
                            timeText.text = PlayTime + " sec" ;
                        }

                        if((Input.GetKeyDown(PadY) || Input.GetKeyDown(KeyCode.Y)) && stageNum < battleStageNames.Length - 1)
                        {
                            ShowResult = false;
                            AuSource.PlayOneShot(au_Decision);
                            sceneChange(stageNum + 1, true);
                        }
                        else if(Input.GetKeyDown(PadX) || Input.GetKeyDown(KeyCode.X))
                        {
                            ShowResult = false;
                            AuSource.PlayOneShot(au_Decision);
                            sceneChange(stageNum, true);
                        }
                        else if(Input.GetKeyDown(PadA) || Input.GetKeyDown(KeyCode.A))
                        {
                            ShowResult = false;
                            AuSource.PlayOneShot(au_Decision);
                            sceneChange(0, false);
                        }
                    }
                    else
                    {
                        // A solo game over writes no best time and no bonus.
                        resultText.text = "Game over";
                        PlayTime = Mathf.Round(PlayTime * 10) / 10;
                        timeText.text = "No record";
                        buttonText.text = "Ⓨ Y … Result" + "\n" + "Ⓐ A … Back to Title";

                        // Y goes to "ResultScene" after clearing the result state, just as the
                        // final-stage clear does.
                        if(Input.GetKeyDown(PadY) || Input.GetKeyDown(KeyCode.Y))
                        {
                            ShowResult = false;
                            AuSource.PlayOneShot(au_Decision);
                            AuSource.PlayOneShot(au_Decision);
                            ResultTimer = 0;
                            ResultNum = 0;
                            reloading = true;
                            SceneManager.LoadScene("ResultScene");
                        }
                        else if(Input.GetKeyDown(PadA) || Input.GetKeyDown(KeyCode.A))
                        {
                            ShowResult = false;
                            AuSource.PlayOneShot(au_Decision);
                            sceneChange(0, false);
                        }
                    }
                }
            }
        }
        if(currentStageName == "Title")
        {
            if(!stageSelecting)
            {
                // From the idle menu, PadB opens solo course selection.
                if (Input.GetKeyDown(PadB))
                {
                    stageSelecting = true;
                }
                // Lerping by 12 × deltaTime is exponential easing: at 60 fps each frame covers 20%
                // of the remaining distance.
                menuBoard.transform.localPosition = Vector3.Lerp(menuBoard.transform.localPosition, new Vector3(0.32f, 0.4f, 1f), 12f * Time.deltaTime);
            }
            else
            {
                if(battleStageSelecting)
                {
                    // X launches the chosen battle course and turns the background music on.
                    if(Input.GetKeyDown(PadX))
                    {
                        AuSource.PlayOneShot(au_Decision);
                        BGMAU.enabled = true;
                        battleMode = true;
                        sceneChange(selectStageNum, true);
                    }
                    else if(Input.GetKeyDown(PadY))
                    {
                        // Y steps back and A steps forward, wrapping inside 1 to Length - 1: with
                        // four battle names, A from 3 goes to 1.
                        selectStageNum = selectStageNum == 1 ? battleStageNames.Length - 1 : selectStageNum - 1;
                    }
                    else if(Input.GetKeyDown(PadA))
                    {
                        selectStageNum = selectStageNum == battleStageNames.Length - 1 ? 1 : selectStageNum + 1;
                    }
                    else if(Input.GetKeyDown(PadB))
                    {
                        // PadB leaves battle selection for the idle menu and resets the cursor to
                        // 1.
                        selectStageNum = 1;
                        stageSelecting = false;
                        battleStageSelecting = false;
                    }
                    menuBoard.transform.localPosition = Vector3.Lerp(menuBoard.transform.localPosition, new Vector3(-0.32f, 0.0f, 1f), 12f * Time.deltaTime);
                    // The pad marker eases toward the slot of the current cursor.
                    pad.transform.position = Vector3.Lerp(pad.transform.position, battlePadPositions[selectStageNum - 1].position, 12f * Time.deltaTime);
                }
                else
                {
                    if(Input.GetKeyDown(PadX))
                    {
                        // Starting a solo run clears the money total before the first stage loads.
                        totalMoney = 0;
                        AuSource.PlayOneShot(au_Decision);
                        BGMAU.enabled = true;
                        battleMode = false;
                        sceneChange(selectStageNum, false);
                    }
                    else if(Input.GetKeyDown(PadY))
                    {
                        selectStageNum = selectStageNum == 1 ? StageNames.Length - 1 : selectStageNum - 1;
                    }
                    else if(Input.GetKeyDown(PadA))
                    {
                        selectStageNum = selectStageNum == StageNames.Length - 1 ? 1 : selectStageNum + 1;
                    }
                    else if(Input.GetKeyDown(PadB))
                    {
                        // In solo selection, PadB moves on to battle selection rather than backing
                        // out.
                        selectStageNum = 1;
                        battleStageSelecting = true;
                    }
                    menuBoard.transform.localPosition = Vector3.Lerp(menuBoard.transform.localPosition, new Vector3(0.32f, 0.0f, 1f), 12f * Time.deltaTime);
                    pad.transform.position = Vector3.Lerp(pad.transform.position, padPositions[selectStageNum - 1].position, 12f * Time.deltaTime);
                }
            }
        }
        else
        {
            // デバッグ用クリア画面表示
            if(Input.GetKeyDown("joystick 1 button 15") || Input.GetKeyDown(KeyCode.V))
            {
                // Key shortcut while in a stage. sceneChange loads the next solo stage, and
                // because that index is non-zero it sets ResultTimer and ResultNum back to 0.
                ResultTimer = 3.0f;
                ResultNum = 1;
                sceneChange(stageNum + 1, false);
            }
        }
    }

    // シーンを移動するとき操作
    void sceneChange(int loadStage, bool battle)
    {
        // Stores the target index, then flushes PlayerPrefs so best times written on the result
        // screen are saved to disk.
        stageNum = loadStage;
        PlayerPrefs.Save();
        // For a non-zero index the object is kept alive, reloading is raised so Update can find
        // the new scene's objects, and the result state is cleared before loading.
        if(stageNum != 0)
        {
            reloading = true;
            DontDestroyOnLoad(gameObject);
            ResultTimer = 0;
            ResultNum = 0;
            if(battle)
            {
                SceneManager.LoadScene(battleStageNames[loadStage]);
            }
            else
            {
                SceneManager.LoadScene(StageNames[loadStage]);
            }
        }
        else
        {
            // Index 0 neither calls DontDestroyOnLoad nor raises reloading. It only clears
            // ResultNum before loading StageNames[0].
            ResultNum = 0;
            SceneManager.LoadScene(StageNames[loadStage]);
        }
    }
}
