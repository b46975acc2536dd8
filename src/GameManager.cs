/*
 * Holds the shared game state (scores, coins, the sound setting and power-up levels), loads it
 * from SaveSystem on start and pushes it into the UIManager texts. It also prices and sells
 * power-up upgrades, saving coins and levels after each purchase. Start must find the UIManager
 * before LoadData and UpdateSounds, because both write to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class GameManager : MonoBehaviour
{
    public enum Screens
    {
        MENU,           // 0
        GAME,           // 1
        PAUSE,          // 2
        END_GAME        // 3
    }

    [SerializeField] GameObject MenuScreen;
    [SerializeField] GameObject GameScreen;
    [SerializeField] GameObject GameStartObjs;

    /// <summary>
    /// Read by the buttons to decide which screens to show or restore.
    /// </summary>
    [HideInInspector] public Screens activeScreen;

    private static GameManager _instance;
    public static GameManager Instance
    {
        get
        {
            return _instance;
        }
    }

    #region Score
    private int highScore = 0;
    public int HighScore
    {
        get { return highScore; }
        set { highScore = value; }
    }
    private int lastScore = 0;
    public int LastScore
    {
        get { return lastScore;}
        set { lastScore = value; }
    }
    #endregion

    #region Coins
    private int coins = 0;
    public int Coins
    {
        get { return coins; }
        set { coins = value; }
    }
    #endregion

    #region SoundSettings
    private bool isMusicOn = true;
    public bool IsMusicOn
    {
        get { return isMusicOn; }
        set { isMusicOn = value; }
    }
    #endregion

    #region PowerUps
    int rocketPowerUp = 0;
    int magnetPowerUp = 0;
    int ballonPowerUp = 0;
    int glassesPowerUp = 0;

    /// <summary>
    /// Upgrade level of each power-up, indexed 0 rocket, 1 magnet, 2 ballon, 3 glasses, matching
    /// GetPowerUpNameById and PowerUpsInfo.
    /// </summary>
    List<int> powersCount = new List<int>();
    [SerializeField] int startBoostPowerUpValue = 1000;
    [SerializeField] int coinModifier = 500;
    #endregion

    UIManager _ui;
    SaveSystem saveSystem;

    #region Init
    private void Awake()
    {
        // A second GameManager destroys its own GameObject, so Instance stays the first one.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
        }
        LocalizationManager.i.init(LocalizationManager.GetApplicationSystemLanguage().ToString());
    }

    // Start is called before the first frame update
    void Start()
    {
        MenuScreen.SetActive(true);
        GameScreen.SetActive(false);
        GameStartObjs.SetActive(false);
        activeScreen = Screens.MENU;
        // Assigned before LoadData, which writes the coin, score and power-up texts.
        _ui = FindObjectOfType<UIManager>();
        LoadData();
        UpdateSounds();
    }

    public void LoadData()
    {
        HighScore = SaveSystem.instance.LoadScore();
        lastScore = SaveSystem.instance.LoadLastScore();
        coins = SaveSystem.instance.LoadCoins();
        isMusicOn = SaveSystem.instance.GetMusicSettings();

        rocketPowerUp = SaveSystem.instance.LoadPowerUpsStars("rocket");
        magnetPowerUp = SaveSystem.instance.LoadPowerUpsStars("magnet");
        ballonPowerUp = SaveSystem.instance.LoadPowerUpsStars("ballon");
        glassesPowerUp = SaveSystem.instance.LoadPowerUpsStars("glasses");

        _ui.coinsText.text = coins.ToString("0");

        // Appended in the same order as the names in GetPowerUpNameById, so each saved level lands
        // at its own index.
        powersCount.Add(rocketPowerUp);
        powersCount.Add(magnetPowerUp);
        powersCount.Add(ballonPowerUp);
        powersCount.Add(glassesPowerUp);

        UpdateAllPowerUpStars();
    
        _ui.lastScoreText.text = lastScore + " m";
        _ui.highScoreText.text = highScore + " m";
    }
    #endregion
    
    #region Power Ups
    public void UpdateAllPowerUpStars()
    {
        for (int i = 0; i < 4; i++)
        {
            // The price grows linearly with the level. With the defaults of 1000 and 500, level 2
            // costs 1000 + 500 × 2 = 2000.
            int value = startBoostPowerUpValue + (coinModifier * powersCount[i]);
            _ui.UpdatePowerUpStars(powersCount[i], _ui.PowerUpsInfo[i].stars); 
            
            // Once the level reaches the number of star icons, the price label shows MAX and the
            // buy button is disabled.
            if(powersCount[i] >= _ui.PowerUpsInfo[i].stars.Length)
            {
                _ui.PowerUpsInfo[i].text.text = "MAX";
                _ui.PowerUpsInfo[i].coinBtn.interactable = false;
            } else
            _ui.PowerUpsInfo[i].text.text = value.ToString("0");
        }
    }
    
    public void BuyPowerUp(int power)
    {
        int value = startBoostPowerUpValue + coinModifier * powersCount[power];
        // When the price is not affordable, only the UI warning runs: no coins, levels or saves
        // change.
        if (coins < value) { _ui.NotEnoughMoney(); return; }

        coins -= value;

        powersCount[power]++;
        // Shows the next price at once. Buying level 2 for 2000 shows 2500, unless the MAX check
        // below replaces it.
        _ui.PowerUpsInfo[power].text.text = (value + coinModifier).ToString();

        // Saves the new level under the power-up's key, then saves the reduced coin total at the
        // end.
        SaveSystem.instance.SavePowerUpsStars(GetPowerUpNameById(power), powersCount[power]);
        _ui.UpdatePowerUpStars(powersCount[power], _ui.PowerUpsInfo[power].stars);

        if (powersCount[power] >= _ui.PowerUpsInfo[power].stars.Length)
        {
            _ui.PowerUpsInfo[power].text.text = "MAX";
            _ui.PowerUpsInfo[power].coinBtn.interactable = false;
        }

        SaveSystem.instance.SaveCoins(coins);
    }

    /// <summary>
    /// Maps an index to the key used for the saved level. Any other id gives an empty string.
    /// </summary>
    string GetPowerUpNameById(int id)
    {
        switch (id)
        {
            case 0: return "rocket";
            case 1: return "magnet";
            case 2: return "ballon";
            case 3: return "glasses";
            default: return "";
        }
    }
    #endregion

    #region Sounds
    public void UpdateSounds()
    {
        AudioManager.Instance.ToggleSound(isMusicOn);
        _ui.ToggleSound();
    }
    #endregion

    /// <summary>
    /// Indices 0 and 1 are swapped: 0 returns the magnet level and 1 the rocket level. Indices 2
    /// and 3 are unchanged, and any other number returns 0.
    /// </summary>
    public float PowerUpStars(int num)
    {
        switch (num){
            case 0: return powersCount[1];
            case 1: return powersCount[0];
            case 2: return powersCount[2];
            case 3: return powersCount[3];
            default: return 0;
        }
    }

}
