/*
 * Makes a wall jiggle through its child's material and knocks back what hits it. Agents not yet
 * launched get 0.3 added to SetTimer, and players have their velocity reversed and tripled, so
 * (2,0,0) becomes (-6,0,0). Either hit restarts the jiggle; other tags return before the reset.
 */
using UnityEngine;

public class BounceWall : MonoBehaviour {

    [HideInInspector] public Material myMat;
    [HideInInspector] public float jigglyTimer;
    public float jigglyTimeMax;
    // Use this for initialization
    void Start() {
        // Renderer.material gives this wall its own material instance, so its _JigglyTime does not
        // move other walls.
        myMat = transform.GetChild(0).GetComponent<Renderer>().material;
        jigglyTimer = jigglyTimeMax;
    }

    // Update is called once per frame
    void Update() {
        if (jigglyTimer > 0) {
            jigglyTimer -= Time.deltaTime;
            float time = myMat.GetFloat("_JigglyTime");
            time += Time.deltaTime;
            myMat.SetFloat("_JigglyTime", time);
        }
    }

    private void OnCollisionEnter(Collision other) {
        switch (other.gameObject.tag) {
            case "Agent":
                Agent tmp = other.gameObject.GetComponent<Agent>();
                if(!tmp.launched) tmp.SetTimer += 0.3f;
                break;
            case "Player":
                other.gameObject.GetComponent<Rigidbody>().velocity *= -3;
                break;
            default:
                return;
        }

        jigglyTimer = jigglyTimeMax;


    }
}
