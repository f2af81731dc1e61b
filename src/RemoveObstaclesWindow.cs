/*
 * Shows a popup for clearing tree and mountain obstacles from a 120 by 120 grid of cells, spending
 * axes on trees and dynamite on mountains. ShowTreesWindow or ShowMountainsWindow must run first,
 * because it turns the tile's world coordinates into array indices and sets the mode.
 * RemoveObstacle, the counters and the Add methods all read those indices and that mode. Each use
 * raises the cell's count, and the fourth use replaces the tile with grass, adds the cell to the
 * grid map and saves. Tool counts live in PlayerPrefs while cell counts are copied to and from
 * GameData, and when a tool runs out a one-hour coroutine ticks each second and then grants one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using TMPro;
using Reactor;

public class RemoveObstaclesWindow : MonoBehaviour {
    /// <summary>
    /// Set in Awake only when a Purchaser instance exists.
    /// </summary>
    public static RemoveObstaclesWindow Instance;

    //instances, canvases and stuff
    public GameObject removeObstaclesWindowCanvas;
    public GameObject iconWindow;
    public GameObject iconButton;
    public GameObject mountainsTitleText;
    public GameObject treesTitleText;
    public TextMeshProUGUI usageTxt;
    public TextMeshProUGUI axeTimeTxt;
    public TextMeshProUGUI dynamiteTimeTxt;
    public TextMeshProUGUI useTxt;
    public Sprite dynamiteSprite;
    public Sprite axeSprite;
    public Button useButton;
    private Image iconWindowImg;
    private Image iconButtonImg;
    /// <summary>
    /// World position of the selected tile; the grass replacement is spawned at this point.
    /// </summary>
    private Vector2 currentCoordinates;
    private GameObject currentTile;
    /// <summary>
    /// Read by RemoveObstacle, AddAxes, AddDynamites and both counters to decide which tool, timer
    /// and labels to touch.
    /// </summary>
    private bool treesWindow; //true - trees, false - mountains

    //for saving and loading
    private int actualInstPositionX;
    /// <summary>
    /// Array indices of the selected cell, shared between the Show methods and RemoveObstacle; they
    /// keep the values from the last Show call.
    /// </summary>
    private int actualInstPositionY;
    /// <summary>
    /// Seconds left before one free tool is granted; 3600 is one hour, shown as 60:00.
    /// </summary>
    public int dynamiteTimer = 3600;
    public int axeTimer = 3600;
    /// <summary>
    /// Uses applied per cell, indexed by cell offset plus 60, so offsets -60 through 59 fit on each
    /// axis; 4 uses clear an obstacle.
    /// </summary>
    public int[,] obstaclesPos = new int[120, 120];
    [SerializeField]
    private GameObject _removeNowWindow;
    [SerializeField]
    private Button _removeNowButton;
    [SerializeField]
    private Image _removeNowToolImage;
    [SerializeField]
    private TextMeshProUGUI _freeToolText;
    [SerializeField]
    private GameObject _buyMoreWindow;
    /// <summary>
    /// Total uses across all cells, summed in Load and raised by each removal; it gates the
    /// remove-now and buy-more windows.
    /// </summary>
    private int _toolsUsed;

    //Methods
    public int AxesCount {
        // Stored in PlayerPrefs under "axes" with a default of 0, so the count is kept apart from
        // GameData; DynamitesCount works the same under "dynamites".
        get { return PlayerPrefs.GetInt("axes", 0); }
        private set { PlayerPrefs.SetInt("axes", value); }
    }

    public int DynamitesCount {
        get { return PlayerPrefs.GetInt("dynamites", 0); }
        private set { PlayerPrefs.SetInt("dynamites", value); }
    }

    /// <summary>
    /// Public route for adding tools, since the setter is private; the use label is refreshed only
    /// while trees mode is selected.
    /// </summary>
    public void AddAxes(int count) {
        AxesCount += count;

        if(treesWindow) {
            useTxt.text = StatsManager.languageManager.GetTextValue("OBSTACLES_USE") + " (" + AxesCount + ")";
        }
    }

    public void AddDynamites(int count) {
        DynamitesCount += count;

        if(!treesWindow) {
            useTxt.text = StatsManager.languageManager.GetTextValue("OBSTACLES_USE") + " (" + DynamitesCount + ")";
        }
    }

    void Awake() {
        // Without a Purchaser instance the scene at build index 0 is loaded, and the setup below
        // is skipped, leaving Instance unset.
        if(Purchaser.Instance == null) {
            SceneManager.LoadScene(0);
            return;
        }

        Instance = this;

        iconWindowImg = iconWindow.GetComponent<Image>();
        iconButtonImg = iconButton.GetComponent<Image>();
    }

    // Use this for initialization
    void Start() {
        // Load runs before the counters so the grid and _toolsUsed are filled first; a counter
        // whose tool count is already positive does not tick.
        Load();
        StartCoroutine(AxeCounter());
        StartCoroutine(DynamiteCounter());
    }

    /// <summary>
    /// Copies every cell count into GameData; RemoveObstacle calls it each time an obstacle is
    /// cleared.
    /// </summary>
    public void Save() {
        for(int i = 0; i < 120; i++) {
            for(int j = 0; j < 120; j++) {
                GameData.data.obstaclesPositions[i, j] = obstaclesPos[i, j];
            }
        }
    }

    private void Load() {
        for(int i = 0; i < 120; i++) {
            for(int j = 0; j < 120; j++) {
                obstaclesPos[i, j] = GameData.data.obstaclesPositions[i, j];
                // Only positive cells add to _toolsUsed.
                if(obstaclesPos[i, j] > 0)
                    _toolsUsed += obstaclesPos[i, j];
            }
        }
    }

    public void ShowMountainsWindow(Vector2 coordinates, GameObject tile, Vector2 windowPosition) {
        currentCoordinates = coordinates;

        //convert coordinates to position in array
        actualInstPositionX = Mathf.FloorToInt(((int) currentCoordinates.x + 16) / 32f);
        // Cells are 32 units apart and centred on multiples of 32, so adding 16 before flooring
        // picks the nearest cell, and adding 60 shifts it into the array. Example: x = 64 gives
        // floor(80/32) = 2, index 62; x = -16 gives 0, index 60.
        actualInstPositionY = Mathf.FloorToInt(((int) currentCoordinates.y + 16) / 32f);
        actualInstPositionX += 60;
        actualInstPositionY += 60;

        treesWindow = false;
        currentTile = tile;

        // Uses so far out of the 4 needed, e.g. 2/4.
        usageTxt.text = obstaclesPos[actualInstPositionX, actualInstPositionY].ToString() + "/4";
        mountainsTitleText.SetActive(true);
        treesTitleText.SetActive(false);

        iconWindowImg.sprite = dynamiteSprite;
        iconButtonImg.sprite = dynamiteSprite;

        // With no dynamite, use is disabled and the countdown label replaces the use label.
        if(DynamitesCount <= 0) {
            useButton.interactable = false;
            useTxt.gameObject.SetActive(false);
            axeTimeTxt.gameObject.SetActive(false);
            dynamiteTimeTxt.gameObject.SetActive(true);
        } else {
            // While dynamite is in stock the timer is zeroed and its label reset to 60:00;
            // RemoveObstacle sets it back to 3600 when the last stick is spent.
            dynamiteTimer = 0;
            dynamiteTimeTxt.text = "60:00";
            useButton.interactable = true;
            useTxt.gameObject.SetActive(true);
            useTxt.text = StatsManager.languageManager.GetTextValue("OBSTACLES_USE") + " (" + DynamitesCount + ")";
            axeTimeTxt.gameObject.SetActive(false);
            dynamiteTimeTxt.gameObject.SetActive(false);
        }

        // The popup sits 60 units above the given window position.
        removeObstaclesWindowCanvas.transform.position = new Vector2(windowPosition.x, windowPosition.y + 60);
        removeObstaclesWindowCanvas.SetActive(true);

        // The remove-now offer needs a rewarded ad ready and more than one tool used overall;
        // buy-more appears after more than four.
        _removeNowWindow.SetActive(AdsManager.Instance.CanShowRewarded() && _toolsUsed > 1);
        _buyMoreWindow.SetActive(_toolsUsed > 4);
        _removeNowButton.interactable = AdsManager.Instance.CanShowRewarded();
        _removeNowToolImage.sprite = dynamiteSprite;
        _freeToolText.text = "Free TNT";
    }

    /// <summary>
    /// Mirrors ShowMountainsWindow for trees, using axes, the axe timer and the axe sprite.
    /// </summary>
    public void ShowTreesWindow(Vector2 coordinates, GameObject tile, Vector2 windowPosition) {
        currentCoordinates = coordinates;

        //convert coordinates to position in array
        actualInstPositionX = Mathf.FloorToInt(((int) currentCoordinates.x + 16) / 32f);
        actualInstPositionY = Mathf.FloorToInt(((int) currentCoordinates.y + 16) / 32f);
        actualInstPositionX += 60;
        actualInstPositionY += 60;

        treesWindow = true;
        currentTile = tile;

        usageTxt.text = obstaclesPos[actualInstPositionX, actualInstPositionY].ToString() + "/4";
        mountainsTitleText.SetActive(false);
        treesTitleText.SetActive(true);

        iconWindowImg.sprite = axeSprite;
        iconButtonImg.sprite = axeSprite;

        if(AxesCount <= 0) {
            useButton.interactable = false;
            useTxt.gameObject.SetActive(false);
            axeTimeTxt.gameObject.SetActive(true);
            dynamiteTimeTxt.gameObject.SetActive(false);
        } else {
            axeTimer = 0;
            axeTimeTxt.text = "60:00";
            useButton.interactable = true;
            useTxt.gameObject.SetActive(true);
            useTxt.text = StatsManager.languageManager.GetTextValue("OBSTACLES_USE") + " (" + AxesCount + ")";
            axeTimeTxt.gameObject.SetActive(false);
            dynamiteTimeTxt.gameObject.SetActive(false);
        }

        removeObstaclesWindowCanvas.transform.position = new Vector2(windowPosition.x, windowPosition.y + 60);
        removeObstaclesWindowCanvas.SetActive(true);

        _removeNowWindow.SetActive(AdsManager.Instance.CanShowRewarded() && _toolsUsed > 1);
        _buyMoreWindow.SetActive(_toolsUsed > 4);
        _removeNowButton.interactable = AdsManager.Instance.CanShowRewarded();
        _removeNowToolImage.sprite = axeSprite;
        _freeToolText.text = "Free Axe";
    }

    public void UseButton() {
        RemoveObstacle();
    }

    /// <summary>
    /// Applies one use to the selected cell. With resetCounter true, the normal path, a tool is
    /// spent and the countdown restarts when the stock hits zero. The ad path passes false, so
    /// nothing is spent or restarted.
    /// </summary>
    void RemoveObstacle(bool resetCounter = true) {
        _toolsUsed++;
        obstaclesPos[actualInstPositionX, actualInstPositionY]++;

        if(treesWindow) { //trees
            if(resetCounter) AxesCount--;

            if(obstaclesPos[actualInstPositionX, actualInstPositionY] >= 4) {
                HideWindow();
                // Clearing happens once the count reaches 4. Grass is spawned at the tile's world
                // position, the cell's offset (index minus 60) is added to the map, and the grid
                // is saved.
                Instantiate(Resources.Load("Grass_Tile"), currentCoordinates, Quaternion.identity);
                Grid.Instance.map.Add(new Vector2(actualInstPositionX - 60, actualInstPositionY - 60));
                // Unity's Destroy takes effect at the end of the frame, so currentTile is still
                // reachable for the life-bar update below.
                Destroy(currentTile);
                Save();
            }

            usageTxt.text = obstaclesPos[actualInstPositionX, actualInstPositionY].ToString() + "/4";
            useTxt.text = StatsManager.languageManager.GetTextValue("OBSTACLES_USE") + " (" + AxesCount + ")";

            if(AxesCount <= 0) {
                useTxt.gameObject.SetActive(false);
                axeTimeTxt.gameObject.SetActive(true);

                // Only a spent tool restarts the hour; if the counter is already running, the new
                // coroutine exits at once because of its running flag.
                if(resetCounter) {
                    axeTimer = 3600;
                    useButton.interactable = false;
                    StartCoroutine(AxeCounter());
                }
            }

            currentTile.GetComponent<TreesTile>().UpdateLifeBar();
        } else { //mountains
            // Same flow as the trees branch, using dynamite, the dynamite timer and MountainsTile.
            if(resetCounter) DynamitesCount--;

            if(obstaclesPos[actualInstPositionX, actualInstPositionY] >= 4) {
                HideWindow();
                Instantiate(Resources.Load("Grass_Tile"), currentCoordinates, Quaternion.identity);
                Grid.Instance.map.Add(new Vector2(actualInstPositionX - 60, actualInstPositionY - 60));
                Destroy(currentTile);
                Save();
            }

            usageTxt.text = obstaclesPos[actualInstPositionX, actualInstPositionY].ToString() + "/4";
            useTxt.text = StatsManager.languageManager.GetTextValue("OBSTACLES_USE") + " (" + DynamitesCount + ")";

            if(DynamitesCount <= 0) {
                useTxt.gameObject.SetActive(false);
                dynamiteTimeTxt.gameObject.SetActive(true);

                if(resetCounter) {
                    dynamiteTimer = 3600;
                    useButton.interactable = false;
                    StartCoroutine(DynamiteCounter());
                }
            }

            currentTile.GetComponent<MountainsTile>().UpdateLifeBar();
        }
    }

    /// <summary>
    /// The button is disabled right after the ad is requested, so repeated clicks do nothing until
    /// a Show method runs again. RemoveWithAd is the reward callback.
    /// </summary>
    public void RemoveNowClick() {
        if(AdsManager.Instance.CanShowRewarded()) {
            AdsManager.Instance.ShowRewarded(RemoveWithAd, "rewarded_remove_obstacle");
            _removeNowButton.interactable = false;
        }
    }

    void RemoveWithAd() {
        RemoveObstacle(false);
    }

    public void HideWindow() {
        removeObstaclesWindowCanvas.SetActive(false);
    }

    /// <summary>
    /// Each flag keeps a single counter coroutine running per tool; any later start exits
    /// immediately.
    /// </summary>
    bool _dynamiteCounterRunning;
    bool _axeCounterRunning;

    IEnumerator DynamiteCounter() {
        if(_dynamiteCounterRunning)
            yield break;
        _dynamiteCounterRunning = true;

        // Counts down once per second while no dynamite is held; adding dynamite ends the loop
        // early without a grant. Labels show mm:ss, e.g. 125 seconds as 02:05.
        while(dynamiteTimer > 0 && DynamitesCount <= 0) {
            yield return new WaitForSeconds(1);
            dynamiteTimer--;
            float minutes = Mathf.Floor(dynamiteTimer / 60);
            float seconds = dynamiteTimer % 60;
            dynamiteTimeTxt.text = minutes.ToString("00") + ":" + seconds.ToString("00");

            // On the tick that reaches zero, use is re-enabled if mountains mode is selected.
            if(dynamiteTimer <= 0 && !treesWindow) {
                useButton.interactable = true;
                useTxt.gameObject.SetActive(true);
                dynamiteTimeTxt.gameObject.SetActive(false);
            }
        }
        // One stick is granted only when the countdown fully finished.
        if(dynamiteTimer <= 0)
            DynamitesCount++;

        if(!treesWindow)
            useTxt.text = StatsManager.languageManager.GetTextValue("OBSTACLES_USE") + " (" + DynamitesCount + ")";
        _dynamiteCounterRunning = false;
    }

    IEnumerator AxeCounter() {
        if(_axeCounterRunning)
            yield break;
        _axeCounterRunning = true;
        while(axeTimer > 0 && AxesCount <= 0) {
            yield return new WaitForSeconds(1);
            axeTimer--;
            float minutes = Mathf.Floor(axeTimer / 60);
            float seconds = axeTimer % 60;
            axeTimeTxt.text = minutes.ToString("00") + ":" + seconds.ToString("00");
        }

        // An axe is granted only when the countdown fully finished.
        if(axeTimer <= 0)
            AxesCount++;

        // The axe timer is zeroed afterwards, and in trees mode the use controls are re-enabled
        // here whether or not an axe was granted.
        axeTimer = 0;

        if(treesWindow) {
            useButton.interactable = true;
            useTxt.gameObject.SetActive(true);
            axeTimeTxt.gameObject.SetActive(false);
            useTxt.text = StatsManager.languageManager.GetTextValue("OBSTACLES_USE") + " (" + AxesCount + ")";
        }

        _axeCounterRunning = false;
    }
}
