using UnityEngine;

/// <summary>A lock on locked content: its touch asks for the purchase view of its product.</summary>
public class IAPUILockButton : MonoBehaviour
{
    public string productName = "buyall";

    private void DoTouch()
    {
        Messenger.Broadcast<string, GameObject>("mg_iapCreateUIView", productName, null);
    }
}
