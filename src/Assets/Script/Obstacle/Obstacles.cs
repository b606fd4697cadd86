/*
 * Holds per-obstacle settings and caches the GameManager, NavMeshObstacle and Renderer in Start.
 * Each frame only rotor-type obstacles act, spinning about the y axis.
 */
using UnityEngine;
using UnityEngine.AI;

public class Obstacles : MonoBehaviour {

    public GameManager.obstacleType myType;

    [HideInInspector] public GameManager cs_GameManager;

    [HideInInspector] public NavMeshObstacle myNavObstacle;
    [HideInInspector] public Renderer myRend;

    public int mySwitch;                // ObstacleSwitchの呼び出し番号
    public float rotationSpeed;         // 障害物が動くスピード
    public float targetThreshold;       // 色が最終的に変わる先を指定する(0...消滅, 1...元通り)


    // Use this for initialization
    void Start() {
        cs_GameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        myNavObstacle = GetComponent<NavMeshObstacle>();
        myRend = GetComponent<Renderer>();

    }

    // Update is called once per frame
    void Update() {

        if (myType == GameManager.obstacleType.rotor) rotate();

    }

    void rotate() {
        Vector3 rot = transform.eulerAngles;
        // rotationSpeed is in degrees per second: at 90, a rotor makes a quarter turn each second.
        rot.y += rotationSpeed * Time.deltaTime;
        transform.eulerAngles = rot;
    }



    void breakFunc() {

    }



}
