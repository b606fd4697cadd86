/*
 * Runs a turret that scales in from 0.01, damps any knockback velocity and every ShootSpeed
 * seconds picks the nearest target with a clear line of sight within ShootRange, then fires from
 * the Muzzle child while turning to face it. Targets are other owners' units, cannons and players,
 * the Enemy for owners other than 2, and its own owner's elephants. An own elephant gets the heal
 * prefab instead of a bullet through the Healing flag. At zero hitPoint it records a type-1 break
 * entry for its owner, spawns an effect and destroys itself; nothing runs while
 * SceneController.ResultNum is nonzero.
 */
using UnityEngine;

public class Cannon : MonoBehaviour 
{
    //ゲームシステム関連
    [HideInInspector]
    public GameManager cs_GameManager;
    [HideInInspector]
    public SceneController cs_SceneController;
    [HideInInspector]
    public SetupStaff cs_SetupStaff;

    //外部参照変数
    public GameObject ob_Bullet;
    public GameObject ob_HealDrug;
    public GameObject ob_Effects;

    [HideInInspector]   //判定外
    public  Rigidbody Rigid;    //ノックバック時などに物理エンジンを使うために用いる変数

    public  Transform Target;
    [HideInInspector]
    private Transform Muzzle;       //シューター部分への参照渡し
    //LayerMask
    public  LayerMask searchMask;   //プレイヤー検出用


    //フラグ
    public bool Hit;	    //プレイヤーを見つけたかどうか(現在は廃止)
    public bool ScaleChanged;   //生まれて拡大し切ったかどうか
    public bool Healing;        //回復モードかどうか

    /// <summary>
    /// Starts at 0, so the first scan happens on the first active frame; after every scan it is
    /// refilled with ShootSpeed whether or not a target was found.
    /// </summary>
    private float ShootTimer;   //射撃機能関連の変数
    public  float ShootRange;   //射撃する対象との距離
    public  float ShootSpeed;   //射撃ペース

    public int OwnerNumber;
    public int hitPoint;

    private void Start() 
    {
        cs_GameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        cs_SceneController = GameObject.Find("SceneController").GetComponent<SceneController>();
        cs_SetupStaff = GameObject.Find("GameManager").GetComponent<SetupStaff>();

        //Rigidbody取得
        Rigid = GetComponent<Rigidbody>();
        //フィールドのBullet生成位置を取得
        Muzzle = transform.Find("Muzzle");
        
        //大きさ初期化
        transform.localScale = Vector3.one*0.01f;
    }

