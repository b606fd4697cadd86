/*
 * Drives a spawned animal unit. It grows in from near-zero scale, then at intervals asks the
 * NavMeshAgent for a path to a target chosen in Start by type, owner and battle mode, and steers
 * along the path corners by rotating and pushing its Rigidbody. Movement comes from physics
 * forces, which are capped at Speed once the unit is launched. Collisions with units or cannons of
 * another owner deal damage and set rigidity, which pauses steering until rigidityTimer runs out.
 * At zero hitPoint the unit records a break entry in GameManager, spawns an effect and destroys
 * itself, and all per-frame work stops while SceneController.ResultNum is nonzero.
 */
using UnityEngine;

public class Agent : MonoBehaviour
{
    //ステータス関連
    public GameManager.agentType myType;
    //ゲームシステム関連
    public GameManager cs_GameManager;
    public SceneController cs_SceneController;
    public SetupStaff    cs_SetupStaff;
    //フラグ関連
	public bool Attack;		//攻撃状態かどうか
    [HideInInspector]
	public bool rigidity;	//硬直時間経過か
    [HideInInspector]
	public bool damaged;	//ダメージを受けてないか
    [HideInInspector]
    public bool launched;   //動き始めたかどうか
    [HideInInspector]
    public bool scaleChanged;   //大きさについての変数
    //数値関連
	public float Speed;
    /// <summary>
    /// Counts down each frame; when it reaches zero pathUpdate recomputes the route and refills it
    /// with SetTMax, so SetTMax is the replanning interval in seconds and the starting value delays
    /// the first launch.
    /// </summary>
    public float SetTimer;
    public float SetTMax;
	public float rigidityTimeMax;
	/// <summary>
	/// Counts down only while rigidity is set and is refilled to rigidityTimeMax when it expires,
	/// so it should start at rigidityTimeMax for the first stun to last that long; bullet hits add
	/// 0.1 s to it while the unit is already stunned.
	/// </summary>
	public float rigidityTimer;
    public GameObject myEffect;
    public GameObject ballsEffect;
    public int OwnerNumber;
    [HideInInspector]
	public int movePoint;
	/// <summary>
	/// For elephants this also drives Rigidbody mass and target scale in Update, so healing makes
	/// them heavier and bigger.
	/// </summary>
	public int hitPoint;
	/// <summary>
	/// Subtracted from the other side's hitPoint in their OnCollisionEnter, both here and in Enemy.
	/// </summary>
	public int giveDamage;
    //検出関連
    public LayerMask searchMask;
    //外部参照変数
    [HideInInspector]
    public UnityEngine.AI.NavMeshAgent myAgent;
    [HideInInspector]
    public UnityEngine.AI.NavMeshPath meshPath;
    [HideInInspector]
    public Rigidbody myRigid;
    public Transform target;
    public Transform RayOrigin;

    private void Start() 
    {
        // Finds the shared managers by object name, so objects named GameManager and
        // SceneController must exist when this unit starts.
        cs_GameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        cs_SceneController = GameObject.Find("SceneController").GetComponent<SceneController>();
        cs_SetupStaff = GameObject.Find("GameManager").GetComponent<SetupStaff>();
        //RayOriginの取得
        RayOrigin = transform.Find("RayOrigin");
        //NavMeshAgentの取得
        myAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        //Rigidbodyの取得
        myRigid = GetComponent<Rigidbody>();
        //目標を定める / ゲームモードによってはElephantのターゲットを変更する
        if (myType == GameManager.agentType.SmallDog)
        //対象が小犬の場合
        {
            // Small dogs head for the Treasure object whoever owns them.
            target = GameObject.Find("Treasure").transform;
        }
        else if (OwnerNumber == 1)
        //対象が象で1Pの場合
        {
            // Player 1's elephants chase the opponent in battle mode and the Enemy object
            // otherwise.
            if (cs_SceneController.battleMode)
            {
                target = GameObject.Find("Opponent").transform;
            }
            else
            {
                target = GameObject.Find("Enemy").transform;
            }
        }
        else if (OwnerNumber == 2)
        //対象が象で2Pの場合
        {
            // Player 2's elephants chase the Player object.
            target = GameObject.Find("Player").transform;
        }

        //初期化
        transform.localScale = Vector3.one * 0.01f;
        // Starts tiny with no path and the agent off; launched stays false until the first
        // pathUpdate, so the speed cap does not act on any initial push.
        meshPath = null;
        myAgent.enabled = false;
        launched = false;
    }

