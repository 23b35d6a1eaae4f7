/*
 * Floating score label that drifts up by relativeMoveY while it fades in, holds and fades out,
 * then destroys its own object. Start builds both tweens, and RarityEffects can add a scale punch
 * and, for rarity above 1, the shiny colour.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class ScoreIncrementEffect : MonoBehaviour
{
    #region Variables

    #region Designer

    [SerializeField] private float relativeMoveY = default;
    [SerializeField] private float relativeMoveDuration = default;

    [SerializeField] private float fadeInDuration = default;
    [SerializeField] private float fadeOutDuration = default;
    [SerializeField] private float intervalDuration = default;

    [SerializeField] private Color shinyColor = Color.yellow;

    #endregion

    #region Private

    private TextMeshPro textMesh = default;

    #endregion

    #endregion

    #region Protected, Private, And Internal Methods

    #region Awake

    protected void Awake()
    {
        GetComponents();
    }

    private void GetComponents()
    {
        textMesh = GetComponent<TextMeshPro>();
    }

    #endregion

    #region Start

    protected void Start()
    {
        // SetRelative makes relativeMoveY an offset from the current y rather than an absolute
        // height.
        transform.DOMoveY(relativeMoveY, relativeMoveDuration).SetRelative();

        DOTween.Sequence()
            .Append(textMesh.DOFade(1.0f, fadeInDuration))
            .AppendInterval(intervalDuration)
            .Append(textMesh.DOFade(0.0f, fadeOutDuration).OnComplete(() => Destroy(gameObject)));
    }

    #endregion

    public void RarityEffects(int rarity)
    {
        transform.DOPunchScale(Vector3.one * 0.4f, 0.3f, 2);

        // Rarity 1 or less keeps the existing colour; e.g. rarity 2 switches to shinyColor.
        if (rarity > 1)
        {
            textMesh.color = shinyColor;
        }
    }

    #endregion

}
