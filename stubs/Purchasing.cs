// Stand-in for Unity's ads result and in-app purchasing: no store is reached, and the store
// always answers unpaid. Only a test's own call to IAPButton.SetStoreAnswerForTest changes that.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }
}

namespace UnityEngine.Purchasing
{
    public class Product
    {
        public readonly string id;

        public Product(string id)
        {
            this.id = id;
        }
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    /// <summary>A button that sells one product and reports to the handlers the scene wires.</summary>
    public class IAPButton : MonoBehaviour
    {
        static PurchaseFailureReason? storeAnswer = PurchaseFailureReason.PaymentDeclined;

        public string productId;
        public Action<Product> onPurchaseComplete;
        public Action<Product, PurchaseFailureReason> onPurchaseFailed;

        /// <summary>For a test only: null makes the store answer paid, else it fails for that reason.</summary>
        public static void SetStoreAnswerForTest(PurchaseFailureReason? answer)
        {
            storeAnswer = answer;
        }

        void Start()
        {
            GetComponent<Button>().onClick.AddListener(Purchase);
        }

        void Purchase()
        {
            var product = new Product(productId);
            if (storeAnswer == null)
            {
                onPurchaseComplete?.Invoke(product);
            }
            else
            {
                onPurchaseFailed?.Invoke(product, storeAnswer.Value);
            }
        }
    }
}
