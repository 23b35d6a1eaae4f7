using UnityEngine;

/// <summary>
/// Every frame this forces the camera back to X = 0.
/// </summary>
public class CameraController : MonoBehaviour {

    // Declaration des components
    private Transform transform;

	// Use this for initialization
	protected void Awake () {
        this.GetComponents(); // Les components doivent toujours etre définis dans Awake
        this.Initialize();
	}

    // Recupere les components à chauque fois que c'est
    // necessaire pour des optimisations de performances
    private void GetComponents()
    {
        this.transform = this.GetComponent<Transform>();
    }

    private void Initialize()
    {
    }

    protected void Start()
    {
        this.HookEvents();
    }

    private void HookEvents()
    {
    }
	
	// Update is called once per frame
	protected void Update () {

        // On revient a X = 0 dans tous les cas, depuis toutes les positions possibles
        Vector3 tempPos = this.transform.position;

        // Only x is reset, so Y and Z motion from other scripts is kept.
        tempPos.x = 0;

        transform.position = tempPos;
	}
}
