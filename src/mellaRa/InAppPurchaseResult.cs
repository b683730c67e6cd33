/*
 * The values 0 to 3 follow the same order as Utopia.InAppPurchaseResult.
 */
using UnityEngine;

namespace mellaRa
{ 
    public enum InAppPurchaseResult
    {
        ST_IN_APP_PURCHASE_RESULT_FAILED = 0,
        ST_IN_APP_PURCHASE_RESULT_SUCCEEDED,
        ST_IN_APP_PURCHASE_RESULT_CANCELLED,
        ST_IN_APP_PURCHASE_RESULT_ALREADY_OWNED
    }
}
