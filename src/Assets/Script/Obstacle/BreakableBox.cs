/*
 * When an object tagged Agent hits the box, it spawns its collapsed and spilled pieces, each with
 * a random yaw, and then destroys itself.
 */
using UnityEngine;

public class BreakableBox : MonoBehaviour {

    public GameObject collapsedSuger;
    public GameObject spilledSuger;

    private void OnCollisionEnter(Collision other) {
        if(other.gameObject.CompareTag("Agent")) {
            Instantiate(collapsedSuger,transform.position,Quaternion.Euler(0,Random.Range(0,360),0));
            Instantiate(spilledSuger,transform.position,Quaternion.Euler(0,Random.Range(0,360),0));
            Destroy(gameObject);
        }   
    }
}
