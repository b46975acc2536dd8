/*
 * Runs timed power-ups and debuffs on the player. SetPowerUp and SetDebuff choose an effect from
 * the pickup's tag, set shared flags and start one coroutine. Each coroutine counts down, drives
 * the HUD fill bar and timer text, and then restores the player. The flags _isPowerUpOn and
 * debuffActivated gate each other: a power-up is refused while either flag is set, a second debuff
 * is refused while one runs, and the power-up coroutines stop early once a debuff is set. Start
 * must run before any pickup, because it caches the Player and the starting mass that Weight
 * restores.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PowerUps : MonoBehaviour
{
    /// <summary>
    /// Base effect length in seconds. With the default 2 and a tick of 0.05, a countdown takes
    /// about 40 ticks.
    /// </summary>
    [SerializeField]
    private float                 powerUpsTime    = 2;
    [SerializeField] private          GameObject[] powerUpsPrefabs;
    [SerializeField] private          GameObject[] debuffPrefabs;
    [SerializeField] private          GameObject   powerUpsFolder;
    [SerializeField] private          AudioClip    magnetSound;
    [SerializeField] private          AudioClip    ballonSound;
    [SerializeField] private          AudioClip    rocketSound;
    [SerializeField] private          AudioClip    glassesSound;
    public                   UIManager _ui;
    public                   bool      IsPowerUpOn    => _isPowerUpOn;
    public                   bool      DebuffActivated => debuffActivated;
    public                   GameObject[]                                    PowerUpsPrefabs => powerUpsPrefabs;
    public                   GameObject[]                                    DebuffPrefabs   => debuffPrefabs;
    public                   GameObject                                      PowerUpsFolder  => powerUpsFolder;
    public                   GameObject                                      DebuffsFolder   => debuffsFolder;
    public                   bool                                            IsMagnet        => _isMagnet;
    public                   bool                                            IsInvincible    => _isInvincible;
    private                  bool                                            _isPowerUpOn;
    private                  bool                                            _isInvincible;
    private                  bool                                            _isMagnet;
    private                  Player                                          _player;
    /// <summary>
    /// Rigidbody mass captured in Start. The Weight debuff adds 1 to it and later writes this value
    /// back.
    /// </summary>
    private                  float                                           weight;
    private                  bool                                            debuffActivated;
    /// <summary>
    /// Seconds added per star level. For example, if PowerUpStars returns 2, the modifier is 3, so
    /// a power-up lasts 2 + 3 = 5 seconds.
    /// </summary>
    private                  float                                           timeMult = 1.5f;
    /// <summary>
    /// Used both as the wait per tick and as the amount taken off the counter, so the counter
    /// roughly follows real seconds.
    /// </summary>
    private                  float                                           speed    = 0.05f;
    [SerializeField] private GameObject                                      debuffsFolder;
    private static readonly  int                                             PowerUpType = Animator.StringToHash("powerUpType");


    private void Start()
    {
        _player = FindObjectOfType<Player>();
        weight  = _player.Rb.mass;
    }

    public void SetDebuff(GameObject debuff)
    {
        AudioManager.Instance.PlayAnother(null);
        // Only one debuff runs at a time. A second debuff pickup is ignored here and stays active
        // in the scene.
        if (debuffActivated)
        {
            return;
        }
        debuff.gameObject.SetActive(false);
        // Setting this makes any running power-up coroutine break on its next tick, and it makes
        // SetPowerUp refuse new pickups.
        debuffActivated = true;
        if (debuff.CompareTag("Shrink"))
        {
            _player.SetPowerUpAnimation(0);
            StartCoroutine(Shrink());
        }
        else if (debuff.CompareTag("Weight"))
        {
            StartCoroutine(Weight());
        }
    }

    public void SetPowerUp(GameObject powerup)
    {
        // A pickup is refused while a power-up or a debuff is running, so effects never stack.
        if(_isPowerUpOn || debuffActivated)
        {
            return;
        }
        powerup.gameObject.SetActive(true);
        // Power-ups use the blue fill, while the debuff coroutines switch the same bar to the red
        // sprite.
        _ui.powerUpFill.sprite = _ui.powerUpFillBlueSprite;
        _ui.powerUp.SetActive(true);
        if (powerup.CompareTag("Rocket"))
        {
            AudioManager.Instance.PlayAnother(rocketSound);
            _player.SetPowerUpAnimation(5);
            _isPowerUpOn = true;
            StartCoroutine(RocketPowerUp());
        }
        else if (powerup.CompareTag("Balon"))
        {
            AudioManager.Instance.PlayAnotherOnce(ballonSound);
            _player.SetPowerUpAnimation(1);
            _isPowerUpOn = true;
            StartCoroutine(BallonPowerUp());
        }
        else if (powerup.CompareTag("Glasses"))
        {
            AudioManager.Instance.PlayAnother(glassesSound);
            _player.SetPowerUpAnimation(2);
            _isPowerUpOn = true;
            StartCoroutine(GlassesPowerUp());
        }
        else if (powerup.CompareTag("Invisible"))
        {
            _player.SetPowerUpAnimation(3);
            _isPowerUpOn = true;
            // IsInvincible exposes this flag. The Invisible coroutine also turns the player's
            // collider into a trigger.
            _isInvincible = true;
            StartCoroutine(Invisible());
        }
        else if (powerup.CompareTag("Magnet"))
        {
            powerup.gameObject.SetActive(true);
            AudioManager.Instance.PlayAnother(magnetSound);
            _player.SetPowerUpAnimation(4);
            _isPowerUpOn = true;
            _isMagnet    = true;
            StartCoroutine(Magnet());
        }

        powerup.gameObject.SetActive(true);
    }

    /// <summary>
    /// Halves the player's scale for one base duration. Unlike Weight, it does not wait for a
    /// running power-up, which breaks on its own once debuffActivated is set.
    /// </summary>
    IEnumerator Shrink()
    {
        _player.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        _ui.powerUp.gameObject.SetActive(true);
        _ui.powerUpFill.sprite = _ui.powerUpFillRedSprite;
        var time = powerUpsTime;
        while (time > 0)
        {
            time -= speed;
            // The fill falls from 1 to 0. For example, after the first tick the time is 1.95 and
            // the fill is 1.95 / 2 = 0.975.
            _ui.powerUpFill.fillAmount = time /  powerUpsTime;
            // The "0" format rounds, so 1.95 shows as "2" and 0.4 shows as "0".
            _ui.powerUpTimeText.text   = time.ToString("0");
            yield return new WaitForSeconds(speed);
        }

        _player.transform.localScale = new Vector3(1, 1, 1);
        debuffActivated              = false;
        _player.SetPowerUpAnimation(0);
        _ui.powerUp.SetActive(false);
    }

    IEnumerator Weight()
    {
        // Holds the mass change until any power-up ends. Power-ups break when debuffActivated is
        // set, so the wait is at most about one tick.
        yield return new WaitWhile(()=> _isPowerUpOn);
        _player.SetPowerUpAnimation(6);
        _player.Rb.mass = weight + 1;
        _ui.powerUp.gameObject.SetActive(true);
        _ui.powerUpFill.sprite = _ui.powerUpFillRedSprite;
        var time = powerUpsTime;
        while (time > 0)
        {
            time -= speed;
            _ui.powerUpFill.fillAmount = time /  powerUpsTime;
            _ui.powerUpTimeText.text   = time.ToString("0");
            yield return new WaitForSeconds(speed);
        }

        _player.transform.localScale = new Vector3(1, 1, 1);
        _player.Rb.mass              = weight;
        debuffActivated              = false;
        _player.SetPowerUpAnimation(0);
        _ui.powerUp.SetActive(false);
    }
    IEnumerator Invisible()
    {
        // A trigger collider lets the player pass through obstacles instead of colliding with
        // them, until the collider is reset below.
        _player.Collider.isTrigger = true;
        var time = powerUpsTime;
        while (time > 0)
        {
            if (debuffActivated)
            {
                break;
            }
            time                       -= speed;
            _ui.powerUpFill.fillAmount =  time / powerUpsTime;
            _ui.powerUpTimeText.text   =  time.ToString("0");
            yield return new WaitForSeconds(speed);
        }
        _isPowerUpOn = false;
        _isInvincible = false;
        _player.Collider.isTrigger = false;
        _player.SetPowerUpAnimation(0);
        // The panel is hidden only if the current fill sprite's name contains this fragment, so
        // whether it closes depends on which sprite SetPowerUp or a debuff last assigned.
        if (_ui.powerUpFill.sprite.name.Contains("modra"))
        {
            _ui.powerUp.SetActive(false);
        }
    }
    IEnumerator Magnet()
    {
        // The stars index differs per effect: 0 for magnet, 1 for rocket, 2 for balloon and 3 for
        // glasses.
        var modifier = GameManager.Instance.PowerUpStars(0) * timeMult;
        var time = powerUpsTime + modifier;
        while (time > 0)
        {
            if (debuffActivated)
            {
                break;
            }
            time                       -= speed;
            // The divisor includes the modifier so that the bar starts full, whatever the star
            // level.
            _ui.powerUpFill.fillAmount =  time / (powerUpsTime + modifier);
            _ui.powerUpTimeText.text   =  time.ToString("0");
            yield return new WaitForSeconds(speed);
        }
        _isPowerUpOn = false;
        _isMagnet = false;
        _player.SetPowerUpAnimation(0);
        if (_ui.powerUpFill.sprite.name.Contains("modra"))
        {
            _ui.powerUp.SetActive(false);
        }
        AudioManager.Instance.PlayAnother(null);

    }
    IEnumerator BallonPowerUp()
    {
        // Gravity is switched off and the player is given upward velocity plus a push. Afterwards
        // gravity is reset from LevelManager, not from a value saved here.
        _player.Rb.gravityScale = 0;
        _player.Rb.velocity     = new Vector2(0, 1);
        _player.AddForce(5000);
        var modifier = GameManager.Instance.PowerUpStars(2) * timeMult;
        var time = powerUpsTime + modifier;
        while (time > 0)
        {
            if (debuffActivated)
            {
                break;
            }
            time                       -= speed;
            _ui.powerUpFill.fillAmount =  time / (powerUpsTime + modifier);
            _ui.powerUpTimeText.text   =  time.ToString("0");
            yield return new WaitForSeconds(speed);
        }
        _player.Rb.gravityScale = LevelManager.Instance.Gravity;
        _isPowerUpOn            = false;
        _player.SetPowerUpAnimation(0);
        if (_ui.powerUpFill.sprite.name.Contains("modra"))
        {
            _ui.powerUp.SetActive(false);
        }
    }
    IEnumerator RocketPowerUp()
    {
        _player.Rb.gravityScale = 0;
        _player.Rb.velocity     = new Vector2(0, 1);
        _player.AddForce(9000);
        // Particle color 1 lasts for the rocket's run and is set back to 0 at the end.
        _player.SetParticleColor(1);
        var modifier = GameManager.Instance.PowerUpStars(1) * timeMult;
        var time = powerUpsTime + modifier;
        while (time > 0)
        {
            if (debuffActivated)
            {
                break;
            }
            time                       -= speed;
            _ui.powerUpFill.fillAmount =  time / (powerUpsTime + modifier);
            _ui.powerUpTimeText.text   =  time.ToString("0");
            yield return new WaitForSeconds(speed);
        }
        _player.Rb.gravityScale = LevelManager.Instance.Gravity;
        _isPowerUpOn            = false;
        _player.SetPowerUpAnimation(0);
        if (_ui.powerUpFill.sprite.name.Contains("modra"))
        {
            _ui.powerUp.SetActive(false);
        }
        _player.SetParticleColor(0);
        AudioManager.Instance.PlayAnother(null);
    }
    IEnumerator GlassesPowerUp()
    {
        // Same lift as the rocket, with a push of 9000, but without the particle color change.
        _player.Rb.gravityScale = 0;
        _player.Rb.velocity     = new Vector2(0, 1);
        _player.AddForce(9000);
        var modifier = GameManager.Instance.PowerUpStars(3) * timeMult;
        var time = powerUpsTime + modifier;
        while (time > 0)
        {
            if (debuffActivated)
            {
                break;
            }
            time                       -= speed;
            _ui.powerUpFill.fillAmount =  time / (powerUpsTime + modifier);
            _ui.powerUpTimeText.text   =  time.ToString("0");
            yield return new WaitForSeconds(speed);
        }
        _player.Rb.gravityScale = LevelManager.Instance.Gravity;
        _isPowerUpOn            = false;
        _player.SetPowerUpAnimation(0);
        if (_ui.powerUpFill.sprite.name.Contains("modra"))
        {
            _ui.powerUp.SetActive(false);
        }
        AudioManager.Instance.PlayAnother(null);
    }
}
