/*
 * Holds references to the end, pause, gameplay, menu and shop screens and writes scores, coins,
 * star levels and sound icons into them. Start hides the end-game screen and its high-score parts
 * so that a run begins without them. Other classes drive it, such as PowerUps, which changes the
 * power-up panel and fill directly.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class UIManager : MonoBehaviour
{
    [Header("End Game Screen")]
    public GameObject EndGameScreen;
    public TMP_Text   EndGameScoreText;
    public TMP_Text   HighScoreText;
    public GameObject HighScoreFolder;
    public TMP_Text   NewHighScoreText;
    public GameObject PauseScreen;
    [Header("Gameplay Screen")]
    public GameObject GamePlayScreen;
    public TMP_Text   CoinsScoreText;
    public TMP_Text   MetersScoreText;
    public GameObject spaceBtn;
    public GameObject tutorialAnim;
    public GameObject powerUp;
    public TMP_Text   powerUpTimeText;
    public Image      powerUpFill;
    public Sprite     powerUpFillBlueSprite;
    public Sprite powerUpFillRedSprite;
    [Header("Main Screen")]
    public GameObject MenuScreen;
    public GameObject InfoScreen;
    public TMP_Text   lastScoreText;
    public TMP_Text   highScoreText;
    public Sprite     soundOff;
    public Sprite     soundOn;
    public Image[]    soundIcons = new Image[2];
    [Header("Shop Screen")] public TMP_Text coinsText;
    public Sprite    starOnSprite;

    /// <summary>
    /// One shop row: its stars images, coin button and text are shown for a power-up.
    /// </summary>
    [Serializable]
    public struct PowerUpsShop
    {
        public int     number;
        public UnityEngine.UI.Image[] stars;
        public Button  coinBtn;
        public TMP_Text  text;
    }

    public PowerUpsShop[] PowerUpsInfo;
    public GameObject     ShopScreen;

    private void Start()
    {
        EndGameScreen.SetActive(false);
        HighScoreFolder.SetActive(false);
        NewHighScoreText.gameObject.SetActive(false);
    }

    public void UpdateCoinScore(int score)
    {
        CoinsScoreText.text = $"{score:0}";
    }

    /// <summary>
    /// The "0" format rounds the distance, so 12.6 shows as "13 m".
    /// </summary>
    public  void UpdateMetersScore(float score)
    {
        MetersScoreText.text = $"{score:0} m";
    }

    /// <summary>
    /// Lights the first count stars. For example, a count of 2 sets type[0] and type[1]. It never
    /// turns stars off, and a count larger than the array throws. It also refreshes the shop's coin
    /// text.
    /// </summary>
    public  void UpdatePowerUpStars(int      count, Image[] type)
    {
        for (var i = 1; i <= count; i++)
        {
            type[i-1].sprite = starOnSprite;
        }

        coinsText.text = GameManager.Instance.Coins.ToString("0");
    }

    public void NotEnoughMoney()
    {
        coinsText.GetComponent<Animator>().Play("red");
    }

    /// <summary>
    /// Only shows the current IsMusicOn state on every icon; the flag itself is changed elsewhere.
    /// </summary>
    public void ToggleSound()
    {
        if (GameManager.Instance.IsMusicOn)
        {
            foreach (var icon in soundIcons)
            {
                icon.sprite = soundOn;
            }
        }
        else
        {
            foreach (var icon in soundIcons)
            {
                icon.sprite = soundOff;
            }
        }
    }


}
