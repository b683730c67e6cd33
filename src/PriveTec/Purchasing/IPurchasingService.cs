/*
 * Validation is either synchronous with a bool result, or asynchronous with a parameterless
 * callback that receives no result.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using UnityEngine.Purchasing;

namespace PriveTec.Purchasing
{
    public interface IPurchasingService
    {
        bool Validate();
        void ValidateAsync(System.Action callback);
    }
}
