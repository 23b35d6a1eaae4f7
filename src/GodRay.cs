using DG.Tweening;
using UnityEngine;

/// <summary>
/// The rays behind the opened chest: hidden at scale zero, grown in by a tween.
/// </summary>
public class GodRay : MonoBehaviour
{
    [SerializeField] private float appearDuration = 0.5f;

    public void Reset()
    {
        transform.DOKill();
        transform.localScale = Vector3.zero;
    }

    public void Appear()
    {
        transform.DOKill();
        transform.DOScale(Vector3.one, appearDuration).SetEase(Ease.OutBack);
    }
}
