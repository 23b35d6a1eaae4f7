// Stand-in for the app store's purchase service (not rebuilt): a purchase always answers unpaid
// and unlocks nothing.
using UnityEngine;

public class PurchaseDelegate : MonoBehaviour
{
    public void Purchase(string productId)
    {
        Debug.Log("[store] purchase of " + productId + ": not paid");
    }
}
