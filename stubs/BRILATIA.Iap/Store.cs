// Billing stand-in for the in-app purchase service (BRILATIA.Iap): no store is reached and nothing
// is charged. Every purchase ends unpaid; only a test's own call to PayNext makes the next one
// answer paid.
using UnityEngine;

namespace BRILATIA.Iap
{
    public static class Store
    {
        static int paidAnswers;

        /// <summary>For tests only: the next purchase answers paid.</summary>
        public static void PayNext()
        {
            paidAnswers++;
        }

        /// <summary>Asks for the product and calls onFinished with its id and whether it was paid.</summary>
        public static void Purchase(string productId, System.Action<string, bool> onFinished)
        {
            bool paid = paidAnswers > 0;
            if (paid) paidAnswers--;
            Debug.Log("Store: " + productId + (paid ? " paid" : " not paid"));
            onFinished(productId, paid);
        }
    }
}