    private void Update() 
    {
        //リザルト表示中は止める
        if (cs_SceneController.ResultNum == 0)
        {
            if (!scaleChanged)
            {
                //大きさ変化
                Vector3 oldScale = transform.localScale;
                // Grows at 40 units per second toward full size. The check below reads the scale
                // from before this step, so the object overshoots for one frame and is then
                // snapped: small dogs settle at 1, elephants at 0.5.
                transform.localScale = Vector3.MoveTowards(transform.localScale, Vector3.one, 40*Time.deltaTime);
                if (myType == GameManager.agentType.SmallDog)
                {
                    if (oldScale.x >= 1)
                    {
                        transform.localScale = Vector3.one;
                        scaleChanged = true;
                    }
                }
                else if (myType == GameManager.agentType.Elephant)
                {
                    if (oldScale.x >= 0.5f)
                    {
                        transform.localScale = Vector3.one * 0.5f;
                        scaleChanged = true;
                    }
                }
            }

            if (myType == GameManager.agentType.Elephant)
            {
                // Mass is a tenth of hitPoint and scale is 0.5 plus 0.0075 per point, capped at
                // 1.25; for example 40 HP gives mass 4 and scale 0.8, and 100 HP or more reaches
                // the 1.25 cap.
                myRigid.mass = hitPoint*0.1f;
                float targetScale = 0.5f + hitPoint * 0.0075f;
                if (targetScale > 1.25f)
                {
                    targetScale = 1.25f;
                }

                // Moves toward that scale at 3 per second, so changes in hitPoint show up
                // gradually.
                transform.localScale = Vector3.MoveTowards(transform.localScale, Vector3.one * targetScale, 3 * Time.deltaTime);
            }
            

            //最高速度を超えないように
            if (launched)
            {
                // Replacing the velocity with Speed along the facing direction also drops any
                // sideways drift or knockback in the same step.
                if (myRigid.velocity.magnitude > Speed)
                {
                    myRigid.velocity = transform.forward * Speed;
                }
            }

            //体力が０以下の時自壊する
            if (hitPoint <= 0)
            {
                // Destroy takes effect at the end of the frame, so the rest of this Update still
                // runs this frame.
                whenDestroy();
            }

            //タイマーに沿ってNaviMesh作成 ※プレイヤーが追いかけるようになってから希少になっている
            SetTimer -= Time.deltaTime;
            if (SetTimer <= 0)
            {
                pathUpdate();
            }

            //被弾中は動けない、そうでない時は自律移動
            if (rigidity)
            {
                rigidityTimer -= Time.deltaTime;
                if (rigidityTimer <= 0)
			    {
				    rigidity = false;
				    rigidityTimer = rigidityTimeMax;
			    }
            }
            else
            {
                // Steering needs a path with at least one corner; with an empty corner list the
                // unit gets no push until the next pathUpdate.
                if (meshPath != null && meshPath.corners.Length >0)
                {
                    MeshMove(meshPath.corners, ref movePoint);
                }
            }
        }
    }

    /// <summary>
    /// An Agent of another owner lowers hitPoint by its giveDamage and knocks this unit back with
    /// an impulse of 5 along the other unit's facing, then rigidity stops steering; same-owner
    /// contacts change nothing.
    /// </summary>
    private void OnCollisionEnter(Collision collision) 
    {
        GameObject hit = collision.gameObject;
        switch (hit.tag)
        {
            case "Agent":
                if (!damaged)   //被ダメージ中はダメージを与えることができない
                {
                    Agent otherAgent = hit.GetComponent<Agent>();    //接触対象のエージェント情報を取得
                    if (OwnerNumber != otherAgent.OwnerNumber)      //同じプレイヤーに所属するもの以外はダメージを与えることができる
                    {
                        damaged = true;
                        hitPoint -= otherAgent.giveDamage;

                        myRigid.AddForce(hit.transform.forward * 5,ForceMode.Impulse);

                        damaged = false;
                        rigidity = true;
                    }
                }
                break;
            // Touching another owner's cannon sets its hitPoint to zero, so that cannon destroys
            // itself on its next active Update, while this unit only becomes rigid.
            case "Cannon":
                if (!damaged)
                {
                    Cannon targetCannon = hit.GetComponent<Cannon>();
                    if (OwnerNumber != targetCannon.OwnerNumber)
                    {
                        damaged = true;
                        targetCannon.hitPoint = 0;
                        damaged = false;
                        rigidity = true;
                    }
                }
                break;
        }
        
    }

