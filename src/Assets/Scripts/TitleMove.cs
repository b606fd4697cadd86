/*
 * Makes a title-screen body hop: a floor contact arms a jump, and once JumpTimer runs out an
 * upward impulse is applied and the next delay is drawn at random.
 */
using UnityEngine;

public class TitleMove : MonoBehaviour
{
    public Rigidbody Rigid;
    public bool Jumpble;
    public float JumpTimer;
    // Start is called before the first frame update
    void Start()
    {
        Rigid = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if(Jumpble)
        {
            JumpTimer -= Time.deltaTime;
            if(JumpTimer <= 0)
            {
                // An impulse of 3 along the object's own up axis. The delay drawn next, 0.1 to 0.5
                // s, starts counting after the next landing.
                Rigid.AddForce(transform.up * 3, ForceMode.Impulse);
                JumpTimer = Random.Range(0.1f, 0.5f);
                // Disarmed until another collision with a Floor-tagged object.
                Jumpble = false;
            }
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if(other.gameObject.CompareTag("Floor"))
        {
            Jumpble = true;
        }
    }
}
