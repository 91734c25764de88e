/*
 * Wraps Unity IAP for a fixed set of premium passes. It registers subscription and non-consumable
 * product ids, starts the store, and keeps a saved set of unlocked ids that IsSubscribe reads.
 * Purchases start in Buy, which records a pending Payment; the store then calls ProcessPurchase or
 * OnPurchaseFailed, and both find that Payment again by product id. On Android, receipts found at
 * start-up and each new purchase go to a Google Play subscription verificator, whose per-id result
 * map unlocks or locks every premium id and raises the matching events. Calls that need the store
 * return null or fail until OnInitialized has stored the controller and set the status to
 * Initialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrumsScripts.Common;
using DrumsScripts.Config;
using DrumsScripts.Devices;
using DrumsScripts.Event;
using DrumsScripts.Store.Android;
using JetBrains.Annotations;
using BRAROTIA.GameEvent;
using UnityEngine;
using UnityEngine.Purchasing;

namespace DrumsScripts.Store
{
    /// <summary>
    /// Acts as both the app-facing InAppManager and the IStoreListener that Unity IAP calls back,
    /// so the public methods and the store callbacks share one pending-payment list and one status.
    /// </summary>
    public class InAppManagerImpl : InAppManager, IStoreListener
    {

        private const string EndDevAppId = "YOUR_DEV_APP_ID";
        private const string EndDevAppKey = "YOUR_DEV_APP_KEY";
        /// <summary>
        /// Only the production id and key pair reaches the verificator built in
        /// CreateBrarotiaGooglePlaySubscriptionVerificator.
        /// </summary>
        private const string EndProdAppId = "YOUR_PROD_APP_ID";
        private const string EndProdAppKey = "YOUR_PROD_APP_KEY";

        /// <summary>
        /// Holds payments started through Buy. ProcessPurchase and OnPurchaseFailed look entries up
        /// here by product id and take the earliest match.
        /// </summary>
        private readonly List<Payment> _userProcessingPayments;

        /// <summary>
        /// These lists are static but are filled by each instance's Initialize, so creating a
        /// second manager replaces the lists the first one sees. The union list decides which ids
        /// IsSubscribe and the lock/unlock passes cover.
        /// </summary>
        private static List<string> _premiumSubscriptionPassIds;
        private static List<string> _premiumNonConsumablePassIds;
        private static List<string> _allPremiumPassIds;

        private IStoreController _controller;
        private IExtensionProvider _extensions;
        private Coroutine _scheduleIndirectPaymentsProcessingRoutine;
        private readonly MonoBehaviour _monoBehaviour;
        private readonly InAppStorage _storage;
        private readonly EventManager _eventManager;
        private readonly DeviceManager _deviceManager;
        private readonly ConfigStorage _configStoragePersistent;
        /// <summary>
        /// Starts as Initializing and only the store's initialization callbacks change it, to
        /// Initialized or Error.
        /// </summary>
        private InAppManagerStatus _status;

        public InAppManagerImpl(MonoBehaviour monoBehaviour, EventManager eventManager, DeviceManager deviceManager,
            ConfigStorage configStoragePersistent)
        {
            Precondition.CheckNotNull(eventManager);
            Precondition.CheckNotNull(monoBehaviour);
            Precondition.CheckNotNull(deviceManager);
            Precondition.CheckNotNull(configStoragePersistent);

            _eventManager = eventManager;
            _monoBehaviour = monoBehaviour;
            _deviceManager = deviceManager;
            _configStoragePersistent = configStoragePersistent;

            // Unlocked ids come from saved storage, so IsSubscribe can answer from the last known
            // state before the store finishes initializing.
            _storage = InAppStorage.LoadFromFile();
            _userProcessingPayments = new List<Payment>();

            _status = InAppManagerStatus.Initializing;

            // Runs last because UnityPurchasing.Initialize hands this object to the store, and its
            // callbacks use the fields assigned above.
            Initialize();
        }

        private void Initialize()
        {
            var deviceTarget = _deviceManager.GetDeviceTarget();
            // These seven literal ids repeat the first seven product definitions below. An id
            // added in only one place is either never registered with the store or makes
            // GetProductTypeFromSku throw when its receipt arrives.
            _premiumSubscriptionPassIds = new List<string>()
            {
                "googleplay.com.brarotia.drum.weeklypremiumsub",
                "googleplay.com.brarotia.drum.annuallypremiumsub",
                "googleplay.com.brarotia.drum.weeklypremiumsub.extendedfreetrial1",
                "googleplay.com.brarotia.drum.weeklypremiumsub.extendedfreetrial2",
                "googleplay.com.brarotia.drum.weeklypremiumsub.3",
                "googleplay.com.brarotia.drum.weeklypremiumsub.extendedfreetrial1.3",
                "googleplay.com.brarotia.drum.weeklypremiumsub.extendedfreetrial2.3"
            };
            // Subscription ids returned for the current device target are appended, so
            // GetProductTypeFromSku and GetSubscriptionDetails treat them as subscriptions.
            _premiumSubscriptionPassIds.AddRange(InAppConst.GetSubscriptionAbTestSkus(deviceTarget));

            _premiumNonConsumablePassIds = new List<string>();
            _premiumNonConsumablePassIds.AddRange(InAppConst.GetNonConsumableAbTestSkus(deviceTarget));

            _allPremiumPassIds = new List<string>();
            _allPremiumPassIds.AddRange(_premiumSubscriptionPassIds);
            _allPremiumPassIds.AddRange(_premiumNonConsumablePassIds);

            // The controller knows only the products registered here. Any of them whose receipt or
            // purchase reaches the store callbacks must also be in one of the lists above.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            builder.AddProducts(new[]
            {
                new ProductDefinition("googleplay.com.brarotia.drum.weeklypremiumsub", ProductType.Subscription),
                new ProductDefinition("googleplay.com.brarotia.drum.annuallypremiumsub", ProductType.Subscription),
                new ProductDefinition(
                    "googleplay.com.brarotia.drum.weeklypremiumsub.extendedfreetrial1",
                    ProductType.Subscription),
                new ProductDefinition(
                    "googleplay.com.brarotia.drum.weeklypremiumsub.extendedfreetrial2",
                    ProductType.Subscription),
                new ProductDefinition(
                    "googleplay.com.brarotia.drum.weeklypremiumsub.3",
                    ProductType.Subscription),
                new ProductDefinition(
                    "googleplay.com.brarotia.drum.weeklypremiumsub.extendedfreetrial1.3",
                    ProductType.Subscription),
                new ProductDefinition(
                    "googleplay.com.brarotia.drum.weeklypremiumsub.extendedfreetrial2.3",
                    ProductType.Subscription),
                // A/B tests skus.
                new ProductDefinition(
                    InAppConst.GetInAppVariationSku("subscription.weekly.07.04.99", deviceTarget),
                    ProductType.Subscription),
                new ProductDefinition(
                    InAppConst.GetInAppVariationSku("subscription.weekly.07.07.99", deviceTarget),
                    ProductType.Subscription),
                new ProductDefinition(
                    InAppConst.GetInAppVariationSku("subscription.weekly.07.09.99", deviceTarget),
                    ProductType.Subscription),
                new ProductDefinition(
                    InAppConst.GetInAppVariationSku("subscription.monthly.07.19.99", deviceTarget),
                    ProductType.Subscription),
                new ProductDefinition(
                    InAppConst.GetInAppVariationSku("subscription.monthly.07.29.99", deviceTarget),
                    ProductType.Subscription),
                new ProductDefinition(
                    InAppConst.GetInAppVariationSku("subscription.monthly.07.39.99", deviceTarget),
                    ProductType.Subscription),
                new ProductDefinition(
                    InAppConst.GetInAppVariationSku("subscription.annually.07.49.99", deviceTarget),
                    ProductType.Subscription),
                new ProductDefinition(
                    InAppConst.GetInAppVariationSku("subscription.annually.07.79.99", deviceTarget),
                    ProductType.Subscription),
                new ProductDefinition(
                    InAppConst.GetInAppVariationSku("subscription.monthly.00.12.99", deviceTarget),
                    ProductType.Subscription),
                new ProductDefinition(
                    InAppConst.GetInAppVariationSku("subscription.biannually.00.39.99", deviceTarget),
                    ProductType.Subscription),
                new ProductDefinition(
                    InAppConst.GetInAppVariationSku("nonconsumable.00.49.99", deviceTarget),
                    ProductType.NonConsumable)
            });

            // Store initialization finishes later, in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        #region InApp

        public event OnInAppsUnlocked OnInAppsUnlockedDelegate;
        public event OnInAppsLocked OnInAppsLockedDelegate;
        public event OnInAppInitialized OnInAppInitializedDelegate;
        
        public InAppManagerStatus GetStatus()
        {
            return _status;
        }

        public bool IsSubscribe()
        {
            // True when any saved unlocked id is a premium pass id or the persistent user config
            // flag is set. For example, a saved weekly subscription id makes it true even before
            // the store is ready.
            return _storage.UnlockedIaPs.Any(c => _allPremiumPassIds.Contains(c)) || _configStoragePersistent.GetUserConfig().Value;
        }

        public void CheckIsConfigValidated()
        {
            // Raises the unlocked event with a null id when the config flag grants access without
            // a store product, so handlers must accept null.
            if(_configStoragePersistent.GetUserConfig().Value && OnInAppsUnlockedDelegate != null)
            {
                OnInAppsUnlockedDelegate(null);
            }
        }

        public Product ProductForId(string id)
        {
            // Returns null until OnInitialized has set both the controller and the Initialized
            // status, and after OnInitializeFailed as well.
            return GetStatus() != InAppManagerStatus.Initialized ? null : _controller.products.WithID(id);
        }

        public SubscriptionDetails GetSubscriptionDetails(string sku)
        {
            // Outside the editor an unknown sku throws. In the editor the product may be null,
            // because the price is built from the sku itself.
            var product = ProductForId(sku);
            var isEditor = _deviceManager.IsEditor();
            if (product == null && !isEditor)
            {
                throw new Exception("No known product for this sku: " + sku);
            }

            var deviceTarget = _deviceManager.GetDeviceTarget();
            var skuPrefix = InAppConst.GetSubscriptionAbTestSkuPrefix(deviceTarget);

            ProductMetadata productMetadata;
            if (isEditor)
            {
                // Strips the prefix length from the sku and reads the price from the remaining
                // dot-separated parts, then builds USD metadata with a "$" suffix. For example,
                // price parts "4" and "99" give 4.99 and "4.99$".
                var skuWithoutPrefix = sku.Substring(skuPrefix.Length);
                var skuWithoutPrefixSplit = skuWithoutPrefix.Split('.');
                var priceString = ExtractEditorPrice(
                    skuWithoutPrefixSplit,
                    _premiumSubscriptionPassIds.Contains(sku)
                );
                var priceDecimal = decimal.Parse(priceString);
                var localizedPriceString = priceString + "$";
                productMetadata = new ProductMetadata(localizedPriceString, string.Empty, string.Empty, "USD",
                    priceDecimal);
            }
            else
            {
                productMetadata = product.metadata;
            }

            var localizedPriceString2 = productMetadata.localizedPriceString;

            // Skus with this prefix carry their terms in dot-separated parts after it; all other
            // skus get a zero trial and Unknown duration.
            if (sku.StartsWith(skuPrefix))
            {
                var skuWithoutPrefix = sku.Substring(skuPrefix.Length);
                var skuWithoutPrefixSplit = skuWithoutPrefix.Split('.');
                // For a listed subscription, part 1 names the period and part 2 is parsed as the
                // trial length in days. An unknown period word or a non-numeric trial throws.
                if (_premiumSubscriptionPassIds.Contains(sku))
                {
                    var duration = skuWithoutPrefixSplit[1];
                    var trialDurationString = skuWithoutPrefixSplit[2];

                    var subscriptionDuration = ParseSubscriptionDuration(duration);
                    var trialDuration = int.Parse(trialDurationString);

                    return new SubscriptionDetails(
                        productLocalizedPrice: localizedPriceString2,
                        trialDurationDays: trialDuration,
                        duration: subscriptionDuration,
                        isoCurrencyCode: productMetadata.isoCurrencyCode,
                        localizedPrice: productMetadata.localizedPrice);
                }

                // For prefixed skus not in the subscription list, part 1 is parsed as an integer
                // and returned as the trial days, with Unknown duration.
                var durationStr = skuWithoutPrefixSplit[1];
                var duration2 = int.Parse(durationStr);
                return new SubscriptionDetails(
                    productLocalizedPrice: localizedPriceString2,
                    trialDurationDays: duration2,
                    duration: SubscriptionDuration.Unknown,
                    isoCurrencyCode: productMetadata.isoCurrencyCode,
                    localizedPrice: productMetadata.localizedPrice
                    );
            }

            return new SubscriptionDetails(
                productLocalizedPrice: localizedPriceString2,
                trialDurationDays: 0,
                duration: SubscriptionDuration.Unknown,
                isoCurrencyCode: productMetadata.isoCurrencyCode,
                localizedPrice: productMetadata.localizedPrice
                );
        }

        public InAppData Buy(string productId, Action<Payment.Result> callback = null)
        {
            // Wraps the id and optional callback in a Payment so the store callbacks can find it
            // again by product id.
            return Buy(new Payment(productId, callback));
        }

        private static SubscriptionDuration ParseSubscriptionDuration(string duration)
        {
            // Accepts exactly these four words, case-sensitive; anything else throws.
            switch (duration)
            {
                case "weekly":
                    return SubscriptionDuration.Weekly;
                case "monthly":
                    return SubscriptionDuration.Monthly;
                case "annually":
                    return SubscriptionDuration.Annually;
                case "biannually":
                    return SubscriptionDuration.Biannually;
                default:
                    throw new Exception("Unknown subscription duration : " + duration);
            }
        }

        [CanBeNull]
        private InAppData Buy(Payment payment)
        {
            // Each early exit reports failure through the Payment with reason Unknown and returns
            // null, so callers must handle a null result as well as the callback. The offline case
            // also shows a popup.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                var popup = new MNPopup("No internet connection", "Connect to internet and try again.");
                popup.AddAction("OK", () => { });
                popup.Show();

                payment.OnFailure(PurchaseFailureReason.Unknown);
                return null;
            }

            if (GetStatus() != InAppManagerStatus.Initialized)
            {
                payment.OnFailure(PurchaseFailureReason.Unknown);
                return null;
            }

            var product = _controller.products.WithID(payment.ProductId);
            if (product == null || !product.availableToPurchase)
            {
                payment.OnFailure(PurchaseFailureReason.Unknown);
                return null;
            }

            // Save User initiated payment
            _userProcessingPayments.Add(payment);

            // The payment is recorded before InitiatePurchase so it is already listed when the
            // store calls back. A purchase with no recorded payment is completed in
            // ProcessPurchase without any unlock.
            _controller.InitiatePurchase(product);

            var metadata = product.metadata;
            // Describes the product as listed, not a finished purchase; the decimal price is
            // narrowed to float.
            var inAppData = new InAppData(payment.ProductId, metadata.isoCurrencyCode, (float) metadata.localizedPrice);
            return inAppData;
        }

        public void Restore(Action<bool> callback)
        {
            if (GetStatus() != InAppManagerStatus.Initialized)
            {
                callback(false);
                return;
            }

            // Passes the callback to the Apple store extension's restore. Before initialization it
            // reports false at once.
            _extensions.GetExtension<IAppleExtensions>().RestoreTransactions(callback);
        }

        #endregion

        #region IStoreListener

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // On Android the unlock state is rebuilt from the receipts the store reports; on other
            // runtimes the state loaded from storage is left as is.
            var runtimeType = _deviceManager.GetRuntimeType();
            if (runtimeType == RuntimeType.Android)
            {
                var allPayloads = new List<GooglePlaySubInfos>();
                // Iterate receipts and verify them
                foreach (var p in controller.products.all)
                {
                    if (string.IsNullOrEmpty(p.receipt))
                        continue;

                    // Every product with a receipt must be in a premium list, because
                    // GetProductTypeFromSku throws otherwise and the exception leaves this
                    // callback before the status is set.
                    var productPayload =
                        GooglePlaySubInfos.GetGooglePlaySubInfosFromJsonString(p.receipt,
                            GetProductTypeFromSku(p.definition.id));
                    allPayloads.Add(productPayload);

                    // Each receipt is reported as a transaction event with its purchase token
                    // before verification answers.
                    SendInAppTransactionEvent(productPayload.Sku, productPayload.PurchaseToken);
                }

                // With receipts, AndroidVerificatorHandler decides every premium id. With none,
                // all premium ids are locked at once, clearing unlocks saved earlier.
                if (allPayloads.Count > 0)
                {
                    var subscriptionVerificator = CreateBrarotiaGooglePlaySubscriptionVerificator(_monoBehaviour);
                    subscriptionVerificator.VerifySubscription(allPayloads, AndroidVerificatorHandler);
                }
                else
                {
                    for (int i = 0; i < _allPremiumPassIds.Count; i++)
                    {
                        var passId = _allPremiumPassIds[i];
                        Lock(passId);
                    }
                }
            }

            // The controller is stored only after the Android pass, so ProductForId and Buy still
            // fail while receipts are being read.
            _controller = controller;
            _extensions = extensions;

            _status = InAppManagerStatus.Initialized;
            if (OnInAppInitializedDelegate != null)
            {
                OnInAppInitializedDelegate();
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Leaves the controller null, so ProductForId returns null and Buy and Restore keep
            // failing.
            _status = InAppManagerStatus.Error;
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            try
            {
                // First throws when no pending payment matches, for example for a purchase not
                // started through Buy. The empty catch turns that into a silent return and also
                // hides any exception from the payment's failure handling.
                var processingPayment = _userProcessingPayments.First(c => i.definition.id == c.ProductId);

                // Remove the processed user payment
                _userProcessingPayments.Remove(processingPayment);

                processingPayment.OnFailure(p);
            }
            catch
            {
                return;
            }
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            var runtimeType = _deviceManager.GetRuntimeType();

            try
            {
                // A purchase with no pending Payment, or a receipt that cannot be parsed or typed,
                // reaches the catch and is returned as Complete.
                var processingPayment = _userProcessingPayments.First(c => e.purchasedProduct.definition.id == c.ProductId);

                switch (runtimeType)
                {
                    case RuntimeType.Android:
                        {
                            var payloadObject =
                                GooglePlaySubInfos.GetGooglePlaySubInfosFromJsonString(e.purchasedProduct.receipt,
                                    GetProductTypeFromSku(e.purchasedProduct.definition.id));
                            // On Android the purchase token from the receipt becomes the
                            // transaction id used for verification and the event. iOS uses the
                            // store transaction id; editor and unsupported runtimes leave it
                            // unset.
                            processingPayment.TransactionId = payloadObject.PurchaseToken;
                            break;
                        }
                    case RuntimeType.Ios:
                        processingPayment.TransactionId = e.purchasedProduct.transactionID;
                        break;
                    case RuntimeType.Editor:
                        break;
                    case RuntimeType.NotSupported:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // Every runtime continues into the Android verification path.
                return ProcessUserInitiatedPurchase(processingPayment);
            }
            catch
            {
                return PurchaseProcessingResult.Complete;
            }
        }

        #endregion

        private PurchaseProcessingResult ProcessUserInitiatedPurchase(Payment payment)
        {
            return ProcessUserInitiatedPurchaseAndroid(payment);
        }

        private void Unlock(string productId)
        {
            // Saves only when the set changes, but raises the unlocked event every time, so
            // handlers can see the same id repeatedly.
            if (!_storage.UnlockedIaPs.Contains(productId))
            {
                _storage.UnlockedIaPs.Add(productId);
                _storage.SaveToFile();
            }

            if (OnInAppsUnlockedDelegate != null)
            {
                OnInAppsUnlockedDelegate(productId);
            }
        }

        private void Lock(string productId)
        {
            // Mirrors Unlock: saves only when the id was present and raises the locked event
            // regardless.
            if (_storage.UnlockedIaPs.Contains(productId))
            {
                _storage.UnlockedIaPs.Remove(productId);
                _storage.SaveToFile();
            }

            if (OnInAppsLockedDelegate != null)
            {
                OnInAppsLockedDelegate(productId);
            }
        }

        private void SendInAppTransactionEvent(string sku, string token)
        {
            // Double braces in the interpolated string are literal braces. For example, sku "a"
            // and token "t" give {"transaction_identifier": "t", "product_identifier": "a"}.
            _eventManager.SendInappTransaction(
                $"{{\"transaction_identifier\": \"{token}\", \"product_identifier\": \"{sku}\"}}");
        }

        private void AndroidVerificatorHandler(Dictionary<string, bool> verificationResult)
        {
            // Decides every premium id from the map: true unlocks, while false or a missing key
            // locks. So verifying one purchase also locks any other premium id that the result
            // leaves out.
            foreach (var passId in _allPremiumPassIds)
            {
                if (verificationResult.ContainsKey(passId) && verificationResult[passId])
                {
                    Unlock(passId);
                }
                else
                {
                    Lock(passId);
                }
            }
        }

        #region Verify Android

        private PurchaseProcessingResult ProcessUserInitiatedPurchaseAndroid(Payment payment)
        {

            // Starts verification and sends the transaction event right away, without waiting for
            // the result.
            VerifyPayment(payment, AndroidVerificatorHandler);
            SendInAppTransactionEvent(payment.ProductId, payment.TransactionId);

            // Pending leaves the transaction open in Unity IAP until ConfirmPendingPurchase is
            // called on the controller for that product.
            return PurchaseProcessingResult.Pending;
        }

        private void VerifyPayment(Payment payment, Action<Dictionary<string, bool>> completion)
        {
            // Builds a one-item payload from the payment's product id, transaction id and product
            // type. An id in neither list throws here, and ProcessPurchase catches it.
            var googlePlaySubInfos = new GooglePlaySubInfos(payment.ProductId, payment.TransactionId, GetProductTypeFromSku(payment.ProductId));
            var allPayloads = new List<GooglePlaySubInfos> { googlePlaySubInfos };

            var subscriptionVerificator = CreateBrarotiaGooglePlaySubscriptionVerificator(_monoBehaviour);
            subscriptionVerificator.VerifySubscription(allPayloads, verificationResults =>
            {
                // Only the entry for this payment's product id drives its success or failure; with
                // no such entry the payment hears nothing. The whole map then goes to completion
                // for the lock/unlock pass.
                foreach (var result in verificationResults)
                {
                    if (!result.Key.Equals(payment.ProductId))
                        continue;

                    if (result.Value)
                    {
                        payment.OnSuccess();
                    }
                    else
                    {
                        payment.OnFailure(PurchaseFailureReason.Unknown);
                    }
                }

                completion(verificationResults);
            });
        }

        #endregion

        private IReceiptValidator Validator()
        {
            var identifier = GameEventSender.Instance().InstallationId;
            return null;
        }

        #region Helpers
        /// <summary>
        /// Takes the price from parts 3 and 4 for subscriptions and from parts 2 and 3 otherwise. A
        /// fraction of "00" returns the whole part unparsed, so "04" stays "04". Otherwise the
        /// whole part is parsed, dropping leading zeros: "04" and "99" give "4.99". Too few parts
        /// or a non-numeric whole part throws.
        /// </summary>
        public static string ExtractEditorPrice(string[] skuWithoutPrefixSplit, bool isSkuSubscription)
        {
            string wholePriceStr;
            string decimalPriceStr;
            if (isSkuSubscription)
            {
                wholePriceStr = skuWithoutPrefixSplit[3];
                decimalPriceStr = skuWithoutPrefixSplit[4];
            }
            else
            {
                wholePriceStr = skuWithoutPrefixSplit[2];
                decimalPriceStr = skuWithoutPrefixSplit[3];
            }

            if (decimalPriceStr.Equals("00"))
            {
                return wholePriceStr;
            }

            var wholePriceInt = int.Parse(wholePriceStr);

            return wholePriceInt + "." + decimalPriceStr;
        }

        #endregion

        /// <summary>
        /// Builds a new verificator on each call from the production id and key, this
        /// installation's id and an empty last argument.
        /// </summary>
        private static BRAROTIAGooglePlaySubscriptionVerificator CreateBrarotiaGooglePlaySubscriptionVerificator(MonoBehaviour monoBehaviour)
        {
            var identifier = GameEventSender.Instance().InstallationId;
            return new BRAROTIAGooglePlaySubscriptionVerificator(
                monoBehaviour,
                EndProdAppId,
                EndProdAppKey,
                identifier,
                string.Empty);
        }

        /// <summary>
        /// The subscription list is checked first, so an id in both lists counts as a subscription.
        /// An id in neither throws; OnInitialized lets that escape, while ProcessPurchase swallows
        /// it.
        /// </summary>
        private ProductType GetProductTypeFromSku(string sku)
        {
            if (_premiumSubscriptionPassIds.Contains(sku))
                return ProductType.Subscription;

            if (_premiumNonConsumablePassIds.Contains(sku))
                return ProductType.NonConsumable;

            throw new ArgumentException($"product {sku} does not belong to any inapp list");
        }

    }
}
