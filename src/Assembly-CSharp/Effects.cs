/*
 * Plays out a multi-part effect: after breakTimer seconds it shrinks every child by 5% per frame,
 * and once the first child's scale is under 0.1 it destroys the children and then itself. The
 * child list is captured once in Start.
 */
using UnityEngine;

public class Effects : MonoBehaviour
{
    public GameObject[]  effectChildren;
    public float breakTimer;

    private void Start() 
    {
        effectChildren = new GameObject[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            effectChildren[i] = transform.GetChild(i).gameObject;
        }
    }

    private void Update() 
    {
        //puffは一度子オブジェクトを縮小し始めたら止まらない
        if (breakTimer > 0)
        {
            breakTimer -= Time.deltaTime;
            return;
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            effectChildren[i].transform.localScale *= 0.95f;
        }

        if (effectChildren[0].transform.localScale.x < 0.1f)
        //0ではないうちにオブジェクトが消えてしまうのでこのような設定にしている
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(effectChildren[i]);
            }
            Destroy(this.gameObject);
        }
    }
}
