/*
 * While enabled, listens to GameManager's ChangedDaytime event and has every DayTimeObj in Targets
 * re-apply its visibility.
 */
using UnityEngine;

public class DaytimeObjects : MonoBehaviour
{
    public DayTimeObj[] Targets;

    void OnEnable()
    {
        GameManager.Instance.ChangedDaytime += ChangeTime;
    }

    void OnDisable()
    {
        GameManager.Instance.ChangedDaytime -= ChangeTime;
    }

    void ChangeTime()
    {
        for (int i = 0; i < Targets.Length; i++)
        {
            Targets[i].ChangeTime();
        }
    }
}
