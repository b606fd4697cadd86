/*
 * Moves a projectile straight ahead at 6 units per second until it is more than 7 units from where
 * it spawned or touches something, then shrinks it each frame and destroys it. Break marks a spent
 * bullet: it stops movement and makes later triggers be ignored, so each bullet applies at most
 * one effect. On a trigger it branches on the tag of what it touched, harming other owners' units,
 * players and cannons and the Enemy, and healing its own side's elephants.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    //フラグ関連
    public Vector3 SpawnPosition;
    public bool Break;
    //所属
    public int OwnerNumber;
    //ゲームシステム関連
    public SceneController cs_SceneController;
    public SetupStaff cs_SetupStaff;
    
    void Start()
    {
        cs_SceneController = GameObject.Find("SceneController").GetComponent<SceneController>();
        cs_SetupStaff = GameObject.Find("GameManager").GetComponent<SetupStaff>();
        SpawnPosition = transform.position;
    }

    void Update() 
    {
        if ((SpawnPosition - transform.position).magnitude > 7)
        {
            Break = true;
        }

        if (Break)
        //起動
        {  
            // Scale falls by 20% per frame, so from scale 1 it takes 11 frames to drop under 0.1
            // (0.8^11 is about 0.086).
            transform.localScale *= 0.8f;
            if (transform.localScale.x < 0.1f)
            {
                Destroy(this.gameObject);
            }
        }
        else
        {
            transform.position += transform.forward*6*Time.deltaTime;
        }
    }

    //被弾処理
    private void OnTriggerEnter(Collider col)
    {
        if (!Break)
        {
            GameObject targetElement = col.gameObject;

            //タグで種類分けし、それぞれ個別の処理を加えている
            switch (targetElement.tag)
            {
                case "Agent":
                    //対象エージェントを変数に格納
                    Agent     agent    = targetElement.GetComponent<Agent>();
                    // Another owner's unit loses one hitPoint, is pushed along the bullet's
                    // direction, restarts its path at corner 1 and is stunned; if already stunned,
                    // the stun is extended by 0.1 s instead.
                    if (OwnerNumber != agent.OwnerNumber)
                    {
                        Break = true;
                        agent.hitPoint --;
                        agent.myRigid.AddForce(transform.forward*2.5f,ForceMode.Impulse);

                        agent.movePoint = 1;
                        
                        if (agent.rigidity)
                        {
                            agent.rigidityTimer += 0.1f;
                        }
                        else
                        {
                            agent.rigidity = true;
                        }
                    }
                    else
                    {
                        // A same-owner elephant is healed by one point, which in Agent.Update also
                        // raises its mass and scale; same-owner small dogs leave the bullet
                        // unspent.
                        if (OwnerNumber == agent.OwnerNumber && agent.myType == GameManager.agentType.Elephant)
                        {
                            Break = true;
                            cs_SceneController.AuSource.PlayOneShot(cs_SceneController.au_PowerUp,0.2f);
                            agent.hitPoint ++;
                        }
                    }
                    break;
                case "Player":
                    Player player = targetElement.GetComponent<Player>();
                    // A hit player turns for one second via turningTimer and loses one
                    // energyCount; the spawned effect is removed after 3 s.
                    if (player.playerNumber != OwnerNumber)
                    {
                        Break = true;
                        player.Turning = true;
                        player.turningTimer = 1;
                        cs_SceneController.AuSource.PlayOneShot(cs_SceneController.au_PlayerDamage);
                        player.energyCount --;

                        player.duringEffect = true;
                        GameObject effect = Instantiate(player.myEffect,targetElement.transform.position,Quaternion.identity);
                        Destroy(effect,3);
                    }
                    break;
                case "Enemy":
                    Enemy enemy = targetElement.GetComponent<Enemy>();
                    // Any bullet not owned by player 2 damages the Enemy.
                    if (OwnerNumber != 2)
                    {
                        Break = true;
                        cs_SceneController.AuSource.PlayOneShot(cs_SceneController.au_EnemyDamage);
                        enemy.hitPoint--;
                        
                        GameObject effect = Instantiate(enemy.myEffect,targetElement.transform.position,Quaternion.identity);
                        Destroy(effect,3);
                    }
                    break;
                case "Cannon":
                    Cannon cannon = targetElement.GetComponent<Cannon>();
                    if (cannon.OwnerNumber != OwnerNumber)
                    {
                        Break = true;

                        cannon.hitPoint --;
                        GameObject effect = Instantiate(cannon.ob_Effects,targetElement.transform.position,Quaternion.identity);
                        Destroy(effect,1);
                    }
                    break;
                case "Wall":
                    Break = true;
                    break;
                // The power ball is consumed and its slot in SetupStaff.IsSpawnable, indexed by
                // the ball's MyAddress, is marked free again.
                case "PowerBall":

                    Break = true;

                    Destroy(targetElement);
                    
                    PowerBall pb = targetElement.GetComponent<PowerBall>();
                    cs_SetupStaff.IsSpawnable[pb.MyAddress] = true;
                    break;
            }
        }
    }
}
