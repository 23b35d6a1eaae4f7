/*
 * Shows a fish sprite with a count or a reward value, and can count the number up and float and
 * fade the entry away. Show stores the state and starts the tweens. Update rewrites the label
 * every frame from visibleFishCount so the rising count appears. Animate must already be set at
 * Awake, because only then is the CanvasGroup that Show fades fetched or added.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FishRecap : MonoBehaviour
{
	public string[] RarityLabels = new string[2] { "Rare!", "Epic!" };

	public Image FishImage;

	public TMPro.TextMeshProUGUI FishQuantity;

	public bool ShowRewardValue;

	public bool Animate;

	/// <summary>
	/// Distance moved on Y during the animation; a negative value moves the entry down.
	/// </summary>
	public float AnimationLength = -1f;

	public float AnimationDuration = 0.3f;

	private int visibleFishCount;

	private int fishRarity;

	private CanvasGroup group;

	private void Awake()
	{
		if (!Animate)
		{
			return;
		}
		group = GetComponent<CanvasGroup>();
		if (!group)
		{
			group = gameObject.AddComponent<CanvasGroup>();
		}
		group.blocksRaycasts = false;
		group.interactable = false;
	}

	public void Show(Sprite fishSprite, int fishes, bool instant, int rarity = 0)
	{
		gameObject.SetActive(true);
		if (FishImage)
		{
			FishImage.sprite = fishSprite;
		}
		fishRarity = rarity;
		// An earlier count-up still running is stopped, so it no longer writes the count.
		this.DOKill();
		if (!instant)
		{
			visibleFishCount = 0;
			// Counts from 0 to fishes over 0.5 s. SetTarget(this) lets the DOKill above stop it.
			DOTween.To(() => visibleFishCount, delegate(int i)
			{
				visibleFishCount = i;
			}, fishes, 0.5f).SetTarget(this);
		}
		else
		{
			visibleFishCount = fishes;
		}
		if (Animate)
		{
			group.DOKill();
			group.alpha = 1f;
			transform.DOKill();
			transform.localPosition = Vector3.zero;
			transform.localScale = Vector3.one;
			if (rarity > 0)
			{
				transform.DOPunchScale(Vector3.one * 0.25f, AnimationDuration, 2);
			}
			// Rare entries fade and move over twice AnimationDuration, which is 0.6 s with the
			// default values.
			group.DOFade(0f, (rarity > 0) ? (AnimationDuration * 2f) : AnimationDuration).SetEase(Ease.InCirc);
			transform.DOMoveY(transform.position.y + AnimationLength, (rarity > 0) ? (AnimationDuration * 2f) : AnimationDuration).SetEase(Ease.OutSine);
		}
		if (FishQuantity)
		{
			FishQuantity.text = (ShowRewardValue ? ("+$" + visibleFishCount) : ("x" + visibleFishCount));
			if (ShowRewardValue && fishRarity > 0)
			{
				// For rarity 2 a reward of 40 reads "+$40 Epic!".
				FishQuantity.text = FishQuantity.text + " " + RarityLabels[Mathf.Min(RarityLabels.Length - 1, fishRarity - 1)];
			}
		}
	}

	private void Update()
	{
		if (FishQuantity)
		{
			FishQuantity.text = (ShowRewardValue ? ("+$" + visibleFishCount) : ("x" + visibleFishCount));
			if (ShowRewardValue && fishRarity > 0)
			{
				FishQuantity.text = FishQuantity.text + " " + RarityLabels[Mathf.Min(RarityLabels.Length - 1, fishRarity - 1)];
			}
		}
	}
}
