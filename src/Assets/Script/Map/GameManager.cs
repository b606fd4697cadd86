/*
 * Runs the round's clock and HUD. Each frame it eases two pie-graph shader thresholds toward the
 * players' energy, or toward the enemy's health in single-player mode. While
 * SceneController.ResultNum is 0 it counts and shows elapsed time. When ResultNum becomes 1 or -1
 * it copies the time into SceneController.PlayTime and, once, spawns result figures at the points
 * stored in the matching breakInfo list. Start must run first, because it finds the HUD objects
 * and player scripts by scene path; battleMode decides whether cs_Opponent or cs_Enemy is filled,
 * and GraphDisplay reads only that one.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour {

    /// <summary>
    /// Read once when player 1 wins: each entry's type 0, 1 or 2 picks smallAgent, cannonAgent or
    /// bigAgent, and any other value spawns nothing.
    /// </summary>
    public List<breakAnimalsInfo> breakInfo1P;
    public List<breakAnimalsInfo> breakInfo2P;

    /// <summary>
    /// Agent kinds; Treasure compares an agent's myType against SmallDog.
    /// </summary>
    public enum agentType {
        Mouse,
        Elephant,
        SmallDog
    }

    [System.Serializable]
    public struct breakAnimalsInfo {
        public int type;
        public Vector3 breakPoint;
    }

    public enum obstacleType {
        rotor,
        bounce,
        box,
        switchDoor,
        obstacleSwitch,
    }

    // シーン読み込み
    public Enemy cs_Enemy;
    public Player cs_Player;
    public Player cs_Opponent;
    public SceneController cs_SceneController;

    // 結果表示用のオブジェクト
    public GameObject smallAgent;
    public GameObject cannonAgent;
    public GameObject bigAgent;

    // 結果表示用のオブジェクト(for 2P)
    public GameObject smallAgent_E;
    public GameObject cannonAgent_E;
    public GameObject bigAgent_E;

    [HideInInspector] public Renderer grRendPlayer;
    [HideInInspector] public Renderer grRendEnemy;
    [HideInInspector] public TextMesh timeText;

    // その他
    public bool resultSpawned;
    public bool obstacleSwitch;
    public float timer;
    public float playerThreshold;
    public float enemyThreshold;

    // Use this for initialization
    void Start () {
        // display用のオブジェクト取得
        timeText = GameObject.Find("CameraJoint/Main Camera/TimeText").GetComponent<TextMesh> ();
        grRendPlayer = GameObject.Find("CameraJoint/Main Camera/PlayerPieGraph").GetComponent<Renderer> ();
        grRendEnemy = GameObject.Find("CameraJoint/Main Camera/EnemyPieGraph").GetComponent<Renderer> ();

        // シーン読み込み
        cs_Player = GameObject.Find ("Player").GetComponent<Player> ();
        cs_SceneController = GameObject.Find ("SceneController").GetComponent<SceneController> ();
        // Only one of the two rival scripts is looked up, so the other stays unset.
        if (cs_SceneController.battleMode) {
            cs_Opponent = GameObject.Find ("Opponent").GetComponent<Player> ();
        } else {
            cs_Enemy = GameObject.Find ("Enemy").GetComponent<Enemy> ();
        }

        timer = 0f;
    }
	
	// Update is called once per frame
	void Update () {
        GraphDisplay ();

		switch (cs_SceneController.ResultNum) {
            // GAME中はここが実行される
        case 0:
            timer += Time.deltaTime;
            // Truncates to tenths before formatting: 12.37 s becomes 123.7, floors to 123, and
            // shows as 12.3.
            timeText.text = "Time\n" + (Mathf.Floor (timer * 10) / 10).ToString ("F1");
            break;
            // Player1Pが勝つとここが実行される
        case 1:
            // Written every frame after the round ends; timer no longer advances outside case 0,
            // so PlayTime keeps the time at which ResultNum left 0.
            cs_SceneController.PlayTime = timer;
            if (!resultSpawned) {
                for (int i = 0; i < breakInfo1P.Count; i++) {
                    switch (breakInfo1P [i].type) {
                    case 0:
                        Instantiate (smallAgent, breakInfo1P [i].breakPoint, Quaternion.identity);
                        break;
                    case 1:
                        Instantiate (cannonAgent, breakInfo1P [i].breakPoint, Quaternion.identity);
                        break;
                    case 2:
                        Instantiate (bigAgent, breakInfo1P [i].breakPoint, Quaternion.identity);
                        break;
                    }
                }
                resultSpawned = true;
            }
            break;

            // Player2Pが勝つとここが実行される
        case -1:
            cs_SceneController.PlayTime = timer;
            // Figures for player 2 are only placed in battle mode; in single-player mode
            // resultSpawned stays false and nothing appears.
            if (!resultSpawned && cs_SceneController.battleMode) {
                for (int i = 0; i < breakInfo2P.Count; i++) {
                    switch (breakInfo2P [i].type) {
                    case 0:
                        Instantiate (smallAgent_E, breakInfo2P [i].breakPoint, Quaternion.identity);
                        break;
                    case 1:
                        Instantiate (cannonAgent_E, breakInfo2P [i].breakPoint, Quaternion.identity);
                        break;
                    case 2:
                        Instantiate (bigAgent_E, breakInfo2P [i].breakPoint, Quaternion.identity);
                        break;
                    }
                }
                resultSpawned = true;
            }
            break;
		}

    }

    void GraphDisplay() {
        // The shader receives last frame's value before it is updated, so the graph trails by one
        // frame.
        grRendPlayer.material.SetFloat ("_Threshold", playerThreshold);
        // Each frame closes 6*deltaTime of the gap to 1 minus energy/10: with energy 4 the target
        // is 0.6, and at 60 fps about a tenth of the gap closes per frame.
        playerThreshold = Mathf.Lerp (playerThreshold, 1 - cs_Player.energyCount / 10, 6 * Time.deltaTime);

        // 2Playerの場合
        if (cs_SceneController.battleMode) {
            grRendEnemy.material.SetFloat ("_Threshold", enemyThreshold);
            enemyThreshold = Mathf.Lerp (enemyThreshold, 1 - cs_Opponent.energyCount / 10, 6 * Time.deltaTime);

            // 1Playerの場合
        } else {
            grRendEnemy.material.SetFloat ("_Threshold", enemyThreshold);
            enemyThreshold = Mathf.Lerp (enemyThreshold, 1 - cs_Enemy.hitPoint / cs_Enemy.HPMax, 6 * Time.deltaTime);
        }
    }
}
