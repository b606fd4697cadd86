/*
 * Controls an enemy that spawns animal waves from spawnList in a repeating loop, patrols
 * PatrolPoints when doPatrol is set and caps its speed. A decoy, with isGenuine false, drifts back
 * to its start and turns at random. Once a second it counts colliders on searchLayer within 4
 * units and brings the next wave one second closer for each. Units not owned by player 2 and power
 * balls that collide with it are destroyed, the units dealing their giveDamage. At zero hitPoint
 * it adds 20 stage coins; the genuine one also bursts 40 effects and raises the result flag before
 * destroying itself.
 */
using UnityEngine;

public class Enemy : MonoBehaviour 
{
    public const int PLAYERNUM = 2;

    /// <summary>
    /// One spawnList entry: the seconds to wait before it fires, the index into animalAgents and
    /// how many to spawn.
    /// </summary>
    [System.Serializable]
    public struct pairI3
    {
        public int time;
        public int type;
        public int num;
    };
    public pairI3[] spawnList;

    public SceneController cs_SceneController;
    [HideInInspector]
    public SetupStaff      cs_SetupStaff;

    public AudioClip damagedClip;

    public GameObject       myEffect;        //死ぬエフェクト(エレファント型)
    public GameObject       myMiniEffect;    //死ぬエフェクト(小犬型)
    public GameObject       fruitEffect;     //パワーフルーツ破壊時のエフェクト
    public GameObject[]     animalAgents;    //スポーンする動物リスト(小犬型,エレファント型,キリン型,シマウマ型)

    public Transform[] PatrolPoints;        //パトロールポイント情報
    public Rigidbody myRigid;               //物理エンジン

    public bool tutorialMode;
    public bool isGenuine; 	            //trueの時 本体、falseの時 偽物
    public bool doPatrol;				//巡回を行おうか

    public bool searching;              //目視による検出

    [HideInInspector]
    public float hitPoint;              //現在体力
    [HideInInspector]
    public float spawnTimer;		    //生成間隔
    public float Speed;					//移動速度
    public float shotForce;				//発射の強さ
    [HideInInspector]
    public float rotateTimer;			//次回方向変転までの時間
    [HideInInspector]
    public float searchTimer;           //プレイヤー見つけ中の時間
    public float searchRadius;			//生成時動物スポーン半径
    [HideInInspector]
    public float destAngle;				//到着角度

    public int HPMax;

    [HideInInspector]
    public int spawnOrder;              //生成リスト順番
    [HideInInspector]
	public int patrolStep;				//巡回目標点番号
    
    public LayerMask searchLayer;
    public Vector3 startPos;

    private void Start() 
    {
        // spawnList must not be empty; the first wave waits spawnList[0].time seconds.
        spawnTimer = spawnList[spawnOrder].time;
        hitPoint = HPMax;
        cs_SceneController = GameObject.Find("SceneController").GetComponent<SceneController>();
        cs_SetupStaff = GameObject.Find("GameManager").GetComponent<SetupStaff>();
        myRigid = GetComponent<Rigidbody>();
        startPos = transform.position;
    }

    private void Update() 
    {
        //リザルト中は動かない
        if (cs_SceneController.ResultNum == 0)
        {
            // Velocity decays by 2% per frame, so knockback fades.
            myRigid.velocity *= 0.98f;

            //偽物はやがて本体の位置に戻る
            if (!isGenuine)
            {
                transform.position = Vector3.MoveTowards(transform.position, startPos,1*Time.deltaTime);

                //偽物は方向転換をランダムに行う
                rotateTimer -= Time.deltaTime;
                if (rotateTimer < 0)
                {
                    // Integer Random.Range excludes the upper bound, so destAngle is a whole
                    // degree from 0 to 359 and the next turn comes after 1 or 2 seconds.
                    destAngle = Random.Range(0,360);
                    rotateTimer = Random.Range(1,3);
                }
                Vector3 rotEuler = transform.eulerAngles;
                rotEuler.y = Mathf.LerpAngle(rotEuler.y,destAngle,30*Time.deltaTime);
                transform.eulerAngles = rotEuler;
            }

            //以下の処理はチュートリアルでは行わない(7/12)
            if (!tutorialMode)
            {
                //生成間隔に合わせて生成関数を作動
                spawnTimer -= Time.deltaTime;
                if (spawnTimer <= 0)
                {
                    animalSpawn(spawnList[spawnOrder].type, spawnList[spawnOrder].num);
                    // After the last entry the order wraps to 0; with three entries it runs 0, 1,
                    // 2, 0 and so on.
                    spawnOrder = (spawnOrder==spawnList.Length-1)?0:spawnOrder+1;
                    spawnTimer = spawnList[spawnOrder].time;
                }
            

                //自身の円内の目視判定
                //見つけたら相対的にタイマーを早める
                searchTimer -= Time.deltaTime;
                if (searchTimer < 0)
                {
                    searching = true;
                }
                if (searching)
                {
                    // Each collider found takes one second off the wait, so three units nearby
                    // bring the next wave 3 s sooner.
                    Collider[] searchCol = Physics.OverlapSphere(this.transform.position, 4, searchLayer);

                    for (int i = 0; i < searchCol.Length; i++)
                    {
                        spawnTimer -=1;
                    }
                    searching = false;
                    searchTimer = 1;
                }

                //巡回設定時のみパトロールを行う
                if (doPatrol)
                {
                    Patrol();
                }

                //速度の最高値
                if (myRigid.velocity.magnitude > Speed)
                {
                    // Setting the velocity to Speed along the facing also removes sideways drift.
                    myRigid.velocity = transform.forward * Speed;
                }
            }

            //体力が底を尽くとリザルトフラグが立つ
            if (hitPoint <= 0)
            {
                //リザルトのコインが増える
                ResultManager.stageCoin[cs_SceneController.stageNum-1] += 20;

                // Decoys add coins too; only the genuine enemy sets ResultNum to 1, which halts
                // every Update here that checks for 0.
                if (isGenuine)
                {
                    for (int i = 0;i < 40;i++)
                    {
                        Instantiate(myEffect,transform.position,Quaternion.identity);
                    }

                    cs_SceneController.ShowResult = true;
                    cs_SceneController.ResultNum = 1;
                }
                Destroy(this.gameObject);
            }
        }
    }

