using UnityEngine;

/// <summary>
/// A MonoBehaviour with one instance: the first to wake, or the one found in the scene when
/// Instance is first asked for, and found again once the held one is destroyed.
/// </summary>
public class SingletonMB<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    protected void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
        AwakeSpecific();
    }

    protected virtual void AwakeSpecific()
    {
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
