using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {

    private void Awake()
    {
        // The whole GameObject, children included, survives scene loads.
        DontDestroyOnLoad(this.gameObject);
    }
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
