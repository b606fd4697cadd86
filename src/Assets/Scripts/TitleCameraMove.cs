/*
 * Loops a title-screen fly-through: the object moves along +Z at Speed, and past MaskDisplayZ a
 * white mask fades in. When the mask is opaque, the title's dissolve threshold eases down to 0.06
 * while the start prompt fades in, and then the prompt pulses. Passing MoveEndZ snaps back to
 * StartPosition and resets the fades, so the sequence repeats.
 */
using UnityEngine;

public class TitleCameraMove : MonoBehaviour
{
    public GameObject DisolveText, TitleText, WhiteMaskObj;
    public Material TitleDisolve, WhiteMask;
    public TextMesh StartText;
    public Vector3 StartPosition;
    public bool MaskDisplayed, TitleDisplayed, scrollMode;
    public float Speed, MoveEndZ, MaskDisplayZ, PingPongTimer, TextAlpha;
    // Start is called before the first frame update
    void Start()
    {
        StartPosition = transform.position;
        // Renderer.material returns a per-renderer instance, so these fades do not change the
        // shared material asset.
        TitleDisolve = transform.Find("Disolve Text").GetComponent<Renderer>().material;
        WhiteMask = transform.Find("White Mask").GetComponent<Renderer>().material;
        // Starting alpha, overwritten once the pulsing begins.
        TextAlpha = 0.3f;
        WhiteMaskObj.SetActive(false);
        DisolveText.SetActive(false);
    }
    // Update is called once per frame
    void Update()
    {
        Vector3 nextPosition = transform.position;
        nextPosition.z += Speed * Time.deltaTime;
        transform.position = nextPosition;

        if(nextPosition.z > MoveEndZ)
        {
            transform.position = StartPosition;
            // The mask check below then uses -60 for this frame rather than the overshot position.
            nextPosition.z = -60;
            MaskDisplayed = false;
            TitleDisplayed = false;
            // Puts the dissolve back to its starting value of 1 for the next pass.
            TitleDisolve.SetFloat("_Threshold", 1);

            Color TmpColor = StartText.color;
            TmpColor.a = 0;
            StartText.color = TmpColor;

            TmpColor = WhiteMask.color;
            TmpColor.a = 0;
            WhiteMask.color = TmpColor;
            WhiteMaskObj.SetActive(false);
            DisolveText.SetActive(false);
        }
        if(nextPosition.z > MaskDisplayZ)
        {
            WhiteMaskObj.SetActive(true);
            Color TmpColor = WhiteMask.color;
            // At 3 per second the mask goes from 0 to 1 in about 0.33 s.
            float NextAlpha = Mathf.MoveTowards(TmpColor.a, 1, 3 * Time.deltaTime);
            TmpColor.a = NextAlpha;
            WhiteMask.color = TmpColor;
            if(NextAlpha >= 1)
            {
                MaskDisplayed = true;
            }
        }

        if(MaskDisplayed && !TitleDisplayed)
        {
            DisolveText.SetActive(true);
            float DisolveValue = TitleDisolve.GetFloat("_Threshold");
            // At 1 per second, 1 falls to 0.06 in 0.94 s.
            DisolveValue = Mathf.MoveTowards(DisolveValue, 0.06f, 1 * Time.deltaTime);
            TitleDisolve.SetFloat("_Threshold", DisolveValue);

            Color TmpColor = StartText.color;
            float NextAlpha = Mathf.MoveTowards(TmpColor.a, 1, 1 * Time.deltaTime);
            TmpColor.a = NextAlpha;
            StartText.color = TmpColor;

            // Fixes the value at 0.06 and stops this stage so pulsing can begin.
            if(DisolveValue <= 0.06f)
            {
                TitleDisolve.SetFloat("_Threshold", 0.06f);
                TitleDisplayed = true;
            }
        }

        if(TitleDisplayed)
        {
            PingPongTimer += Time.deltaTime;
            Color TmpColor = StartText.color;
            // PingPong(t / 3, 0.3) runs 0 to 0.3 and back, so alpha swings between 0.7 and 1.0
            // every 1.8 s.
            TextAlpha = 0.7f + Mathf.PingPong(PingPongTimer / 3, 0.3f);
            TmpColor.a = TextAlpha;
            StartText.color = TmpColor;
        }
    }
}
