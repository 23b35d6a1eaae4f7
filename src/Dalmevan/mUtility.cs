/*
 * Small static wrappers over Unity's camera, random, PlayerPrefs and scene-loading calls, each
 * working alone with no state kept between calls.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Dalmevan
{
	public static class mUtility
	{
		public static Camera MainCamera
		{
			get { return Camera.main; }
		}

		public static void SetFrameRate(int frameRate)
		{
			Application.targetFrameRate = frameRate;
		}

		/// <summary>
		/// The main orthographic camera's view in world units, centred on the camera.
		/// </summary>
		public static Bounds GetCameraBounds()
		{
			Camera camera = MainCamera;
			// orthographicSize is half the view height: size 5 with a 16:9 aspect gives a box 10
			// high and about 17.8 wide.
			float height = camera.orthographicSize * 2f;
			return new Bounds(camera.transform.position, new Vector3(height * camera.aspect, height, 0f));
		}

		public static int Interval(int a, int b)
		{
			return Mathf.Abs(a - b);
		}

		public static float Interval(float a, float b)
		{
			return Mathf.Abs(a - b);
		}

		/// <summary>
		/// Linear map from one range to another, not clamped.
		/// </summary>
		public static float ConvertRange(float value, float originalStart, float originalEnd, float newStart, float newEnd)
		{
			return newStart + value.Convert01(originalStart, originalEnd) * (newEnd - newStart);
		}

		public static int RandomSign()
		{
			// Range(0, 2) gives 0 or 1, which becomes -1 or 1.
			return Random.Range(0, 2) * 2 - 1;
		}

		public static void SaveData()
		{
			PlayerPrefs.Save();
		}

		public static void DeleteData()
		{
			// Wipes every key, so ABTestUtility draws each player's cohorts again on the next
			// check.
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
		}

		public static void ReloadActiveScene()
		{
			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
		}
	}
}
