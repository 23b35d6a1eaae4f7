// Stand-in for the phone's haptics (a device, not rebuilt): each vibration is logged.
using UnityEngine;

public class MobileHapticManager
{
    public enum E_FeedBackType
    {
        ImpactLight,
        ImpactMedium,
        ImpactHeavy,
        Success
    }

    public static MobileHapticManager Instance { get; } = new MobileHapticManager();

    public void Vibrate(E_FeedBackType type)
    {
        Debug.Log("[haptics] " + type);
    }
}
