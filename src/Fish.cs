/*
 * Moves a spawned fish sideways at a fixed speed and turns it around or wraps it at the camera's
 * horizontal edges. The fish sleeps while it is vertically off screen. Awake caches components,
 * and Initialize must run before FixedUpdate because it adds the collider that movement reads.
 * Hook attaches the fish to the player's body with its hinge joint and shows the score popup.
 * Caught, which relies on the body stored by Hook, releases the fish, throws it, shrinks it and
 * destroys it. A rarity above zero activates a child of rarityParent, which LateUpdate keeps on
 * the sprite's bounds center.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Dalmevan;

public class Fish : MonoBehaviour
{
	/// <summary>
	/// Edge reaction used in FixedUpdate. Random is resolved once in Initialize with
	/// Mathf.FloorToInt(Random.value * 2f), which gives TurnAround below 0.5 and KeepMoving above.
	/// </summary>
	public enum BordersBehaviour
	{
		TurnAround,
		KeepMoving,
		Random
	}

	[SerializeField]
	[Header("Values")]
	private float caughtForce;

	[SerializeField]
	private float caughtDeltaAngle;

	[SerializeField]
	private BordersBehaviour edgeTouch;

	/// <summary>
	/// Indexed by Rarity - 1 and clamped to the last entry, so any rarity above 2 also shows
	/// "Epic!".
	/// </summary>
	public string[] RarityLabels = new string[2] { "Rare!", "Epic!" };

	[SerializeField]
	[Header("Objects")]
	private GameObject scoreIncrementPrefab;

	[SerializeField]
	private Transform rarityParent;

	private float speed;

	private int direction;

	private Rigidbody2D playerRigidbody;

	private Transform transform;

	private Rigidbody2D rigidbody;

	private CircleCollider2D collider;

	[SerializeField]
	private SpriteRenderer spriteRenderer;

	[SerializeField]
	private Animator anim;

	private HingeJoint2D joint;

	/// <summary>
	/// World-space half-width of the collider. Flipping mirrors the collider offset, so FixedUpdate
	/// measures this again every step.
	/// </summary>
	private float colliderTrueRadius;

	/// <summary>
	/// Horizontal distance from the fish's origin to the collider center; it changes sign when Flip
	/// mirrors the offset.
	/// </summary>
	private float colliderTrueOffset;

	private bool isSideways;

	/// <summary>
	/// Local offset that puts the sprite rect's center on the parent origin. With pivot (0,0), size
	/// 100x50 and 100 pixels per unit it is (-0.5,-0.25).
	/// </summary>
	private Vector2 centeredPos;

	public bool Hooked { get; private set; }

	public int Reward { get; private set; }

	public int Rarity { get; private set; }

	public Sprite FishSprite
	{
		get
		{
			if (!spriteRenderer)
			{
				return null;
			}
			return spriteRenderer.sprite;
		}
	}

	protected void Awake()
	{
		GetComponents();
	}

	private void GetComponents()
	{
		transform = GetComponent<Transform>();
		rigidbody = GetComponent<Rigidbody2D>();
		if (!spriteRenderer)
		{
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
		joint = GetComponent<HingeJoint2D>();
		if (!anim)
		{
			anim = GetComponent<Animator>();
		}
		// The animator stays off until Initialize's random delay, so fish spawned together do not
		// animate in step.
		if (anim)
		{
			anim.enabled = false;
		}
	}

	public void Initialize(float scaleValue, float colliderScaleValue, Sprite spriteValue, int rewardValue, float speedValue, RuntimeAnimatorController animValue = null, int rarityLevel = 0, bool sideways = false)
	{
		isSideways = sideways;
		transform.localScale = Vector3.one * scaleValue;
		spriteRenderer.sprite = spriteValue;
		// A new collider is added on each call. Its starting radius is then multiplied by
		// colliderScaleValue.
		collider = spriteRenderer.gameObject.AddComponent<CircleCollider2D>();
		centeredPos = (spriteValue.pivot - spriteValue.rect.size / 2f) / spriteValue.pixelsPerUnit;
		if (spriteRenderer.transform != transform)
		{
			spriteRenderer.transform.localPosition = centeredPos;
		}
		collider.radius *= colliderScaleValue;
		Rarity = rarityLevel;
		// A higher reward gives a higher sorting order, so more valuable fish draw on top.
		spriteRenderer.sortingOrder = rewardValue;
		if (animValue && anim)
		{
			anim.runtimeAnimatorController = animValue;
			StartCoroutine(StartAnimationWithDelay());
		}
		// Only runs when rarityParent has that many children; rarity 2 uses child index 1.
		if (rarityParent.childCount >= rarityLevel && rarityLevel > 0)
		{
			rarityParent.GetChild(rarityLevel - 1).position = spriteRenderer.bounds.center;
			rarityParent.GetChild(rarityLevel - 1).gameObject.SetActive(rarityLevel > 0);
		}
		Reward = rewardValue;
		speed = speedValue;
		direction = 1;
		// Measured after scaling and before any flip, so the offset reflects the unflipped
		// collider.
		colliderTrueRadius = collider.bounds.max.x - collider.bounds.center.x;
		colliderTrueOffset = transform.position.x - collider.bounds.center.x;
		// About half the fish start moving left (direction -1).
		if (UnityEngine.Random.value > 0.5f)
		{
			Flip();
		}
		if (edgeTouch == BordersBehaviour.Random)
		{
			edgeTouch = (BordersBehaviour)Mathf.FloorToInt(UnityEngine.Random.value * 2f);
		}
	}

	protected void Start()
	{
		HookEvents();
	}

	private IEnumerator StartAnimationWithDelay()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.3f));
		anim.enabled = true;
	}

	/// <summary>
	/// Sideways fish are rotated ±90 degrees by FishGroup, so they mirror on Y instead of X. The
	/// collider offset and the sprite child's offset are mirrored with the sprite so the body stays
	/// on its collider. Mathf.Sign(direction) makes the child sit at +centeredPos for direction 1
	/// and at the mirrored value for -1.
	/// </summary>
	private void Flip()
	{
		direction *= -1;
		if (!isSideways)
		{
			spriteRenderer.flipX = !spriteRenderer.flipX;
			collider.offset = new Vector2(collider.offset.x * -1f, collider.offset.y);
			if (spriteRenderer.transform != transform)
			{
				spriteRenderer.transform.localPosition = new Vector2(centeredPos.x * Mathf.Sign(direction), centeredPos.y);
			}
		}
		else
		{
			spriteRenderer.flipY = !spriteRenderer.flipY;
			collider.offset = new Vector2(collider.offset.x, collider.offset.y * -1f);
			if (spriteRenderer.transform != transform)
			{
				spriteRenderer.transform.localPosition = new Vector2(centeredPos.x, centeredPos.y * Mathf.Sign(direction));
			}
		}
		if (rarityParent.childCount >= Rarity && Rarity > 0)
		{
			rarityParent.GetChild(Rarity - 1).position = spriteRenderer.bounds.center;
		}
	}

	private void HookEvents()
	{
	}

	protected void Update()
	{
	}

	protected void FixedUpdate()
	{
		if (!Hooked)
		{
			// CameraExtentY is used as (bottom, top). A fish more than its collider radius beyond
			// either edge sleeps and does not move.
			if (transform.position.y - colliderTrueRadius > GameManager.Instance.CameraExtentY.y || transform.position.y + colliderTrueRadius < GameManager.Instance.CameraExtentY.x)
			{
				if (!rigidbody.IsSleeping())
				{
					rigidbody.Sleep();
				}
				return;
			}
			if (rigidbody.IsSleeping())
			{
				rigidbody.WakeUp();
			}
			// One step is speed * direction * fixedDeltaTime. For example, speed 2 with a 0.02 s
			// step moves the fish 0.04 units.
			Vector2 position = rigidbody.position + Vector2.right * speed * direction * Time.fixedDeltaTime;
			float cameraExtentX = GameManager.Instance.CameraExtentX;
			colliderTrueRadius = collider.bounds.max.x - collider.bounds.center.x;
			colliderTrueOffset = transform.position.x - collider.bounds.center.x;
			if (collider.bounds.min.x < -cameraExtentX || collider.bounds.max.x > cameraExtentX)
			{
				if (edgeTouch == BordersBehaviour.TurnAround)
				{
					Flip();
					// Puts the fish just inside the edge it touched. With extent 5, radius 1,
					// offset 0 and x = +5, sign(-5) = -1 gives x = 3.95, so the collider's right
					// edge is at 4.95.
					position.x = (-cameraExtentX + colliderTrueRadius * 1.05f + colliderTrueOffset) * Mathf.Sign(-transform.position.x);
				}
				else if (collider.bounds.max.x < -cameraExtentX || collider.bounds.min.x > cameraExtentX)
				{
					// Runs only once the collider is fully outside, and moves the fish to the
					// opposite side. With extent 5, radius 1, offset 0 and x = +6, the new x is
					// -5.95, so the right bound at -4.95 already overlaps the view.
					position.x = (cameraExtentX + colliderTrueRadius * 0.95f - colliderTrueOffset) * Mathf.Sign(-transform.position.x);
				}
			}
			rigidbody.MovePosition(position);
		}
	}

	/// <summary>
	/// Runs after physics and animation have moved the sprite, so the rarity effect ends the frame
	/// on the sprite's center.
	/// </summary>
	private void LateUpdate()
	{
		if (rarityParent.childCount >= Rarity && Rarity > 0)
		{
			rarityParent.GetChild(Rarity - 1).position = spriteRenderer.bounds.center;
		}
	}

	/// <summary>
	/// Hooked is set before anything else so FixedUpdate stops moving the fish and ResetGroup keeps
	/// it. The fish is turned to face right, moved so its sprite point sits on playerPosition, made
	/// subject to gravity and joined to the player's body.
	/// </summary>
	public void Hook(Vector3 playerPosition, Rigidbody2D playerRigidbodyValue)
	{
		Hooked = true;
		SpawnScore();
		playerRigidbody = playerRigidbodyValue;
		if (anim)
		{
			anim.enabled = false;
		}
		if (direction == -1)
		{
			Flip();
		}
		// A negative order based on scale puts hooked fish behind the others, and larger ones
		// further back. For example, scale 0.8 gives -8.
		spriteRenderer.sortingOrder = -(int)(transform.localScale.x * 10f);
		if (rarityParent.childCount >= Rarity && Rarity > 0)
		{
			rarityParent.GetChild(Rarity - 1).gameObject.SetActive(false);
		}
		if (spriteRenderer.transform != transform)
		{
			spriteRenderer.transform.parent.localPosition = Vector3.zero;
			spriteRenderer.transform.parent.localRotation = Quaternion.identity;
			// Moves the root so the sprite child's local offset lands on playerPosition. The joint
			// anchor below uses the same point, so the fish hangs from it.
			transform.position = playerPosition - transform.TransformVector(spriteRenderer.transform.localPosition);
		}
		else
		{
			transform.position = playerPosition;
		}
		// Vector2.Angle is unsigned, so this rotation lies between 0 and 180 degrees.
		transform.eulerAngles = Vector3.forward * Vector2.Angle(collider.offset.normalized, Vector2.down);
		rigidbody.gravityScale = 1f;
		joint.connectedBody = playerRigidbody;
		if (spriteRenderer.transform != transform)
		{
			joint.anchor = spriteRenderer.transform.localPosition;
		}
		joint.enabled = true;
	}

	/// <summary>
	/// The body is placed at the player's position and thrown along transform.right with a random
	/// 360–720 degrees per second spin. The angle 90 ± caughtDeltaAngle makes transform.right point
	/// roughly upward. After 1 s the fish shrinks to zero over 1 s, and it is destroyed recapTime +
	/// 1 s after that.
	/// </summary>
	public void Caught(float recapTime)
	{
		joint.enabled = false;
		transform.eulerAngles = Vector3.forward * UnityEngine.Random.Range(90f - caughtDeltaAngle, 90f + caughtDeltaAngle);
		rigidbody.position = playerRigidbody.position;
		rigidbody.velocity = Vector2.zero;
		rigidbody.AddForce(transform.right * caughtForce, ForceMode2D.Impulse);
		rigidbody.angularVelocity = UnityEngine.Random.Range(360f, 720f);
		Sequence sequence = DOTween.Sequence();
		sequence.AppendInterval(1f);
		sequence.AppendCallback(delegate
		{
			transform.DOScale(Vector3.zero, 1f).OnComplete(delegate
			{
				Destroy(gameObject, recapTime + 1f);
			});
		});
	}

	public void SpawnScore()
	{
		RectTransform incomeDisplayTransform = Instantiate(scoreIncrementPrefab).GetComponent<RectTransform>();
		// The fish's world position is written straight into anchoredPosition.
		incomeDisplayTransform.anchoredPosition = transform.position;
		if (Rarity > 0)
		{
			incomeDisplayTransform.GetComponent<ScoreIncrementEffect>().RarityEffects(Rarity);
			// For Reward 40 and Rarity 2 the popup text is "+$40" and "Epic!" on a second line.
			incomeDisplayTransform.GetComponent<TextMeshPro>().text = "+$" + Reward + "\n" + RarityLabels[Mathf.Min(RarityLabels.Length - 1, Rarity - 1)];
			if (rarityParent.childCount >= Rarity && rarityParent.GetChild(Rarity - 1).GetComponentInChildren<ParticleSystem>())
			{
				rarityParent.GetChild(Rarity - 1).GetComponentInChildren<ParticleSystem>().Play();
				// The first child is detached so that Hook's later SetActive(false) on the rarity
				// object does not hide it.
				rarityParent.GetChild(Rarity - 1).GetChild(0).SetParent(null);
			}
		}
		else
		{
			incomeDisplayTransform.GetComponent<TextMeshPro>().text = "+$" + Reward;
		}
	}
}
