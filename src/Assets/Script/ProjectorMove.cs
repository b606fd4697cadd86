using UnityEngine;

/// <summary>
/// Holds the rightRot flag; Start and Update do nothing.
/// </summary>
public class ProjectorMove : MonoBehaviour {
    [HideInInspector]
    public bool rightRot;
    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }
}
