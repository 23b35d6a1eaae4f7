using UnityEngine;

namespace Dalmevan
{
	public static class ABTestUtility
	{
		/// <summary>
		/// The player's cohort is drawn once per test and kept under ABTest_name: 1 puts the player
		/// in the test, so the feature is on.
		/// </summary>
		public static bool CheckABTest(string testName)
		{
			string key = "ABTest_" + testName;
			if (!PlayerPrefs.HasKey(key))
			{
				PlayerPrefs.SetInt(key, Random.Range(0, 2));
				PlayerPrefs.Save();
			}
			return PlayerPrefs.GetInt(key) == 1;
		}
	}
}
