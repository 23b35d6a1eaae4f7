/*
 * Shows each target when the ActiveTimes entry for GameManager's day time is true; the index is
 * clamped, so 5 with three entries reads entry 2.
 */
using UnityEngine;

[System.Serializable]
public class DayTimeObj
{
    public GameObject[] TargetObjects;

    public bool[] ActiveTimes;

    public void ChangeTime()
    {
        for (int i = 0; i < TargetObjects.Length; i++)
        {
            if (TargetObjects[i])
            {
                TargetObjects[i].SetActive(ActiveTimes[Mathf.Clamp(GameManager.Instance.CurrentDayTime, 0, ActiveTimes.Length - 1)]);
            }
        }
    }
}
