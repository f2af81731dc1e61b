/*
 * Feeds purchase events straight into Purchaser.ProcessPurchase and OnPurchaseFailed, and issues
 * buy calls through Play.Do, to check what each product grants and which map flags are saved. It
 * also covers how declined payments, foreign transaction IDs and unknown products are handled.
 * Product and Paid build a product from an ID and a transaction ID and capture the output of
 * processing it.
 */
using PrefsSerializer;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    static Product Product(string id, string transactionID = "GPA.1234")
    {
        // The ID serves as both the product ID and the store-specific ID, and the metadata is
        // empty.
        return new Product(new ProductDefinition(id, id), new ProductMetadata(""), transactionID);
    }

    static string Paid(string id, string transactionID = "GPA.1234")
    {
        return Play.Capture(() => Purchaser.Instance.ProcessPurchase(new PurchaseEventArgs(Product(id, transactionID))));
    }

    [Fact]
    public void UnpaidPurchasesGrantNothing()
    {
        Play.NewGame();

        // These calls go through the store, whose payment is declined here, so no grant follows
        // any of them.
        string shown = Play.Do("call Purchaser Buy_MapPurchase 3", "call Purchaser BuyTools20", "call Purchaser Buy_ResearchPoints", "call Purchaser RestorePurchases");

        Assert.Contains("payment for MapPurchase3 declined", shown);
        Assert.Equal(0, Purchaser.Instance.purchasedMaps[3]);
        Assert.Equal(0, MapUnlockSystem.Instance.unlockedAreas[3]);
        Assert.Equal(0, RemoveObstaclesWindow.Instance.AxesCount);
        // The balance stays below the research-points purchase amount, so that product was not
        // granted.
        Assert.True(StatsManager.Instance.researchPoints < ResearchGUI.Instance.resPointsIAP);
    }

    [Fact]
    public void PaidMapsUnlockTheirAreaCloseThePanelAndSaveMaps()
    {
        Play.NewGame();

        Paid("MapPurchase3");
        Paid("SpecialMapPurchase");

        Assert.Equal(1, MapUnlockSystem.Instance.unlockedAreas[3]);
        Assert.False(Engine.Find("areaLock3").activeSelf);
        Assert.False(Engine.Find("unlockAreaPanel").activeSelf);
        Assert.Equal(1, MapUnlockSystem.Instance.unlockedAreas[8]);
        Assert.False(Engine.Find("specialAreaPanel").activeSelf);
        // The saved maps array has nine slots, and only slots 3 and 8 are set, from MapPurchase3
        // and SpecialMapPurchase.
        Assert.Equal(new[] { 0, 0, 0, 1, 0, 0, 0, 0, 1 }, Serializer.LoadfromPlayerPrefs<int[]>("maps"));
    }

    [Fact]
    public void PaidConsumablesGrantTheirProduct()
    {
        Play.NewGame();

        Paid("resPointsPurchase");
        Paid("tools20_product");
        Paid("tools50_product");
        Paid("Bonus_Without_Reset");
        Paid("RemoveBanner");

        Assert.Equal(ResearchGUI.Instance.resPointsIAP, StatsManager.Instance.researchPoints);
        // tools20_product and tools50_product together add 20 plus 50, giving 70 axes and 70
        // dynamites.
        Assert.Equal(70, RemoveObstaclesWindow.Instance.AxesCount);
        Assert.Equal(70, RemoveObstaclesWindow.Instance.DynamitesCount);
        Assert.False(Octopus.Instance.haveNewOffer);
        Assert.Equal(1, GameData.data.offersInt);
        Assert.False(GameData.data.bannerShow);
    }

    [Fact]
    public void AForeignTransactionShowsTheHackedPanelAndGrantsNothing()
    {
        Play.NewGame();

        // A transaction ID other than the default one brings up hackedPurchasePanel instead of
        // granting the axes.
        Paid("tools20_product", "12345");

        Assert.True(Engine.Find("hackedPurchasePanel").activeSelf);
        Assert.Equal(0, RemoveObstaclesWindow.Instance.AxesCount);
    }

    [Fact]
    public void ADuplicateTransactionFailureGrants()
    {
        Play.NewGame();

        // A DuplicateTransaction failure still grants the product, which here gives 20 axes for
        // tools20_product.
        Purchaser.Instance.OnPurchaseFailed(Product("tools20_product"), PurchaseFailureReason.DuplicateTransaction);

        Assert.Equal(20, RemoveObstaclesWindow.Instance.AxesCount);
    }

    [Fact]
    public void AnUnknownProductLogsTheFailure()
    {
        Play.NewGame();

        Assert.Contains("ProcessPurchase: FAIL. Unrecognized product: 'gold'", Paid("gold"));
    }

    [Fact]
    public void LocalizedPrizeIsEmptyUntilTheStoreIsUp()
    {
        Play.NewGame();
        // Clearing the engine lets a new Purchaser be built whose store is not yet initialised, so
        // the first price lookup returns an empty string.
        Engine.Clear();
        var purchaser = new GameObject("Purchaser").AddComponent<Purchaser>();

        Assert.Equal("", purchaser.LocalizedPrize("MapPurchase"));
        purchaser.InitializePurchaser();
        Assert.Equal("0,99 €", purchaser.LocalizedPrize("MapPurchase"));
    }
}
