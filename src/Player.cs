/*
 * Moves the climber and detects what it touches. Each Update runs circle overlap queries for
 * coins, platforms, spikes, power-ups and debuffs, and reports the hits to LevelManager.Instance.
 * LevelManager applies scores, bounces and effects back through AddForce, Rb and Animator.
 * FixedUpdate steers the player sideways toward a held pointer and reports height, from which
 * LevelManager spawns new bands. All queries share one 15-slot buffer, so each count applies only
 * to the query that produced it.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    Vector3 _mousePos;
    Camera _camera;
    SpriteRenderer _sr;
    Rigidbody2D _rb;
    Collider2D _collider;
    public Animator Animator;

    public ParticleSystem ps;
    public Gradient initialColor;
    public Gradient rocketColor;

    public float moveSpeed = 0.1f;
    float magnetRadius = 5;
    float magnetSpeed = 0.7f;
    float coinCollectRadius = 0.5f;

    public Rigidbody2D Rb { get => _rb; }

    public Collider2D Collider
    {
        get { return _collider; }
        set { _collider = value; }
    }

    bool isFalling;

    public bool IsFalling
    {
        get { return isFalling; }
        set
        {
            isFalling = value;
            Animator.SetBool("isFalling", isFalling);
        }
    }

    void Start()
    {
        _camera = FindObjectOfType<Camera>();
        _rb = GetComponent<Rigidbody2D>();
        _sr = GetComponent<SpriteRenderer>();
        _collider = GetComponent<Collider2D>();
    }

    void Update()
    {
        CheckCollisions();
        // Only falling faster than 0.5 counts as falling; slight downward drift keeps the other
        // animation.
        if (_rb.velocity.y < -.5)
        {
            IsFalling = true;
        }
        else IsFalling = false;

    }

    void CheckCollisions()
    {
        // After EndGame, no pickups, bounces or deaths are processed.
        if (LevelManager.Instance.isGameOver)
            return;

        Collider2D[] hitColliders = new Collider2D[15];

        //Coins
        int numCollidersCoins = Physics2D.OverlapCircleNonAlloc(transform.position, coinCollectRadius, hitColliders, 1 << LayerMask.NameToLayer("Coin"));
        if (numCollidersCoins > 0)
        {
            for (int i = 0; i < numCollidersCoins; i++)
            {
                LevelManager.Instance.CoinCollected(hitColliders[i].gameObject);
                // After each hit, a player rising slower than 2 gets velocity (0, 1), which drops
                // any sideways speed.
                if (_rb.velocity.y < 2)
                {
                    _rb.velocity = new Vector2(0, 1f);
                }
            }
        }

        //Platforms
        numCollidersCoins = Physics2D.OverlapCircleNonAlloc(transform.position, 1f, hitColliders, 1 << LayerMask.NameToLayer("Platform"));
        if (numCollidersCoins > 0)
        {
            for (int i = 0; i < numCollidersCoins; i++)
            {
                LevelManager.Instance.PlatformTouch(hitColliders[i].gameObject);
                if (_rb.velocity.y < 2)
                {
                    _rb.velocity = new Vector2(0, 1f);
                }
            }
        }

        //Check if player has collided with spikes
        if (!LevelManager.Instance.powerUps.IsInvincible)
        {
            // The spike radius shrinks from 0.8 to 0.55 while a debuff is on; invincibility skips
            // the check.
            float spikeCollider = 0.8f;
            if (LevelManager.Instance.IsDebuffOn())
            {
                spikeCollider = 0.55f;
            }
            numCollidersCoins = Physics2D.OverlapCircleNonAlloc(transform.position, spikeCollider, hitColliders, 1 << LayerMask.NameToLayer("Spike"));
            if (numCollidersCoins > 0)
            {
                LevelManager.Instance.EndGame();
            }
        }

        //Magnet debuff/powerup
        if (LevelManager.Instance.IsPowerUpOn() || LevelManager.Instance.IsDebuffOn())
        {
            // 4096 is a raw layer mask; only the first count entries are this query's, the rest
            // are stale hits of the queries above.
            numCollidersCoins = Physics2D.OverlapCircleNonAlloc(transform.position, 30f, hitColliders, 4096);
            if (numCollidersCoins > 0)
            {
                for (int i = 0; i < numCollidersCoins; i++)
                {
                    Collider2D coin = hitColliders[i];
                    if (coin == null || !coin.isActiveAndEnabled)
                        continue;
                    // Only hits nearer than 2 units, or between 15 and 30 units away, become
                    // coins; those in the 2 to 15 ring are left.
                    if (Vector3.Distance(transform.position, coin.transform.position) < 15 && Vector3.Distance(transform.position, coin.transform.position) > 2)
                        continue;
                    LevelManager.Instance.DespawnPowerUp(coin.gameObject);
                }
            }
        }

        //Power up
        numCollidersCoins = Physics2D.OverlapCircleNonAlloc(transform.position, 1f, hitColliders, 1 << LayerMask.NameToLayer("Power-up"));
        if (numCollidersCoins > 0)
        {
            for (int i = 0; i < numCollidersCoins; i++)
            {
                // Hidden first, so an overlap query in a later frame won't find it again.
                hitColliders[i].gameObject.SetActive(false);
                LevelManager.Instance.SetPowerUp(hitColliders[i].gameObject);
            }
        }
        //Debuff
        numCollidersCoins = Physics2D.OverlapCircleNonAlloc(transform.position, 1.3f, hitColliders, 1 << LayerMask.NameToLayer("Debuff"));
        if (numCollidersCoins > 0)
        {
            // Only the first debuff hit is applied, and it stays active here.
            LevelManager.Instance.SetDebuff(hitColliders[0].gameObject);
        }
        //Check magnet powerup if it's on
        if (LevelManager.Instance.powerUps.IsMagnet)
        {
            // The radius grows one unit per star level; for example, 2 stars give 7.
            numCollidersCoins = Physics2D.OverlapCircleNonAlloc(transform.position, magnetRadius + GameManager.Instance.PowerUpStars(0), hitColliders, 1 << LayerMask.NameToLayer("Coin"));
            if (numCollidersCoins > 0)
            {
                for (int i = 0; i < numCollidersCoins; i++)
                {
                    // Step per frame is 0.7 + 0.1 per star + 0.01 times vertical speed; with 2
                    // stars at speed 10 that is 1.0 unit.
                    hitColliders[i].transform.position = Vector3.MoveTowards(hitColliders[i].transform.position, transform.position, magnetSpeed + (0.1f * GameManager.Instance.PowerUpStars(0) + 0.01f * Rb.velocity.y));
                }

            }
        }
    }

    void FixedUpdate()
    {
        if (LevelManager.Instance.isGameOver)
            return;
        // Only x follows the pointer, since y is replaced by the player's own. Lerp covers
        // moveSpeed * deltaTime of the gap per step, which is 0.002 with the default 0.1 at a 0.02
        // s step.
        if (Input.GetMouseButton(0))
        {
            _mousePos = Input.mousePosition;
            _mousePos = _camera.ScreenToWorldPoint(_mousePos);
            _mousePos.y = transform.position.y;
            transform.position = Vector2.Lerp(transform.position, _mousePos, moveSpeed * Time.deltaTime);
        }
        LevelManager.Instance.UpdateHeight(transform.localPosition.y);
    }

    /// <summary>
    /// Wraps sideways: leaving past the left edge puts the player at the right screen edge, and
    /// leaving past the right shifts it back one screen width.
    /// </summary>
    void OnBecameInvisible()
    {
        if (_camera != null)
        {
            Vector3 playerPos = _camera.WorldToScreenPoint(transform.position);

            if (playerPos.x < 0)
            {
                playerPos = new Vector3(Screen.width, playerPos.y, playerPos.z);
                transform.position = _camera.ScreenToWorldPoint(playerPos);
            }
            else if (playerPos.x > Screen.width)
            {
                playerPos = new Vector3(playerPos.x - Screen.width, playerPos.y, playerPos.z);
                transform.position = _camera.ScreenToWorldPoint(playerPos);
            }
        }

    }

    public void Push(float value)
    {
        _rb.AddForce(Vector2.up * value, ForceMode2D.Impulse);
    }

    /// <summary>
    /// Skips the push while already rising faster than 35, which caps stacked bounces; Push has no
    /// such cap and applies an impulse.
    /// </summary>
    public void AddForce(float value)
    {
        if (_rb.velocity.y > 35)
            return;
        _rb.AddForce(Vector2.up * value, ForceMode2D.Force);
    }

    public void SetPowerUpAnimation(int num)
    {
        Animator.SetInteger("powerUp", num);
    }

    /// <summary>
    /// 0 selects the starting gradient and 1 the rocket gradient; other values leave the colour
    /// unchanged.
    /// </summary>
    public void SetParticleColor(int color)
    {
        if(color == 0)
        {
            var col = ps.colorOverLifetime;
            col.color = initialColor;
        }
        else if (color == 1)
        {
            var col = ps.colorOverLifetime;
            col.color = rocketColor;
        }
    }
}
