/*
 * Sets up Unity IAP with one product, starts purchases by index and removes ads once a receipt
 * validates. Awake builds the product list and initializes the store only while the shared static
 * controller is null. OnInitialized stores that controller, and OnBtnPurchaseClicked refuses to
 * buy until then. The store passes each purchase to ProcessPurchase, which validates the receipt,
 * records analytics and applies the reward.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class IAPManager : MonoSingleton<IAPManager>, IStoreListener
{
    private static IStoreController storeController;
    /// <summary>
    /// Button indexes map to positions in this array, and index 0 is the ad-removal product.
    /// </summary>
    private static string[] sProductIds;

    private void Awake()
    {
        if(storeController == null)
        {
            sProductIds = new string[]
            {
                "ad_remove"
            };
            InitStore();
        }
    }

    void InitStore()
    {
        // build() 메서드를 이용해 결제 시스템 초기화
        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);

        // 상품 리스트에 상품 ID와 상품 종류, 앱 스토어와 등록한 ID 추가
        builder.AddProduct(sProductIds[0], ProductType.Consumable, new IDs
                {
                    {sProductIds[0],GooglePlay.Name}
                }

            );

        // The ad-removal product is registered as Consumable, with a Google Play ID equal to its
        // product ID. Results arrive in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;

        Debug.Log("결제 기능 초기화 완료");
    }

    void IStoreListener.OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed" + error);
    }

    public void OnBtnPurchaseClicked(int index)
    {      
        if (storeController == null)
        {
            Debug.Log("결제 기능이 초기화되지 않음");
            return;
        }

        if (index < 0 || index >= sProductIds.Length)
        {
            return;
        }

        storeController.InitiatePurchase(sProductIds[index]);
    }


    PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs purchaseEvent)
    {
        bool validPurchase = true;

        // A receipt that fails validation throws IAPSecurityException, which marks the purchase
        // invalid. Every receipt that passes is reported to Analytics.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(),AppleTangle.Data(),
            Application.identifier);

        try
        {
            var result = validator.Validate(purchaseEvent.purchasedProduct.receipt);

            foreach (IPurchaseReceipt receipt in result)
            {
                Analytics.Transaction(receipt.productID,
                    purchaseEvent.purchasedProduct.metadata.localizedPrice,
                    purchaseEvent.purchasedProduct.metadata.isoCurrencyCode,
                    receipt.transactionID,
                    null);
            }
        }
        catch (IAPSecurityException)
        {
            validPurchase = false;
        }

        if (validPurchase)
        {
            Debug.Log("구매 완료");
            if(purchaseEvent.purchasedProduct.definition.id.Equals(sProductIds[0]))
            {
                //광고 없애기
                AdRemove();
            }
        }
        else
        {
            Debug.Log("구매 실패 : 비정상 결제");
        }

        // Complete is returned for valid and invalid purchases alike, so the store treats the
        // transaction as finished either way.
        return PurchaseProcessingResult.Complete;
    }

    void IStoreListener.OnPurchaseFailed(Product i, PurchaseFailureReason error)
    {
        if (!error.Equals(PurchaseFailureReason.UserCancelled))//구매 취소 에러가 아니면
            Debug.Log("구매 실패 : " + error);

    }


    private void AdRemove()
    {
        // Persists the ad-free state, sets the global flag and hides the ad image.
        Global.dataService.SaveAd();
        Global.AdOn = 1;
        UIManager.Instance.adimg.SetActive(false);
    }
}
