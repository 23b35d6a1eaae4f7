using UnityEngine;

/// <summary>
/// Empty component; it holds no state and runs no per-frame logic.
/// </summary>
public class CMParticlesControl : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
