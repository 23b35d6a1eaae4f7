/*
 * Spins its object around the z axis at RotationSpeed degrees per second, with the direction
 * optionally flipped at random once in Start.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    #region Variables

    #region Designer

    public float RotationSpeed = 100f;
    public bool RandomizeDirection;

    #endregion
    
    #endregion

    #region Protected, Private, And Internal Methods

    private void Start()
    {
        if (RandomizeDirection)
        {
            RotationSpeed *= Dalmevan.mUtility.RandomSign();
        }
    }
    
    private void Update ()
    {
        transform.Rotate(0f, 0f, RotationSpeed * Time.deltaTime);
    }

    #endregion

}
