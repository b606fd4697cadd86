/*
 * Grows a result figure from 0.01 to full size at 15 units per second, then keeps making it hop
 * with an upward impulse at random intervals of 0.3 to 1.2 seconds.
 */
using UnityEngine;

public class ResultModel : MonoBehaviour
{
    public Rigidbody Rigid;
    public bool ScaleChanged;
    public float JumpTimer;
    

    void Start ()
    {
        Rigid = GetComponent<Rigidbody>();
        transform.localScale = Vector3.one * 0.01f;
    }

    void Update()
    {
        if (!ScaleChanged)
        {
            Vector3 pastScale = transform.localScale;
            transform.localScale = Vector3.MoveTowards(transform.localScale, Vector3.one, 15.0f * Time.deltaTime);
            // The check uses the scale from before this frame's step, so the flag is set one frame
            // after the scale reaches 1.
            if (pastScale.x >= 1.0f)
            {
                transform.localScale = Vector3.one;
                ScaleChanged = true;
            }
        }

        JumpTimer -= Time.deltaTime;
        if(JumpTimer <= 0) {
            Rigid.AddForce(transform.up*5.0f,ForceMode.Impulse);
            JumpTimer = Random.Range(0.3f,1.2f);
        }
    }
}
