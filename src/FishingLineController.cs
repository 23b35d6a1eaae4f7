/*
 * Draws the fishing line from the attach point up to the water surface with a LineRenderer. The
 * line is hidden while the attach point is above waterY, and its points are then kept as a
 * straight vertical column. Underwater, the lower points follow the attach point at once and the
 * upper ones trail behind, so the line bends as it moves.
 */
using UnityEngine;
using Dalmevan;

public class FishingLineController : MonoBehaviour
{
	[SerializeField]
	private float waterY;

	[SerializeField]
	private Transform attachPoint;

	public int TotalPoints;

	public float TopLerpValue;

	private LineRenderer lineRenderer;

	private Vector3[] linePoints;

	protected void Awake()
	{
		GetComponents();
		Initialize();
	}

	private void GetComponents()
	{
		lineRenderer = GetComponent<LineRenderer>();
		lineRenderer.enabled = false;
	}

	private void Initialize()
	{
	}

	protected void Start()
	{
		HookEvents();
		// At least two points, so the divisions by Length - 1 never divide by zero.
		linePoints = new Vector3[Mathf.Max(TotalPoints, 2)];
		for (int i = 0; i < linePoints.Length; i++)
		{
			linePoints[i] = Vector3.Lerp(new Vector3(attachPoint.position.x, attachPoint.position.y, 0f), new Vector3(attachPoint.position.x, waterY, 0f), (float)i / (linePoints.Length - 1));
		}
		lineRenderer.positionCount = linePoints.Length;
		lineRenderer.SetPositions(linePoints);
	}

	private void HookEvents()
	{
	}

	protected void Update()
	{
	}

	protected void LateUpdate()
	{
		lineRenderer.enabled = attachPoint.position.y < waterY;
		if (!lineRenderer.enabled)
		{
			for (int i = 0; i < linePoints.Length; i++)
			{
				linePoints[i].x = attachPoint.position.x;
				linePoints[i].y = Mathf.Lerp(attachPoint.position.y, waterY, (float)i / (linePoints.Length - 1));
			}
			lineRenderer.positionCount = linePoints.Length;
			lineRenderer.SetPositions(linePoints);
			return;
		}
		for (int j = 0; j < linePoints.Length; j++)
		{
			// The blend factor runs from 1 at the attach point to TopLerpValue * Time.deltaTime at
			// the top. With 5 points, point 0 snaps to the attach point and point 4 moves only a
			// small fraction toward it each frame.
			linePoints[j].x = Mathf.Lerp(linePoints[j].x, attachPoint.position.x, Mathf.Lerp(1f, TopLerpValue * Time.deltaTime, (float)j / (linePoints.Length - 1)));
			// The top end is capped at the camera's upper bound, so the line stops at the screen
			// edge when the water surface is off screen.
			linePoints[j].y = Mathf.Lerp(attachPoint.position.y, Mathf.Min(waterY, mUtility.GetCameraBounds().max.y), (float)j / (linePoints.Length - 1));
		}
		lineRenderer.positionCount = linePoints.Length;
		lineRenderer.SetPositions(linePoints);
	}
}
