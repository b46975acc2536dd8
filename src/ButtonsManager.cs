/*
 * Button handlers that switch screens, pause, buy power-ups and toggle sound by calling the
 * LevelManager, GameManager, AudioManager and SaveSystem singletons. An activeScreen of PAUSE
 * records that the info panel was opened from the pause screen, so DisplayInfo, HideInfo and Back
 * use it to choose which screens to hide or restore.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonsManager : MonoBehaviour
{
    public AudioClip clickSound;
    public AudioClip menuMusic;
    public AudioClip gameMusic;
    public UIManager _ui;


    public void PauseResumeGame()
    {
        // Flips the pause flag, but sets the screen to PAUSE whether the game is now paused or
        // resumed.
        if (LevelManager.Instance.IsPaused) { LevelManager.Instance.IsPaused = false; }
        else LevelManager.Instance.IsPaused = true;

        GameManager.Instance.activeScreen = GameManager.Screens.PAUSE;
    }
    
    public void Pause()
    {
        LevelManager.Instance.IsPaused = true;
        _ui.PauseScreen.SetActive(true);
        GameManager.Instance.activeScreen = GameManager.Screens.PAUSE;
    }

    public void GotToMainMenu()
    {
        // Time.timeScale is global and survives scene loads, so it is reset to 1 before the Game
        // scene reloads.
        Time.timeScale = 1f;
        GameManager.Instance.activeScreen = GameManager.Screens.MENU;
        AudioManager.Instance.PlayMusic(menuMusic);
        SceneManager.LoadScene("Game");
    }

    public void PlayGame()
    {
        GameManager.Instance.activeScreen = GameManager.Screens.GAME;
        AudioManager.Instance.PlayMusic(gameMusic);
    }

    public void BuyBoostPower(int power)
    {
        GameManager.Instance.BuyPowerUp(power);
    }

    public void ToggleSound()
    {
        // Flips the setting, applies it to the audio sources and the UI, then saves it so LoadData
        // restores it on the next start.
        GameManager.Instance.IsMusicOn = !GameManager.Instance.IsMusicOn;
        GameManager.Instance.UpdateSounds();
        SaveSystem.instance.SaveMusic(GameManager.Instance.IsMusicOn);
    }

    public void PlayClickSound()
    {
        AudioManager.Instance.Play(clickSound);
    }

    public void DisplayInfo()
    {
        if (GameManager.Instance.activeScreen == GameManager.Screens.PAUSE)
        {
            Debug.Log("pause");
            _ui.PauseScreen.SetActive(false);
        }
        else _ui.MenuScreen.SetActive(false);

        _ui.InfoScreen.SetActive(true);
    }

    public void HideInfo()
    {
        if (GameManager.Instance.activeScreen == GameManager.Screens.PAUSE)
        {
            _ui.InfoScreen.SetActive(false);
            _ui.GamePlayScreen.SetActive(false);
            _ui.PauseScreen.SetActive(true);
        }
        else
        {
            _ui.InfoScreen.SetActive(false);
            _ui.MenuScreen.SetActive(true);
        }
    }

    public void Back()
    {
        // Returning from pause goes straight back to gameplay. Otherwise the info and shop panels
        // close and the menu shows.
        if (GameManager.Instance.activeScreen == GameManager.Screens.PAUSE)
        {
            _ui.InfoScreen.SetActive(false);
            _ui.PauseScreen.SetActive(false);
            _ui.GamePlayScreen.SetActive(true);
        }
        else
        {
            _ui.InfoScreen.SetActive(false);
            _ui.ShopScreen.SetActive(false);
            _ui.MenuScreen.SetActive(true);
        }
    }

}
