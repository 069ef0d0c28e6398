using UnityEngine;
using UnityEngine.Purchasing;
using CyneVik;

/// <summary>
/// Registers the single non-consumable "wolf_white" product with Unity IAP. The store handles are
/// kept once initialization succeeds.
/// </summary>
public class MyIAPManager : IStoreListener
{
    IStoreController controller;  // The Unity Purchasing system.
    IExtensionProvider extensions;   // The store-specific Purchasing subsystems.

    public  MyIAPManager()
    {
        var module = StandardPurchasingModule.Instance();

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);

        // Add "wolf_white" product
        builder.AddProduct("wolf_white", ProductType.NonConsumable, new IDs { { "wolf_white", GooglePlay.Name } });
        // Initialization is asynchronous, so controller and extensions stay null until
        // OnInitialized is called.
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Overall Purchasing system, configured with products for this application.
        this.controller = controller;
        // Store specific subsystem, for accessing device-specific store features.
        this.extensions = extensions;

    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Every purchase is reported Complete at once, so the store treats it as finished and does
        // not deliver it again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
    }
}
