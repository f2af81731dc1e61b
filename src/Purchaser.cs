/*
 * Sells the game's in-app products through Unity IAP and applies each one to game state once the
 * store confirms it. One instance survives scene loads. It restores the bought-map flags from
 * PlayerPrefs in Awake and starts store initialization when the scene with build index 1 loads, or
 * when a buy or restore is tried before the store is ready. Button methods pass a cross-store id
 * to InitiatePurchase, and the store answers through ProcessPurchase or OnPurchaseFailed. Both of
 * these lead to AddProduct, which grants the product through the game's singleton managers and
 * saves.
 */
#region Importing Section

using UnityEngine;
using System;

#region Purchasing Imports

using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

#endregion

#region Easy Save Imports

#endregion
#endregion
/// <summary>
/// Passed as the listener in InitializePurchaser, so Unity IAP calls OnInitialized,
/// OnInitializeFailed, ProcessPurchase and OnPurchaseFailed on this object.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{

    /// <summary>
    /// Set by the first instance to reach Awake, and later copies destroy themselves.
    /// </summary>
    public static Purchaser Instance;
    /// <summary>
    /// Both references stay null until OnInitialized runs, and IsInitialized, LocalizedPrize,
    /// InitiatePurchase and RestorePurchases depend on them.
    /// </summary>
    private IStoreController controller;
    private IExtensionProvider extensions;

    bool ShouldLogIAP;

    #region Product Names Section


    /// <summary>
    /// One flag per map slot, where 1 means bought. Indices 0 to 7 match MapPurchase to
    /// MapPurchase7, and index 8 is the special map. Awake replaces this array with the saved one.
    /// </summary>
    public int[] purchasedMaps = new int[9];

    /// <summary>
    /// These are the cross-store ids. ProcessPurchase hands AddProduct this id rather than the
    /// store one, and AddProduct compares it ordinally and case-sensitively, so each string must
    /// match exactly.
    /// </summary>
    private static string mapPurchase_product = "MapPurchase";
    private static string mapPurchase1_product = "MapPurchase1";
    private static string mapPurchase2_product = "MapPurchase2";
    private static string mapPurchase3_product = "MapPurchase3";
    private static string mapPurchase4_product = "MapPurchase4";
    private static string mapPurchase5_product = "MapPurchase5";
    private static string mapPurchase6_product = "MapPurchase6";
    private static string mapPurchase7_product = "MapPurchase7";
    private static string bonusWithoutReset_product = "Bonus_Without_Reset";
    private static string removeBanner_product = "RemoveBanner";
    private static string specialMap_product = "SpecialMapPurchase";
    private static string resPoints_product = "resPointsPurchase";
    private static string tools20_product = "tools20_product";
    private static string tools50_product = "tools50_product";


    /// <summary>
    /// App Store ids, each paired with the cross-store id of the same name in InitializePurchaser.
    /// </summary>
    private static string mapPurchase_product_Apple = "mappurchase";
    private static string mapPurchase1_product_Apple = "mappurchase1";
    private static string mapPurchase2_product_Apple = "mappurchase2";
    private static string mapPurchase3_product_Apple = "mappurchase3";
    private static string mapPurchase4_product_Apple = "mappurchase4";
    private static string mapPurchase5_product_Apple = "mappurchase5";
    private static string mapPurchase6_product_Apple = "mappurchase6";
    private static string mapPurchase7_product_Apple = "mappurchase7";
    private static string bonusWithoutReset_product_Apple = "bonuswithoutreset";
    private static string removeBanner_product_Apple = "removebanner";
    private static string specialMap_product_Apple = "specialmappurchase";
    private static string resPoints_product_Apple = "purchaserespoints";
    private static string tools20_product_Apple = "tools20_product";
    private static string tools50_product_Apple = "tools50_product";



    /// <summary>
    /// Google Play ids. They match the Apple ones now, but each list is passed on its own in
    /// InitializePurchaser, so changing one store's id touches only that store's line.
    /// </summary>
    private static string mapPurchase_product_GooglePlay = "mappurchase";
    private static string mapPurchase1_product_GooglePlay = "mappurchase1";
    private static string mapPurchase2_product_GooglePlay = "mappurchase2";
    private static string mapPurchase3_product_GooglePlay = "mappurchase3";
    private static string mapPurchase4_product_GooglePlay = "mappurchase4";
    private static string mapPurchase5_product_GooglePlay = "mappurchase5";
    private static string mapPurchase6_product_GooglePlay = "mappurchase6";
    private static string mapPurchase7_product_GooglePlay = "mappurchase7";
    private static string bonusWithoutReset_product_GooglePlay = "bonuswithoutreset";
    private static string removeBanner_product_GooglePlay = "removebanner";
    private static string specialMap_product_GooglePlay = "specialmappurchase";
    private static string resPoints_product_GooglePlay = "purchaserespoints";
    private static string tools20_product_GooglePlay = "tools20_product";
    private static string tools50_product_GooglePlay = "tools50_product";
    #endregion

    #region Initialization Section
    /// <summary>
    /// This turns true only after the asynchronous OnInitialized callback, never right when
    /// InitializePurchaser returns.
    /// </summary>
    public bool IsInitialized
    {
        get
        {
            // Only say we are initialized if both the Purchasing references are set.
            return controller != null && extensions != null;
        }
    }

    /// <summary>
    /// Returns the store's formatted price for a cross-store id, or an empty string while the store
    /// is not ready, so price labels stay blank until initialization finishes.
    /// </summary>
    public string LocalizedPrize(string productId)
    {
        if (IsInitialized)
        {
            // Lookup the price of the product.
            return controller.products.WithID(productId).metadata.localizedPriceString;
        }
        else
        {
            return string.Empty;
        }
    }



    void Awake()
    {
        // A duplicate created by reloading a scene destroys its own GameObject and returns before
        // it loads data or subscribes to scene events.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        // A missing saved value, or one shorter than nine entries, is replaced with nine zeros,
        // which means no map counts as bought.
        purchasedMaps = PrefsSerializer.Serializer.LoadfromPlayerPrefs<int[]>("maps");
        if (purchasedMaps == null || purchasedMaps.Length < 9)
        {
            Debug.Log("purchased maps load error");
            purchasedMaps = new int[9];
        }

        // Unless the store is already up, initialization waits for SceneManager_SceneLoaded
        // instead of starting here.
        if (IsInitialized)
        {
            return;
        }
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += SceneManager_SceneLoaded;
    }

    private void SceneManager_SceneLoaded(UnityEngine.SceneManagement.Scene arg0, UnityEngine.SceneManagement.LoadSceneMode arg1)
    {
        // Initialization starts only when the scene at build index 1 loads. Loading it again after
        // success does nothing because IsInitialized is then true.
        if (arg0.buildIndex == 1)
        {
            if (!IsInitialized)
                InitializePurchaser();
        }
    }

    /// <summary>
    /// Registers each sellable product with its type and per-store ids, then hands the
    /// configuration to Unity IAP. The result arrives later in OnInitialized or OnInitializeFailed.
    /// Repeated buy taps before that can call this again, since InitiatePurchase calls it whenever
    /// the store is not ready.
    /// </summary>
    public void InitializePurchaser()
    {
        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        //Add Products that will be purchasable and indicate its type.
        builder.AddProduct(mapPurchase_product, ProductType.NonConsumable, new IDs()
                        {
                            { mapPurchase_product_Apple, AppleAppStore.Name },
                            { mapPurchase_product_GooglePlay, GooglePlay.Name },
                        });

        // Map products are NonConsumable, so the store ties them to the account and they can be
        // restored. The Consumable ones below can be bought any number of times.
        builder.AddProduct(mapPurchase1_product, ProductType.NonConsumable, new IDs()
        {
                            { mapPurchase1_product_Apple, AppleAppStore.Name },
                            { mapPurchase1_product_GooglePlay, GooglePlay.Name },
        });

        builder.AddProduct(mapPurchase2_product, ProductType.NonConsumable, new IDs()
        {
                            { mapPurchase2_product_Apple, AppleAppStore.Name },
                            { mapPurchase2_product_GooglePlay, GooglePlay.Name },
        });

        builder.AddProduct(mapPurchase3_product, ProductType.NonConsumable, new IDs()
        {
                            { mapPurchase3_product_Apple, AppleAppStore.Name },
                            { mapPurchase3_product_GooglePlay, GooglePlay.Name },
        });

        builder.AddProduct(mapPurchase4_product, ProductType.NonConsumable, new IDs()
        {
                            { mapPurchase4_product_Apple, AppleAppStore.Name },
                            { mapPurchase4_product_GooglePlay, GooglePlay.Name },
        });

        builder.AddProduct(mapPurchase5_product, ProductType.NonConsumable, new IDs()
        {
                            { mapPurchase5_product_Apple, AppleAppStore.Name },
                            { mapPurchase5_product_GooglePlay, GooglePlay.Name },
        });

        builder.AddProduct(mapPurchase6_product, ProductType.NonConsumable, new IDs()
        {
                            { mapPurchase6_product_Apple, AppleAppStore.Name },
                            { mapPurchase6_product_GooglePlay, GooglePlay.Name },
        });
        builder.AddProduct(mapPurchase7_product, ProductType.NonConsumable, new IDs()
        {
                            { mapPurchase7_product_Apple, AppleAppStore.Name },
                            { mapPurchase7_product_GooglePlay, GooglePlay.Name },
        });
        builder.AddProduct(bonusWithoutReset_product, ProductType.Consumable, new IDs()
        {
                            { bonusWithoutReset_product_Apple, AppleAppStore.Name },
                            { bonusWithoutReset_product_GooglePlay, GooglePlay.Name },
        });

        builder.AddProduct(removeBanner_product, ProductType.NonConsumable, new IDs()
        {
                            { removeBanner_product_Apple, AppleAppStore.Name },
                            { removeBanner_product_GooglePlay, GooglePlay.Name },
        });
        builder.AddProduct(specialMap_product, ProductType.NonConsumable, new IDs()
        {
                            { specialMap_product_Apple, AppleAppStore.Name },
                            { specialMap_product_GooglePlay, GooglePlay.Name },
        });

        // Research points and both tool packs are Consumable, so each purchase adds to the
        // player's stock again.
        builder.AddProduct(resPoints_product, ProductType.Consumable, new IDs()
        {
                            { resPoints_product_Apple, AppleAppStore.Name },
                            { resPoints_product_GooglePlay, GooglePlay.Name },
        });
        builder.AddProduct(tools20_product, ProductType.Consumable, new IDs()
        {
                            { tools20_product_Apple, AppleAppStore.Name },
                            { tools20_product_GooglePlay, GooglePlay.Name },
        });
        builder.AddProduct(tools50_product, ProductType.Consumable, new IDs()
        {
                            { tools50_product_Apple, AppleAppStore.Name },
                            { tools50_product_GooglePlay, GooglePlay.Name },
        });

        UnityPurchasing.Initialize(this, builder);
    }


    #endregion

    #region Validation Section

    /// <summary>
    /// Nothing is stored on failure, so controller stays null and the next InitiatePurchase or
    /// RestorePurchases call tries to initialize again.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    /// <summary>
    /// Called for each confirmed purchase, including restored ones. Once AddProduct returns, the
    /// transaction is reported Complete, so the store does not deliver it again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("store id" + e.purchasedProduct.definition.storeSpecificId);
        AddProduct(e.purchasedProduct.definition.id, e.purchasedProduct.transactionID);
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Only a DuplicateTransaction failure is acted on, and it grants the product as if it had been
    /// bought. Every other reason, such as a cancelled purchase, is ignored.
    /// </summary>
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        if (p == PurchaseFailureReason.DuplicateTransaction)
        {
            ShouldLogIAP = false;
            AddProduct(i.definition.id, i.transactionID);
        }
    }



    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
    }

    #endregion

    #region Buy and Restore Purchase Section

    /// <summary>
    /// When the store is not ready, this only starts initialization and returns. The purchase is
    /// not queued, so the player must press again after OnInitialized has run.
    /// </summary>
    public void InitiatePurchase(string productId)
    {
        if (!IsInitialized)
        {
            InitializePurchaser();

            return;
        }

        ShouldLogIAP = true;
        controller.InitiatePurchase(productId);
    }



    /// <summary>
    /// Restores purchase for iOS platforms.
    /// </summary>
    public void RestorePurchases()
    {
        // Same rule as InitiatePurchase: on an uninitialized store this call restores nothing.
        if (!IsInitialized)
        {
            InitializePurchaser();
            return;
        }

        ShouldLogIAP = false;

        // Unity IAP delivers restored transactions to ProcessPurchase, and this callback ignores
        // its result.
        extensions.GetExtension<IAppleExtensions>().RestoreTransactions((result) =>
        {
        });
    }
    #endregion

    #region Add Product By ID Section

    /// <summary>
    /// Grants one product, looked up by cross-store id, then saves. The branches write through
    /// MapUnlockSystem, SavingScript, GameData and other singletons, so those must exist whenever a
    /// purchase arrives, including ones replayed at startup.
    /// </summary>
    private void AddProduct(string productId, string transactionID)
    {
        // If the transaction id does not begin with "GPA." (ordinal, case-sensitive), nothing is
        // granted. The HackedIAPPanel is shown if one exists, and the method returns.
        if (!transactionID.StartsWith("GPA.", StringComparison.Ordinal))
        {
            if (HackedIAPPanel.Instance != null)
            {
                HackedIAPPanel.Instance.ShowPanel();
            }
            return;
        }
        // Map branches 0 to 7 follow one pattern. Each marks the same index in
        // MapUnlockSystem.unlockedAreas and purchasedMaps, closes the unlock panel, refreshes the
        // areas, then saves the map state and the game data.
        if (String.Equals(productId, mapPurchase_product, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", productId));
            MapUnlockSystem.Instance.unlockedAreas[0] = 1;
            purchasedMaps[0] = 1;// SPecial PlayerPrefs for unlocked Map.

            MapUnlockSystem.Instance.ExitUnlockAreaPanel();
            MapUnlockSystem.Instance.CheckUnlockedAreas();
            MapUnlockSystem.Instance.Save();
            SavingScript.Instance.SaveAllData(false);
        }

        else if (String.Equals(productId, mapPurchase1_product, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", productId));
            MapUnlockSystem.Instance.unlockedAreas[1] = 1;
            purchasedMaps[1] = 1;// SPecial PlayerPrefs for unlocked Map.

            MapUnlockSystem.Instance.ExitUnlockAreaPanel();
            MapUnlockSystem.Instance.CheckUnlockedAreas();
            MapUnlockSystem.Instance.Save();
            SavingScript.Instance.SaveAllData(false);
        }


        else if (String.Equals(productId, mapPurchase2_product, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", productId));
            MapUnlockSystem.Instance.unlockedAreas[2] = 1;
            purchasedMaps[2] = 1;// SPecial PlayerPrefs for unlocked Map.

            MapUnlockSystem.Instance.ExitUnlockAreaPanel();
            MapUnlockSystem.Instance.CheckUnlockedAreas();
            MapUnlockSystem.Instance.Save();
            SavingScript.Instance.SaveAllData(false);
        }

        else if (String.Equals(productId, mapPurchase3_product, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", productId));
            MapUnlockSystem.Instance.unlockedAreas[3] = 1;
            purchasedMaps[3] = 1;// SPecial PlayerPrefs for unlocked Map.
            MapUnlockSystem.Instance.ExitUnlockAreaPanel();
            MapUnlockSystem.Instance.CheckUnlockedAreas();
            MapUnlockSystem.Instance.Save();
            SavingScript.Instance.SaveAllData(false);
        }


        else if (String.Equals(productId, mapPurchase4_product, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", productId));
            MapUnlockSystem.Instance.unlockedAreas[4] = 1;
            purchasedMaps[4] = 1;// SPecial PlayerPrefs for unlocked Map.

            MapUnlockSystem.Instance.ExitUnlockAreaPanel();
            MapUnlockSystem.Instance.CheckUnlockedAreas();
            MapUnlockSystem.Instance.Save();
            SavingScript.Instance.SaveAllData(false);
        }

        else if (String.Equals(productId, mapPurchase5_product, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", productId));

            MapUnlockSystem.Instance.unlockedAreas[5] = 1;
            purchasedMaps[5] = 1;// SPecial PlayerPrefs for unlocked Map.
            MapUnlockSystem.Instance.ExitUnlockAreaPanel();
            MapUnlockSystem.Instance.CheckUnlockedAreas();
            MapUnlockSystem.Instance.Save();
            SavingScript.Instance.SaveAllData(false);
        }


        else if (String.Equals(productId, mapPurchase6_product, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", productId));
            MapUnlockSystem.Instance.unlockedAreas[6] = 1;
            purchasedMaps[6] = 1;// SPecial PlayerPrefs for unlocked Map.

            MapUnlockSystem.Instance.ExitUnlockAreaPanel();
            MapUnlockSystem.Instance.CheckUnlockedAreas();
            MapUnlockSystem.Instance.Save();
            SavingScript.Instance.SaveAllData(false);
        }



        else if (String.Equals(productId, mapPurchase7_product, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", productId));
            MapUnlockSystem.Instance.unlockedAreas[7] = 1;
            purchasedMaps[7] = 1;// SPecial PlayerPrefs for unlocked Map.

            MapUnlockSystem.Instance.ExitUnlockAreaPanel();
            MapUnlockSystem.Instance.CheckUnlockedAreas();
            MapUnlockSystem.Instance.Save();
            SavingScript.Instance.SaveAllData(false);
        }





        else if (String.Equals(productId, bonusWithoutReset_product, StringComparison.Ordinal))
        {
            // Each purchase clears the pending-offer flag and adds one to offersInt, so buying
            // twice takes offersInt from 3 to 5.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", productId));
            Octopus.Instance.haveNewOffer = false;
            GameData.data.offersInt++;
            SavingScript.Instance.SaveAllData(false);
            return;
        }

        else if (String.Equals(productId, removeBanner_product, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", productId));
            // The flag goes into the saved game data, and HideBanner removes the banner on screen
            // now.
            GameData.data.bannerShow = false;
            AdsManager.Instance.HideBanner();
            SavingScript.Instance.SaveAllData(false);
        }

        else if (String.Equals(productId, specialMap_product, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", productId));
            // The special map uses slot 8, the last one, which relies on Awake ensuring nine
            // entries. It closes the special-area panel instead of the unlock-area panel.
            MapUnlockSystem.Instance.unlockedAreas[8] = 1;
            purchasedMaps[8] = 1;
            MapUnlockSystem.Instance.CheckUnlockedAreas();
            MapUnlockSystem.Instance.ExitSpecialAreaPanel();
            MapUnlockSystem.Instance.Save();
            SavingScript.Instance.SaveAllData(false);
        }
        else if (String.Equals(productId, resPoints_product, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", productId));
            // The amount is read from ResearchGUI.resPointsIAP when the grant happens, and the
            // research text is refreshed so the new total shows at once.
            StatsManager.Instance.researchPoints += ResearchGUI.Instance.resPointsIAP;
            Reactor.GUI.Instance.UpdateTexts("ResearchText");
            SavingScript.Instance.SaveAllData(false);
        }
        else if (String.Equals(productId, tools20_product, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", productId));
            // Each pack grants equal numbers of axes and dynamites: 20 of each here and 50 in the
            // next branch.
            RemoveObstaclesWindow.Instance.AddAxes(20);
            RemoveObstaclesWindow.Instance.AddDynamites(20);
            SavingScript.Instance.SaveAllData(false);
        }
        else if (String.Equals(productId, tools50_product, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", productId));
            RemoveObstaclesWindow.Instance.AddAxes(50);
            RemoveObstaclesWindow.Instance.AddDynamites(50);
            SavingScript.Instance.SaveAllData(false);
        }

        else
        {
            // An id registered in InitializePurchaser but missing here ends up in this branch.
            // ProcessPurchase still reports it Complete, yet nothing is granted.
            Debug.LogError(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", productId));
        }
    }
    #endregion

    #region Buttons Section

    //Buttun for Map Purchase
    int myMapNumber = -1;

    /// <summary>
    /// Maps 0 to 7 each have their own product. Any other number starts no purchase, including 8,
    /// since the special map goes through Buy_SpecialMap.
    /// </summary>
    public void Buy_MapPurchase(int mapNumber)
    {
        myMapNumber = mapNumber;
        switch (myMapNumber)
        {
            case 0:
                InitiatePurchase(mapPurchase_product);
                break;

            case 1:
                InitiatePurchase(mapPurchase1_product);
                break;

            case 2:
                InitiatePurchase(mapPurchase2_product);
                break;

            case 3:
                InitiatePurchase(mapPurchase3_product);
                break;

            case 4:
                InitiatePurchase(mapPurchase4_product);
                break;

            case 5:
                InitiatePurchase(mapPurchase5_product);
                break;

            case 6:
                InitiatePurchase(mapPurchase6_product);
                break;

            case 7:
                InitiatePurchase(mapPurchase7_product);
                break;
        }
    }

    //Buttun for Bonus Without Reset Purchase
    public void Buy_BonusWithoutReset()
    {

        // Each Buy_ method only starts the purchase, and AddProduct applies the reward once the
        // store confirms it.
        InitiatePurchase(bonusWithoutReset_product);
    }
    //Buttun for Remove Banner Purchase
    public void Buy_RemoveBanner()
    {

        InitiatePurchase(removeBanner_product);
    }
    //Buttun for SpecialMap Purchase
    public void Buy_SpecialMap()
    {

        InitiatePurchase(specialMap_product);
    }
    //Buttun for Research points
    public void Buy_ResearchPoints()
    {

        InitiatePurchase(resPoints_product);
    }


    //Buttun 20 instant use tools
    public void BuyTools20()
    {

        // The pack size is set in AddProduct, where tools20_product grants 20 axes and 20
        // dynamites.
        InitiatePurchase(tools20_product);
    }

    //Buttun 50 instant use tools
    public void BuyTools50()
    {

        InitiatePurchase(tools50_product);
    }
    #endregion
}