    private void OnCollisionEnter(Collision col) 
    {
        GameObject target = col.gameObject;
        
        if (target.CompareTag("Agent"))
        {
            Agent targetAgent = target.GetComponent<Agent>();
            // Units of player 2 are ignored; any other unit deals its giveDamage and is consumed.
            if (targetAgent.OwnerNumber != 2)
            {
                cs_SceneController.AuSource.PlayOneShot(damagedClip,0.3f);

                hitPoint -= targetAgent.giveDamage;
                Instantiate(myEffect,transform.position,Quaternion.identity);
                Destroy(target);
            }
        }
        else if (target.CompareTag("PowerBall"))
        {
            // The power ball is destroyed and its SetupStaff slot freed, as in Bullet.
            Instantiate(fruitEffect,transform.position,Quaternion.identity);

            PowerBall pb = target.GetComponent<PowerBall>();
            cs_SetupStaff.IsSpawnable[pb.MyAddress] = true;
            Destroy(target);
        }
    }

    //パトロール関数
    private void Patrol()
    {
        // Turns toward the current point and pushes with a constant force of 10; within 1 unit it
        // moves on to the next point, wrapping to 0 after the last.
        Vector3 destVector = PatrolPoints[patrolStep].position - transform.position;
        destVector.y = 0;
        Quaternion targetVector = Quaternion.LookRotation(destVector, Vector3.up);
	    transform.rotation = Quaternion.Lerp(transform.rotation, targetVector, 20*Time.deltaTime);

        myRigid.AddForce(transform.forward * 10, ForceMode.Force);

        if ((PatrolPoints[patrolStep].position - transform.position).magnitude < 1)
        {
            if (patrolStep < PatrolPoints.Length - 1)
            {
                patrolStep++;
            }
            else
            {
                patrolStep = 0;
            }
        }
    }

    private void animalSpawn(int agentType,int spawnNum)
    {
        // Spawns at the enemy's position on the ground plane, facing its direction. Types 0, 2 and
        // 3 get an instant velocity of shotForce along that facing; type 1 is placed without a
        // push, and any other type spawns nothing.
        Vector3 position = transform.position;
        position.y = 0;
        switch (agentType)
        {
            case 0:
                for (int i = 0;i<spawnNum;i++)
                {
                    GameObject smallAgent = Instantiate(animalAgents[0],position,transform.rotation);
                    Rigidbody  rb = smallAgent.GetComponent<Rigidbody>();
                    rb.AddForce(transform.forward * shotForce, ForceMode.VelocityChange);
                }
                break;
            case 1:
                for (int i = 0;i<spawnNum;i++)
                {
                    Instantiate(animalAgents[1],position,transform.rotation);
                }
                break;
            case 2:
                for (int i = 0;i<spawnNum;i++)
                {
                    GameObject smallAgent = Instantiate(animalAgents[2],position,transform.rotation);
                    Rigidbody  rb = smallAgent.GetComponent<Rigidbody>();
                    rb.AddForce(transform.forward * shotForce, ForceMode.VelocityChange);
                }
                break;
            case 3:
                for (int i = 0;i<spawnNum;i++)
                {
                    GameObject smallAgent = Instantiate(animalAgents[3],position,transform.rotation);
                    Rigidbody  rb = smallAgent.GetComponent<Rigidbody>();
                    rb.AddForce(transform.forward * shotForce, ForceMode.VelocityChange);
                }
                break;
        }
    }
}
