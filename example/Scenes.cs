// The host's part of the two scenes: the objects, components and inspector values that Unity's scene
// files would hold. Each object is built inactive, filled in, then shown, so Awake runs in this order.
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public static class Scenes
{
    /// <summary>Research button list index b holds this technology (then b + 1 from b12 on).</summary>
    static readonly int[] firstButtonTechs = { 1, 3, 2, 5, 4, 6, 7, 9, 8, 10, 12, 11 };

    /// <summary>Registers both scenes, loads them as the player does and runs the first second.</summary>
    public static void Start()
    {
        // Builders are registered before loading. Scene 0 builds Purchaser before scene 1, and
        // MapUnlockSystem's Start reads Purchaser.Instance.
        Engine.AddScene(0, BuildPurchaserScene);
        Engine.AddScene(1, BuildGameScene);
        // Prices must be in Catalogue before Purchaser sets up its products, because
        // ConfigurationBuilder.AddProduct reads the price at that moment. An id missing here gets
        // an empty price.
        UnityPurchasing.Catalogue["MapPurchase"] = "0,99 €";
        UnityPurchasing.Catalogue["resPointsPurchase"] = "1,99 €";
        SceneManager.LoadScene(0);
        SceneManager.LoadScene(1);
        Engine.Run(1);
    }

    static void BuildPurchaserScene()
    {
        Add<Purchaser>("Purchaser", null);
    }

    static void BuildGameScene()
    {
        // StatsManager comes first because SavingScript's Awake writes loaded totals into
        // StatsManager.Instance, and GUI's Update reads it.
        Add<StatsManager>("StatsManager", s =>
        {
            // The three research center sizes produce 1, 10 and 100 research points.
            s.smallResearchCenter.resPointsProduction = 1;
            s.bigResearchCenter.resPointsProduction = 10;
            s.theBiggestResearchCenter.resPointsProduction = 100;
        });
        Add<Reactor.GUI>("GUI", g =>
        {
            g.moneyText = Label("moneyText", null);
            g.researchText = Label("researchText", null);
            g.messageText = Label("message", null);
            // The message label starts hidden; GUI.ShowMessage shows it for two seconds.
            g.messageText.gameObject.SetActive(false);
        });
        // SavingScript's Awake sets GameData.data, so only components added after this line can
        // read saved data in their Awake.
        Add<SavingScript>("SavingScript", null);
        // The ad service is attached during setup, before Awake, so AdsManager.Start finds ads set
        // when it calls Init.
        Add<AdsManager>("AdsManager", a => a.ads = a.gameObject.AddComponent<LocalAdService>());
        Add<Sound>("Sound", s => s.wrongClip = new AudioClip { name = "wrong" });
        Add<SocialPlatforms>("SocialPlatforms", null);
        Add<CloudSaver>("CloudSaver", null);
        Add<Grid>("Grid", null);
        Add<Octopus>("Octopus", o => o.haveNewOffer = true);
        // The hacked-purchase panel starts hidden; HackedIAPPanel.ShowPanel only ever activates
        // it.
        Add<HackedIAPPanel>("HackedIAPPanel", h => h.panel = Hidden(Panel("hackedPurchasePanel", null)));
        Add<MapUnlockSystem>("MapUnlockSystem", m =>
        {
            // There are nine lock panels, one per entry of MapUnlockSystem.unlockedAreas. Start
            // hides the lock of every area whose purchasedMaps entry is 1.
            m.areaLocks = new GameObject[9];
            for (int i = 0; i < 9; i++) m.areaLocks[i] = Panel("areaLock" + i, null);
            m.unlockAreaPanel = Panel("unlockAreaPanel", null);
            m.specialAreaPanel = Panel("specialAreaPanel", null);
        });

        // The Tesla panel is built with Panel and not with Add, so it is active from the start,
        // and it carries an Animator.
        var teslaPanel = Panel("teslaPanel", null);
        teslaPanel.AddComponent<Animator>();
        var teslaText = Label("teslaPanelText", teslaPanel);
        var notification = Hidden(Panel("teslaNotification", null));
        var notificationButton = notification.AddComponent<Button>();
        // NotifySystem.ShowNotification(RewardedAd) activates this hidden notification. Clicking
        // it calls TeslaPanelShow and then hides the notification again.
        Add<NotifySystem>("NotifySystem", n => n.rewardedAdNotification = notification);
        Add<RewardedAdsController>("RewardedAdsController", r =>
        {
            r.teslaPanel = teslaPanel;
            r.teslaPanelText = teslaText;
            Button("teslaYes", teslaPanel).onClick.AddListener(r.TeslaPanelYes);
            Button("teslaNo", teslaPanel).onClick.AddListener(r.TeslaPanelNo);
            notificationButton.onClick.AddListener(() =>
            {
                r.TeslaPanelShow();
                notification.SetActive(false);
            });
        });

        Add<ResearchGUI>("ResearchGUI", r =>
        {
            // GetFields returns public fields only. Each public TextMeshProUGUI field of
            // ResearchGUI gets its own label, named after the field.
            foreach (var field in typeof(ResearchGUI).GetFields())
                if (field.FieldType == typeof(TextMeshProUGUI)) field.SetValue(r, Label(field.Name, null));
            // There is one done object and one not-done object, and only the done one starts
            // hidden.
            r.researchDone = new UnityEngine.Object[] { Hidden(Panel("researchDone", null)) };
            r.researchNotDone = new UnityEngine.Object[] { Panel("researchNotDone", null) };
            r.newOfferButton = Hidden(Panel("newOfferButton", null));
            r.resPointsIAP = 500;
            r.buttons = new System.Collections.Generic.List<Button>();
            // There are 41 buttons. Indices 0 to 11 follow firstButtonTechs; from index 12 on, the
            // technology is index + 1, so button 12 unlocks tech 13 and button 40 unlocks tech 41.
            // GameData.unlockedTechs has 42 slots, and slot 0 is the root.
            for (int b = 0; b < 41; b++)
            {
                int tech = b < firstButtonTechs.Length ? firstButtonTechs[b] : b + 1;
                var button = Button("tech" + tech, null);
                // button and tech are declared inside the loop body, so each listener captures its
                // own pair rather than the last one. The click marks its button as the current one
                // before UnlockTech runs.
                button.onClick.AddListener(() =>
                {
                    r.SetActualButton(button);
                    r.UnlockTech(tech);
                });
                r.buttons.Add(button);
            }
        });

        // The obstacle window starts hidden and carries HideBannerOnEnable. Its children are
        // parented to it, so they are shown and hidden with it.
        var canvas = Hidden(Panel("obstacleWindow", null));
        canvas.AddComponent<HideBannerOnEnable>();
        Add<RemoveObstaclesWindow>("RemoveObstaclesWindow", w =>
        {
            w.removeObstaclesWindowCanvas = canvas;
            w.iconWindow = Panel("iconWindow", canvas);
            w.iconWindow.AddComponent<Image>();
            w.iconButton = Panel("iconButton", canvas);
            w.iconButton.AddComponent<Image>();
            w.mountainsTitleText = Panel("mountainsTitle", canvas);
            w.treesTitleText = Panel("treesTitle", canvas);
            w.usageTxt = Label("usage", canvas);
            w.axeTimeTxt = Label("axeTime", canvas);
            w.dynamiteTimeTxt = Label("dynamiteTime", canvas);
            w.useTxt = Label("useText", canvas);
            w.axeSprite = new Sprite { name = "axe" };
            w.dynamiteSprite = new Sprite { name = "dynamite" };
            // The UISelectableExtension's press, hold and release events go to the matching
            // OnButtonHold methods. Program's "hold useButton" command presses and releases this
            // same extension.
            var use = Panel("useButton", canvas).AddComponent<OnButtonHold>();
            var hold = use.GetComponent<UISelectableExtension>();
            hold.OnButtonPress.AddListener(use.OnPress);
            hold.OnButtonHold.AddListener(use.OnHold);
            hold.OnButtonRelease.AddListener(use.OnRelease);
            w.useButton = use.GetComponent<Button>();
            // A plain click also calls UseButton, besides the hold events.
            w.useButton.onClick.AddListener(w.UseButton);
            var removeNow = Panel("removeNowWindow", canvas);
            var removeNowButton = Button("removeNowButton", removeNow);
            removeNowButton.onClick.AddListener(w.RemoveNowClick);
            // These fields of RemoveObstaclesWindow are private, so they are written by name
            // through Set.
            Set(w, "_removeNowWindow", removeNow);
            Set(w, "_removeNowButton", removeNowButton);
            Set(w, "_removeNowToolImage", Panel("removeNowTool", removeNow).AddComponent<Image>());
            Set(w, "_freeToolText", Label("freeTool", removeNow));
            Set(w, "_buyMoreWindow", Panel("buyMoreWindow", canvas));
            Button("closeWindow", canvas).onClick.AddListener(w.HideWindow);
        });

        // Tiles sit 32 units apart on y = 0. ObstacleTile.Cell maps x = -32, 0, 32, 64 and 96 to
        // cells 59, 60, 61, 62 and 63, and y to cell 60. obstaclesPos counts each tile's hits at
        // those cells.
        Tile<TreesTile>("trees0", -32, 0);
        Tile<TreesTile>("trees1", 0, 0);
        Tile<TreesTile>("trees2", 32, 0);
        Tile<MountainsTile>("mountains1", 64, 0);
        Tile<MountainsTile>("mountains2", 96, 0);
        Add<ResearchCenterSmall>("researchCenter", null);
        Add<RoadNetwork>("RoadNetwork", null);
    }

    static T Add<T>(string name, Action<T> setup) where T : Component
    {
        var go = new GameObject(name);
        // The object stays inactive while the component is added and set up, so its Awake runs
        // only at SetActive(true) and already sees the fields that setup filled.
        go.SetActive(false);
        var component = go.AddComponent<T>();
        // setup may be null for components with no inspector values.
        setup?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    static void Tile<T>(string name, float x, float y) where T : ObstacleTile
    {
        Add<T>(name, t =>
        {
            t.transform.position = new Vector3(x, y, 0);
            // Each tile gets its own Image as its life bar, and UpdateLifeBar fills it: 0 hits
            // give 1, 2 hits give 0.5.
            t.lifeBar = t.gameObject.AddComponent<Image>();
        });
    }

    static GameObject Panel(string name, GameObject parent)
    {
        var go = new GameObject(name);
        // Without a parent the object sits at the root. Unlike Add, Panel leaves the object active
        // and adds no component.
        if (parent != null) go.transform.SetParent(parent.transform);
        return go;
    }

    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static TextMeshProUGUI Label(string name, GameObject parent)
    {
        return Panel(name, parent).AddComponent<TextMeshProUGUI>();
    }

    static Button Button(string name, GameObject parent)
    {
        return Panel(name, parent).AddComponent<Button>();
    }

    static void Set(object target, string field, object value)
    {
        // Only instance fields that are not public are searched, and private fields of base
        // classes are not found. A wrong name makes GetField return null, and SetValue then
        // throws, which stops the scene build.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
