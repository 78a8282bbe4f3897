/*
 * Registers a fixed set of store products with Unity IAP when the component wakes and keeps the
 * controller and extension provider returned on success. Each completed purchase is routed by
 * product id to a PurchaseProcess reward. The static accessor builds a GameObject carrying this
 * component if none exists yet, and that component's Awake then starts store initialisation. Both
 * purchase success and purchase failure end by calling DoRotate.HideRotate.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class AndroidPurchase : MonoBehaviour , IStoreListener{
    /// <summary>
    /// Becomes true only inside OnInitialized, and the code here never sets it back to false.
    /// </summary>
    public static bool initFinish;
    public static AndroidPurchase _instance = null;
    public static AndroidPurchase instance {
        get {
            if (_instance == null) {
                // Adding the component runs Awake, which sets _instance and begins initialisation,
                // so the first access both creates and initialises the store.
                _instance = new GameObject().AddComponent<AndroidPurchase>();
            }
            return _instance;
        }
    }
    private void Awake () {
        // Each Awake overwrites the static reference, so the most recently awakened instance is
        // the one returned.
        _instance = this;
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Eight ids are registered as non-consumable and one as consumable.
        builder.AddProduct("pelvetec_war_ad", ProductType.NonConsumable);
        builder.AddProduct("pelvetec_war_tips1", ProductType.NonConsumable);
        builder.AddProduct("pelvetec_war_tips2", ProductType.NonConsumable);
        builder.AddProduct("pelvetec_war_tips3", ProductType.NonConsumable);
        builder.AddProduct("pelvetec_war_tips4", ProductType.NonConsumable);
        builder.AddProduct("pelvetec_war_tips5", ProductType.NonConsumable);
        builder.AddProduct("pelvetec_war_tips6", ProductType.NonConsumable);
        builder.AddProduct("pelvetec_war_alltips", ProductType.NonConsumable);
        builder.AddProduct("room24_pelvetec_coin20", ProductType.Consumable);
        // Initialisation is asynchronous, so controller and extensions stay null until
        // OnInitialized runs.
        UnityPurchasing.Initialize(this, builder);
    }
    public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
        initFinish = true;
        this.controller = controller;
        this.extensions = extensions;
    }
    public void OnInitializeFailed (InitializationFailureReason error) {
        
    }
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
        Debug.Log("Purchase: " + e.purchasedProduct.definition.id);
        // The switch also has cases for three ids that the builder above does not add. An id that
        // matches no case grants nothing, but the purchase is still marked complete.
        switch (e.purchasedProduct.definition.id) {
            case "pelvetec_war_tips1":
                PurchaseProcess.PurchaseTips(1);
                break;
            case "pelvetec_war_tips2":
                PurchaseProcess.PurchaseTips(2);
                break;
            case "pelvetec_war_tips3":
                Debug.Log("3");
                PurchaseProcess.PurchaseTips(3);
                break;
            case "pelvetec_war_tips4":
                PurchaseProcess.PurchaseTips(4);
                break;
            case "pelvetec_war_tips5":
                PurchaseProcess.PurchaseTips(5);
                break;
            case "pelvetec_war_tips6":
                PurchaseProcess.PurchaseTips(6);
                break;
            case "pelvetec_war_alltips":
                PurchaseProcess.PurchaseAllTips();
                break;
            case "mishi18_pelvetec_unlock":
                PurchaseProcess.PurchaseLevel(2);
                break;
            case "room_18_unlock3":
                PurchaseProcess.PurchaseLevel(3);
                break;
            case "room_18_unlock4":
                PurchaseProcess.PurchaseLevel(4);
                break;
            case "pelvetec_war_ad":
                PurchaseProcess.PurchaseAD();
                break;
            case "room24_pelvetec_coin20":
                PurchaseProcess.PurchaseGold();
                break;
        }
        Debug.Log("Purchase: " + e.purchasedProduct.definition.id);
        DoRotate.HideRotate();
        // The reward is granted synchronously before this return, and returning Complete tells
        // Unity IAP that the purchase has been handled.
        return PurchaseProcessingResult.Complete;
    }
    public void OnPurchaseFailed (Product item, PurchaseFailureReason r) {
        DoRotate.HideRotate();
    }
    /// <summary>
    /// Null until initialisation succeeds.
    /// </summary>
    public IStoreController controller;
    public IExtensionProvider extensions;
}
