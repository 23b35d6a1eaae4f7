/*
 * Stores per-area settings as an asset: the surface sprite, the fish groups with their base reward
 * and reward and depth steps, rare and shiny spawn limits and rates, and background sections by
 * depth.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "New Fishing Area", menuName = "Fish Master/Fishing Area")]
public class FishingArea : ScriptableObject
{
	[Header("Visuals")]
	public Sprite SurfaceSprite;

	[Header("Fishes")]
	public FishGroup[] FishGroupArray = new FishGroup[] { };

	public int FishGroupBaseReward = 20;

	public int FishGroupIncrementReward = 5;

	public int FishGroupIncrementDepth = 40;

	public int MaxRareFishesPerGroup = 2;

	public Vector2Int RareFishDistance = new Vector2Int(5, 5);

	[Range(0f, 1f)]
	public float RareFishSpawnRate = 0.75f;

	public int MaxShinyFishesPerGroup = 1;

	[Range(0f, 1f)]
	public float ShinyFishSpawnRate = 0.7f;

	public DepthSection[] SeaBackgrounds = new DepthSection[] { };
}
