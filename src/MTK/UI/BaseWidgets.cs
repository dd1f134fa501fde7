using System;
using UnityEngine;

namespace MTK
{
    public class BaseParentalGateController : MonoBehaviour
    {
        protected bool _isDestroying;
    }

    public class BaseSelectedButtonWidget : MonoBehaviour
    {
        protected virtual void DoAction() { throw new NotImplementedException("skeleton"); }
    }
}
