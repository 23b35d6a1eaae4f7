/*
 * Holds the colors and background objects for one depth band, and returns a uniformly random entry
 * from either array; each array needs at least one element.
 */
using System;
using UnityEngine;

[Serializable]
public class DepthSection
{
	public Color[] SectionColors = new Color[0];

	public GameObject[] BackgroundObjects = new GameObject[0];

	public Color PickRandomColor
	{
		get
		{
			return SectionColors[UnityEngine.Random.Range(0, SectionColors.Length)];
		}
	}

	public GameObject PickBackgroundObject
	{
		get
		{
			return BackgroundObjects[UnityEngine.Random.Range(0, BackgroundObjects.Length)];
		}
	}
}
