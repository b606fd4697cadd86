using UnityEngine;

public class PowerBall : MonoBehaviour {
    //READONLY
    public int MyAddress;
    public int OwnerNumber;
    public bool ScaleUp;



    // Use this for initialization
    void Start() {
        ScaleUp = true;
    }

    // Update is called once per frame
    void Update() {
        if (ScaleUp) {
            // Grows 1.5 units per second until x passes 0.5, then snaps to 0.5 and stops.
            transform.localScale += Vector3.one * 1.5f * Time.deltaTime;
            if (transform.localScale.x > 0.5f) {
                transform.localScale = Vector3.one * 0.5f;
                ScaleUp = false;
            }
        }
    }
}
