/*
 * Spawns and tracks the fish of one species over a depth range. Initialize must run before
 * SpawnFishes or SpawnRareFish, because it sets the prefab, reward, depths and list. SpawnFishes
 * splits the range into count equal slices and places one fish at a random point in each, turning
 * some slots shiny. SpawnRareFish adds one rarity-1 fish within the given depths. ResetGroup
 * destroys the unhooked fish, clears the list and respawns.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Fish Group", menuName = "Fish Master/Fish Group")]
public class FishGroup : ScriptableObject
{
	/// <summary>
	/// Left and Right rotate spawned fish by 90 and -90 degrees and mark them sideways, so they
	/// flip on Y. Inverted rotates them by 180 degrees, and Default leaves them unrotated.
	/// </summary>
	public enum Orientations
	{
		Default,
		Right,
		Left,
		Inverted
	}

	public string FishID;

	[SerializeField]
	private int count;

	[SerializeField]
	private float scale;

	[SerializeField]
	private float scaleVariation = 0.01f;

	[SerializeField]
	private Orientations spriteOrientation;

	[SerializeField]
	private float minSpeed;

	[SerializeField]
	private float maxSpeed;

	public Sprite sprite;

	[SerializeField]
	private RuntimeAnimatorController animation;

	[SerializeField]
	private float colliderScale = 1f;

	[SerializeField]
	private Sprite shinySprite;

	[SerializeField]
	private RuntimeAnimatorController shinyAnimation;

	private GameObject fishPrefab;

	private List<Fish> fishList;
	private int shinyCount;
	private float shinyRate;
	/// <summary>
	/// Starting from minDepth, depth runs downward in y.
	/// </summary>
	public int reward { get; private set; }

	public int minDepth { get; private set; }

	public int maxDepth { get; private set; }

	public void Initialize(GameObject fishPrefabValue, int rewardValue, int minDepthValue, int maxDepthValue, int maxShiny, float shinyRate)
	{
		fishPrefab = fishPrefabValue;
		reward = rewardValue;
		minDepth = minDepthValue;
		maxDepth = maxDepthValue;
		shinyCount = maxShiny;
		this.shinyRate = shinyRate;
		fishList = new List<Fish>();
	}

	public void SpawnFishes()
	{
		// Fish j lands between minDepth - sliceHeight*j and minDepth - sliceHeight*(j+1). For
		// example, with a slice height of 10, j = 2 lands between minDepth-20 and minDepth-30.
		float sliceHeight = Dalmevan.mUtility.Interval(minDepth, maxDepth) / (float)count;
		float cameraExtentX = GameManager.Instance.CameraExtentX;
		// Slots are drawn with repetition, so duplicate draws give fewer distinct shiny fish than
		// shinyCount.
		List<int> shinySlots = new List<int>(shinyCount);
		for (int i = 0; i < shinyCount; i++)
		{
			shinySlots.Add(Random.Range(0, count));
		}
		// shiny stays false when the shiny sprite or animation is missing; otherwise it is set
		// again for each slot.
		bool shiny = false;
		Vector2 position = default(Vector2);
		float z = 0f;
		for (int j = 0; j < count; j++)
		{
			position.x = Random.Range(-cameraExtentX, cameraExtentX);
			position.y = minDepth - sliceHeight * j - Random.Range(0f, sliceHeight);
			switch (spriteOrientation)
			{
			case Orientations.Left:
				z = 90f;
				break;
			case Orientations.Right:
				z = -90f;
				break;
			case Orientations.Inverted:
				z = 180f;
				break;
			}
			if (shinySprite && shinyAnimation)
			{
				// The shinyRate >= 1f test makes the chosen slots shiny even when Random.value
				// returns exactly 1.
				shiny = shinySlots.Contains(j) && (Random.value < shinyRate || shinyRate >= 1f);
			}
			Fish fish = Instantiate(fishPrefab, position, Quaternion.Euler(0f, 0f, z)).GetComponent<Fish>();
			float speedValue = Random.Range(minSpeed, maxSpeed);
			// The integer Random.Range(0, 3) subtracts 0, 1 or 2 variations, so scale 1 with
			// variation 0.01 gives 1, 0.99 or 0.98. Shiny fish use the shiny assets, get double
			// the reward and have rarity 2.
			fish.Initialize(scale - Random.Range(0, 3) * scaleVariation, colliderScale, shiny ? shinySprite : sprite, shiny ? (reward * 2) : reward, speedValue, shiny ? shinyAnimation : animation, shiny ? 2 : 0, spriteOrientation == Orientations.Left || spriteOrientation == Orientations.Right);
			fishList.Add(fish);
		}
	}

	public void SpawnRareFish(float _minDepth, float _maxDepth)
	{
		float depthRange = Dalmevan.mUtility.Interval(_minDepth, _maxDepth);
		float cameraExtentX = GameManager.Instance.CameraExtentX;
		Vector2 position = default(Vector2);
		position.x = Random.Range(-cameraExtentX, cameraExtentX);
		position.y = _minDepth - Random.Range(0f, depthRange);
		float z = 0f;
		switch (spriteOrientation)
		{
		case Orientations.Left:
			z = 90f;
			break;
		case Orientations.Right:
			z = -90f;
			break;
		case Orientations.Inverted:
			z = 180f;
			break;
		}
		Fish fish = Instantiate(fishPrefab, position, Quaternion.Euler(0f, 0f, z)).GetComponent<Fish>();
		float speedValue = Random.Range(minSpeed, maxSpeed);
		// Rare fish keep full scale and the normal sprite and animation, and get rarity 1.
		fish.Initialize(scale, colliderScale, sprite, reward, speedValue, animation, 1, spriteOrientation == Orientations.Left || spriteOrientation == Orientations.Right);
		fishList.Add(fish);
	}

	/// <summary>
	/// Hooked fish are only removed from the list, not destroyed, so Fish.Caught still controls
	/// their end.
	/// </summary>
	public void ResetGroup(bool spawnFishes = true)
	{
		for (int i = 0; i < fishList.Count; i++)
		{
			if (!fishList[i].Hooked)
			{
				Destroy(fishList[i].gameObject);
			}
		}
		fishList.Clear();
		if (spawnFishes)
		{
			SpawnFishes();
		}
	}
}
