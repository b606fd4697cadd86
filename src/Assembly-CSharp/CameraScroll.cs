/*
 * Keeps the camera at a fixed horizontal offset from the player: each frame while canScroll is set
 * and no result is shown, the player's x and z movement since Start is added to the camera's own
 * start position, and the height stays as it is.
 */
using UnityEngine;

public class CameraScroll : MonoBehaviour
{
    [HideInInspector]
    public SceneController cs_SceneController;
    public float moveSpeed;
    public bool canScroll;
    //以下隠し変数
    [HideInInspector]
    public Transform playerPos;     //プレイヤーの位置を子オブジェクトに持つ
    [HideInInspector]
    public Vector3 playerStart;     //プレイヤーの初期位置
    [HideInInspector]
    public Vector3 myStart;         //カメラの初期位置
    [HideInInspector]
    Vector3        currentSpeed;    //SmoothDampでいじる変数

    void Start()
    {
        cs_SceneController = GameObject.Find("SceneController").GetComponent<SceneController>();
        
        playerPos = GameObject.Find("Player").transform;
        playerStart = playerPos.position;
        myStart = this.transform.position;

        currentSpeed = Vector3.zero;
    }

    void Update()
    {
        if (canScroll && cs_SceneController.ResultNum == 0)
        {
            Vector3 temp = transform.position;
		    // For example, a player 3 units right of its start puts the camera 3 units right of
		    // its own start.
		    temp.x = myStart.x + (playerPos.position.x - playerStart.x);
		    temp.y = transform.position.y;
		    temp.z = myStart.z + (playerPos.position.z - playerStart.z);

            transform.position = Vector3.SmoothDamp(transform.position,temp,ref currentSpeed,1000);
            transform.position = temp;
        }
    }
}
