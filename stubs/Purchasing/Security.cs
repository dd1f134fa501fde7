// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security); it cannot check signatures, so it accepts no receipt.
using System;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public class CrossPlatformValidator
    {
        // No store key is available here to verify a receipt's signature: an unverifiable receipt is refused.
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (string.IsNullOrEmpty(unityIAPReceipt))
                throw new IAPSecurityException("CrossPlatformValidator: empty receipt");
            throw new IAPSecurityException("CrossPlatformValidator: the receipt's signature cannot be verified");
        }
    }
}