    //寄り道のないスムーズなナビメッシュ移動
    private void MeshMove(Vector3[] route,ref int destPoint)
    {
        // Advances to the next corner once within 1 unit of the current one, but never past the
        // last, so on arrival the unit keeps pushing toward the final corner.
        if (1 > (transform.position - route[destPoint]).magnitude && destPoint < route.Length - 1)
        {
            destPoint++;
        }

        // Writes y = 0 into the path's own corner array, and the direction is flattened as well so
        // the unit turns only around the vertical axis.
        route[destPoint].y = 0;
        Vector3 vecToCorner = route[destPoint] - transform.position;
        vecToCorner.y = 0;
        
        Quaternion angleToCorner = Quaternion.LookRotation(vecToCorner,Vector3.up);
	    transform.rotation = Quaternion.Lerp(transform.rotation, angleToCorner, 18*Time.deltaTime);
        
        // Acceleration mode ignores mass, so heavy elephants speed up as fast as light dogs; the
        // cap in Update bounds the result.
        myRigid.AddForce(transform.forward * Speed, ForceMode.Acceleration);
    }

    //ナビメッシュ作成
    private void pathUpdate()
    {
       // The NavMeshAgent is enabled only for these calls and disabled again before returning, so
       // the Rigidbody forces in MeshMove do the moving.
       launched = true;
       myAgent.enabled = true;
       meshPath = new UnityEngine.AI.NavMeshPath();

       Vector3 targetPos = target.position;
       myAgent.SetDestination(targetPos);
       myAgent.CalculatePath(targetPos,meshPath);
       // Restart at corner 1, skipping the current position at corner 0.
       movePoint = 1;
       SetTimer = SetTMax;
       myAgent.enabled = false;
    }

    //近くのエージェント・砲台を検出し、最短距離のものを返す
    private void enemySearch(ref Vector3 enemyPos)
    {
        Collider[] searchCol = Physics.OverlapSphere(transform.position, 2, searchMask);

        // column stays -1 when nothing on layer 8 or 9 lies inside the 2-unit sphere, and enemyPos
        // is then left as passed in.
        int column = -1;
        float distance = 99999;
        for (int i = 0; i < searchCol.Length; i++)
        {
            int layerIndex = searchCol[i].gameObject.layer;
            float hitDistance = (transform.position - searchCol[i].transform.position).magnitude;
            if (layerIndex == 8 || layerIndex == 9)
            {
                if (hitDistance < distance)
                {
                    distance = hitDistance;
                    column = i;
                }
            }
        }

        if (column >= 0)
        {
            enemyPos = searchCol[column].transform.position;
        }
    }

    //このゲームオブジェクトが消される際に行われる処理
    //バトルモードでない時は撃破報酬として小銭を直接配布
    //※バトルモード時はクリック入力待機
    private void whenDestroy()
    {
        // Adds a break entry to the owner's list in GameManager with type code 0 for a small dog
        // or 2 for an elephant (Cannon uses 1) and the position, then spawns the death effect and
        // destroys the object.
        switch (OwnerNumber)
        {
            case 1:
                int type1 = 0;
                switch (myType)
                {
                    case GameManager.agentType.SmallDog:
                        type1 = 0;
                        break;
                    case GameManager.agentType.Elephant:
                        type1 = 2;
                        break;
                }
                cs_GameManager.breakInfo1P.Add(new GameManager.breakAnimalsInfo{type = type1,breakPoint = transform.position});
                
                Instantiate(myEffect,transform.position,Quaternion.identity);
                Destroy(this.gameObject);
                break;
            case 2:
                int type2 = 0;
                switch (myType)
                {
                    case GameManager.agentType.SmallDog:
                        type2 = 0;
                        break;
                    case GameManager.agentType.Elephant:
                        type2 = 2;
                        break;
                }
                cs_GameManager.breakInfo2P.Add(new GameManager.breakAnimalsInfo{type = type2,breakPoint = transform.position});

                if (!cs_SceneController.battleMode)
                {
                    // Outside battle mode each destroyed player-2 unit adds 5 coins to the current
                    // stage's slot; stageNum is 1-based, hence the minus one.
                    ResultManager.stageCoin[cs_SceneController.stageNum-1] += 5;
                }

                Instantiate(myEffect,transform.position,Quaternion.identity);
                Destroy(this.gameObject);
                break;
        }
    }
}
