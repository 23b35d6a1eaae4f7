using System.Collections;
using UnityEngine;

/// <summary>
/// On the camera: moves it by random offsets up to a strength for a while, then puts it back.
/// </summary>
public class ScreenShaker : MonoBehaviour
{
    public static ScreenShaker instance;

    private Vector3 restPosition;
    private Coroutine shaking;

    private void Awake()
    {
        instance = this;
    }

    public void Shake(float duration, float strength, bool fadeOut)
    {
        if (shaking != null)
        {
            StopCoroutine(shaking);
            transform.localPosition = restPosition;
        }
        shaking = StartCoroutine(ShakeRoutine(duration, strength, fadeOut));
    }

    private IEnumerator ShakeRoutine(float duration, float strength, bool fadeOut)
    {
        restPosition = transform.localPosition;
        for (float time = 0f; time < duration; time += Time.deltaTime)
        {
            // With fadeOut the offsets die down to nothing by the end.
            float amount = fadeOut ? strength * (1f - time / duration) : strength;
            transform.localPosition = restPosition + new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0f);
            yield return null;
        }
        transform.localPosition = restPosition;
        shaking = null;
    }
}
