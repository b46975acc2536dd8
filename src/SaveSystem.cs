/*
 * Stores the last score, high score, coins, power-up star levels and the music setting in
 * PlayerPrefs through one scene instance. SaveGame records the last score, raises the stored high
 * score only when it is beaten, stores coins and flushes to disk. The other setters write keys
 * without flushing.
 */
using UnityEngine;

public class SaveSystem : MonoBehaviour
{
    public static SaveSystem instance;

    /// <summary>
    /// A later copy destroys its own GameObject, so instance keeps the first one that woke.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
    }
    
    public void Save()
    {
        PlayerPrefs.Save();
    }

    public void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    public void SaveGame(int score, int coins)
    {
        SaveLastScore(score);
        // Only a strictly higher score replaces the high score; a tie leaves it as is.
        if (GameManager.Instance.HighScore < score)
        {
            SaveScore(score);
            GameManager.Instance.HighScore = score;
        }
        SaveCoins(coins);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Keys are "stars_" plus the power name. A missing key reads as 0, so a power-up that was
    /// never bought has no stars.
    /// </summary>
    public int LoadPowerUpsStars(string power)
    {
        return PlayerPrefs.GetInt("stars_"+power);
    }

    public int LoadCoins()
    {
        return PlayerPrefs.GetInt("coins");
    }
    
    public int LoadScore()
    {
        return PlayerPrefs.GetInt("score");
    }
    
    public int LoadLastScore()
    {
        return PlayerPrefs.GetInt("lastScore");
    }

    public void SavePowerUpsStars(string power, int newStars)
    {
        PlayerPrefs.SetInt("stars_"+power, newStars);
    }

    public void SaveCoins(int coins)
    {
        PlayerPrefs.SetInt("coins", coins);
    }

    private void SaveScore(int newScore)
    {
        PlayerPrefs.SetInt("score", newScore);
    }

    private void SaveLastScore(int newScore)
    {
        PlayerPrefs.SetInt("lastScore", newScore);
        GameManager.Instance.LastScore = newScore;
    }

    /// <summary>
    /// The value is stored inverted, with 0 meaning music on. A fresh install with no key therefore
    /// reads as music on.
    /// </summary>
    public  bool GetMusicSettings()
    {
        if (PlayerPrefs.GetInt("music") == 0)
        {
            return true;
        }
        return false;
    }

    public void SaveMusic(bool state)
    {
        int newState = 1;
        if (state)
        {
            newState = 0;
        }
        PlayerPrefs.SetInt("music", newState);
    }
      
}
