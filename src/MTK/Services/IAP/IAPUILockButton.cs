using System;
using UnityEngine;

public class IAPUILockButton : MonoBehaviour
{
    private void DoTouch() { throw new NotImplementedException("skeleton"); }
}