    private void Update() 
    {
        //リザルト中は一切動かない
        if (cs_SceneController.ResultNum == 0)
        {
            if (!ScaleChanged)
            {
                //徐々に大きくなって生成される
                Vector3 scale = transform.localScale;
                transform.localScale = Vector3.MoveTowards(transform.localScale, Vector3.one, 15*Time.deltaTime);
                if (scale.x >= 1)
                {
                    transform.localScale = Vector3.one;
                    ScaleChanged = true;
                }
            }

            if (Rigid.velocity != Vector3.zero)
            {
                // Multiplying by 0.98 each frame makes pushes fade out gradually instead of
                // stopping at once.
                Rigid.velocity = Rigid.velocity*0.98f;
            }

            //HPが0の時、撃破報酬が加えられつつ自壊する
            if (hitPoint <= 0)
            {
                if (OwnerNumber == 1)
                {
                    cs_GameManager.breakInfo1P.Add(new GameManager.breakAnimalsInfo{type = 1,breakPoint = transform.position});
                }
                else if (OwnerNumber == 2)
                {
                    cs_GameManager.breakInfo2P.Add(new GameManager.breakAnimalsInfo{type = 1,breakPoint = transform.position});
                }

                GameObject effect = Instantiate(ob_Effects,transform.position,Quaternion.identity);
                Destroy(effect,1);
                Destroy(this.gameObject);
            }

            ShootTimer -= Time.deltaTime;
            if (ShootTimer <= 0)
            {
                // The previous target is dropped at each scan, so the turret picks its target
                // again every ShootSpeed seconds.
                Rigid.velocity = Vector3.zero;					//射撃直前に速度をリセット
                Target = null;
                //攻撃範囲内に射線が通った相手が存在するならば射撃
                if (Target == null)
                {
                    Collider[] searchCol = Physics.OverlapSphere(transform.position, ShootRange, searchMask);
				    // The bar starts at ShootRange squared, so only targets closer than ShootRange
				    // qualify; with ShootRange 5 it starts at 25 and each accepted target lowers
				    // it to that target's own squared distance.
				    float     distance = Mathf.Pow(ShootRange,2);	//距離は二乗になっているので、判定もそれに合わせる
				    int      targetCount = 0;
				    int        column = 0;
                    for (int i = 0; i < searchCol.Length; i++)
					{
						GameObject hitObj = searchCol[i].gameObject;
						Vector3    thisPosition = transform.position;
						// Both ends are set to height 0.5 so the sight line runs level whatever
						// the objects' heights.
						thisPosition.y = 0.5f;
						Vector3    hitPosition = hitObj.transform.position;
						hitPosition.y = 0.5f;
						Vector3    forwardVec = (hitPosition - thisPosition).normalized;
						
						//射線が通ったことが確認出来た場合true,内部にRaycastのみを置くと通らなかった場合に処理が行われてしまう。
						RaycastHit hit;
						// The ray must strike this exact collider first, so anything on searchMask
						// in between blocks the shot; the ray reaches 100 units.
						if (Physics.Raycast(new Ray(thisPosition,forwardVec),out hit,100,searchMask)&& hit.transform.gameObject == hitObj)
						{
							//射線が通っている場合この処理を行う
                            if (distance > (hitObj.transform.position - transform.position).sqrMagnitude)
                            {
                                switch (hitObj.tag)
							    {
								    //タグで種類分けしている
								    //それぞれ固有の処理を加えている
								    case "Agent":
									    Agent     agent = hitObj.GetComponent<Agent>();
									    // Own elephants qualify as targets so that they can be
									    // healed.
									    if (agent.OwnerNumber != OwnerNumber || (agent.OwnerNumber == OwnerNumber && agent.myType == GameManager.agentType.Elephant))
									    {
										    distance = (hitPosition - thisPosition).sqrMagnitude;
										    column = i;
										    targetCount++;
									    }
									    break;
								    case "Cannon":
									    Cannon    cannon    = hitObj.GetComponent<Cannon>();
									    if(cannon.OwnerNumber != OwnerNumber)
									    {
										    distance = (hitPosition - thisPosition).sqrMagnitude;
										    column = i;
										    targetCount++;
									    }
									    break;
								    case "Player":
									    Player    player     = hitObj.GetComponent<Player>();
									    if (player.playerNumber != OwnerNumber )
									    {
										    distance = (hitPosition - thisPosition).sqrMagnitude;
										    column = i;
										    targetCount++;
									    }
									    break;
								    case "Enemy":
									    if (2 != OwnerNumber )
									    {
										    distance = (hitPosition - thisPosition).sqrMagnitude;
										    column = i;
										    targetCount++;
									    }
									    break;
							    }
                            }
						}
					}
                    // targetCount only says whether anything qualified; column holds the last
                    // accepted collider, which beat every earlier distance.
                    if (targetCount > 0)
					{
						Target = searchCol[column].transform;
						if (searchCol[column].CompareTag("Agent"))
						{
							Agent aTemp = searchCol[column].GetComponent<Agent>();
							// Choosing an own elephant sets Healing, so the next shot is the heal
							// prefab, and the flag is cleared once that shot is fired.
							if (aTemp.OwnerNumber == OwnerNumber && aTemp.myType == GameManager.agentType.Elephant)
							{
								Healing = true;
							}
						}
					}
					else
					{
						Target = null;
					}
                }
                if (Target != null)
                {
                    //射撃オブジェクトを生成し、各競技者に支配される弾である事を情報として持たせる
                    if (Healing)
                    {
                        GameObject fruit = Instantiate(ob_HealDrug,Muzzle.position,transform.rotation);
                        fruit.GetComponent<Bullet>().OwnerNumber = OwnerNumber;
                        Healing = false;
                    }
                    else
                    {
                        GameObject bullet = Instantiate(ob_Bullet,Muzzle.position,transform.rotation);
                        bullet.GetComponent<Bullet>().OwnerNumber = OwnerNumber;
                    }
                }
                ShootTimer = ShootSpeed;
            }

            //射撃対象に追従して回転
            if (Target != null)
            {
                //前面を目標に向ける
                Vector3 targetVec = Target.position - transform.position;
                targetVec.y = 0;	//ベクトルが高さを持っていると傾いてしまうために０にしている
                Quaternion temp = Quaternion.LookRotation(targetVec, Vector3.up);
                //クォータニオンの線形補間
                transform.rotation = Quaternion.Lerp(transform.rotation, temp, 24*Time.deltaTime);
            }
        }
    }
}
