using UnityEngine;

public class FPSManager : MonoBehaviour {

    // Use this for initialization
    void Awake () {
        // Set in Awake so the 60 fps cap applies before the first frame.
        Application.targetFrameRate = 60;
	}
}
