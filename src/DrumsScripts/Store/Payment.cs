/*
 * One purchase asked for by the user: the product bought, the store's transaction id once known,
 * and the callback told once whether it succeeded.
 */
using System;
using UnityEngine.Purchasing;

namespace DrumsScripts.Store
{
    public class Payment
    {
        public class Result
        {
            public bool IsSuccess { get; private set; }
            public string PurchasedProductId { get; private set; }

            public Result(bool isSuccess, string purchasedProductId)
            {
                IsSuccess = isSuccess;
                PurchasedProductId = purchasedProductId;
            }
        }

        private readonly Action<Result> _callback;

        public string ProductId { get; private set; }
        public string TransactionId { get; set; }

        public Payment(string productId, Action<Result> callback)
        {
            ProductId = productId;
            _callback = callback;
        }

        public void OnSuccess()
        {
            _callback?.Invoke(new Result(true, ProductId));
        }

        public void OnFailure(PurchaseFailureReason reason)
        {
            _callback?.Invoke(new Result(false, null));
        }
    }
}
