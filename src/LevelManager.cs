/*
 * Runs one round of a vertical climb. It pools coins and platforms, and spawns bands of pickups,
 * power-ups, debuffs and obstacles above the player. It also tracks height and stage, and handles
 * coin, platform and end-of-round events. Start fills the pools and spawns the first band. After
 * that, the player's FixedUpdate calls UpdateHeight, which spawns a new band whenever the player
 * nears lastSpawnPosY, and each SpawnObj raises lastSpawnPosY by coinsSpawnOffsetArea. Player
 * collision checks call back into CoinCollected, PlatformTouch, SetPowerUp, SetDebuff,
 * DespawnPowerUp and EndGame through the static Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public enum Stage
    {
        START,
        TREE,
        ROCK,
        WHITE_ROCK,
        CLOUDS,
        SPACE,
        STARS
    }

    /// <summary>
    /// Pairs a stage with the camera world y above which it begins; entries are read in array
    /// order, index 0 being the current one at start.
    /// </summary>
    [System.Serializable]
    public struct StageInfo
    {
        public Stage Stage;
        public int meters;
    }

    [Header("References")]
    public StageInfo[] stageInfo;
    public PowerUps powerUps;
    public Sprite destroyedPlatformSprite;
    public Sprite OriginalDestroyPlatSprite;
    [SerializeField] private GameObject coin;
    [SerializeField] private GameObject platform;
    [SerializeField] private GameObject platformDestroyable;
    [SerializeField] private GameObject[] objectsPrefabs;
    [SerializeField] private GameObject[] obstacles;
    [SerializeField] private GameObject coinsFolder;
    [SerializeField] private GameObject platformFolder;
    [SerializeField] private Animator startAnimator;
    [SerializeField] private BackgroundGeneration bg;
    [SerializeField] private Vector2 startingCoinPrefab;

    [Header("Spawn variables")]
    [SerializeField] private float coinsForce = 7000f;
    [SerializeField] private float platfromForce = 7000f;
    [SerializeField] private float trampolineForce = 15000f;
    [SerializeField] private float coinsSpawnOffsetArea = 200f;
    [SerializeField] private float coinsPoolCount = 100f;
    [SerializeField] private float platformPoolCount = 60f;
    [SerializeField] private float objSpawnOffset = 20f;

    [SerializeField] private int maxNumOfCoinsPerArea = 20;
    [SerializeField] private int maxNumOfPlatformsPerArea = 12;

    [Header("Sounds")]
    [SerializeField] private AudioClip startBoostSound;
    [SerializeField] private AudioClip coinSound;
    [SerializeField] private AudioClip deadSound;
    [SerializeField] private AudioClip powerUpSound;
    [SerializeField] private AudioClip jumpSound;
    [SerializeField] private AudioClip jumpWoodSound;
    [SerializeField] private AudioClip jumpTrampoline;

    /// <summary>
    /// World y of the base of the next band to fill; starts at the player's y and grows by
    /// coinsSpawnOffsetArea on each SpawnObj.
    /// </summary>
    private float lastSpawnPosY;
    private Player _player;
    private Camera _camera;
    private bool hasStarted;
    private bool isPaused;
    public bool isGameOver;
    /// <summary>
    /// Player's starting world y, subtracted in UpdateHeight so that heights count from zero.
    /// </summary>
    private float startPosition;
    /// <summary>
    /// The pools rotate rather than drain: PoolObj dequeues the front object and enqueues it back,
    /// so once every object is placed, the oldest active one is moved to the new spot.
    /// </summary>
    private Queue<GameObject> coinsQueue = new Queue<GameObject>();
    private Queue<GameObject> platformQueue = new Queue<GameObject>();
    /// <summary>
    /// Positions already taken by prefabs in the current band; SpawnObjPrefabs rejects candidates
    /// closer than its range to any of them.
    /// </summary>
    private List<Vector2> prefabsPos = new List<Vector2>();
    private ButtonsManager _btnManager;
    private int coinsCollected;
    private static LevelManager _instance;
    public UIManager _ui;
    private BackgroundGeneration _backgroundGeneration;
    private float gravity;

    public float Gravity { get { return gravity; } }
    /// <summary>
    /// Setting this also stops or resumes the game clock through Time.timeScale; EndGameCoroutine
    /// writes the field directly and sets the time scale itself.
    /// </summary>
    public bool IsPaused { get { return isPaused; } set {
            isPaused = value;
            if (isPaused) { Time.timeScale = 0; }
            else Time.timeScale = 1;
        } }

    Stage _currentStage;

    public Stage CurrentStage
    {
        get { return _currentStage; }
    }

    public static LevelManager Instance
    {
        get { return _instance; }
    }

    public float MaxHeight { get { return _maxHeight; } set { _maxHeight = value; } }

    /// <summary>
    /// Keeps one instance: a later copy destroys its own GameObject before registering, so Instance
    /// stays on the first.
    /// </summary>
    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        _instance = this;
    }

    private float _currentHeight;

    private int _currentStageNum;

    /// <summary>
    /// Reads _player.Rb, so Player.Start must already have assigned it; the player's position seeds
    /// both lastSpawnPosY and startPosition.
    /// </summary>
    private void Start()
    {
        _player = FindObjectOfType<Player>();
        _camera = FindObjectOfType<Camera>();
        _ui = FindObjectOfType<UIManager>();
        _backgroundGeneration = FindObjectOfType<BackgroundGeneration>();
        _btnManager = FindObjectOfType <ButtonsManager>();
        _currentStage = Stage.START;
        _currentStageNum = 0;
        lastSpawnPosY = _player.transform.position.y; 
        gravity = _player.Rb.gravityScale; 
        startPosition = _player.transform.position.y; 
        isGameOver = false;
        for (int i = 0; i < coinsPoolCount; i++)
        {
            GameObject obj = Instantiate(coin, transform.position, Quaternion.identity);
            obj.transform.parent = coinsFolder.transform;
            coinsQueue.Enqueue(obj);
            obj.SetActive(false);
        }
        for (int i = 0; i < platformPoolCount; i++)
        {
            GameObject _platform;
            // Random.Range(0, 5) returns 0 to 4, so 0, 1 and 2 pick a plain platform: about three
            // in five pooled platforms are plain, two in five destroyable.
            if (Random.Range(0, 5) < 3)
                _platform = platform;
            else _platform = platformDestroyable;
            GameObject obj = Instantiate(_platform, transform.position, Quaternion.identity);
            obj.transform.parent = platformFolder.transform;
            platformQueue.Enqueue(obj);
            obj.SetActive(false);
        }
        bg.enabled = true;
        // Seeds the spacing list with the starting coin's position so the first band's prefabs
        // keep clear of it.
        prefabsPos.Add(startingCoinPrefab);
        SpawnObj(typeOfSpawnedArea.COINS);
    }

    enum typeOfSpawnedArea
    {
        PLATFORMS,
        COINS
    }


    float _maxHeight;
    /// <summary>
    /// Fills one band: prefabs land between lastSpawnPosY + coinsSpawnOffsetArea and lastSpawnPosY
    /// + 2 * coinsSpawnOffsetArea, while coins or platforms start at lastSpawnPosY +
    /// coinsSpawnOffsetArea and climb in objSpawnOffset steps.
    /// </summary>
    void SpawnObj(typeOfSpawnedArea objType)
    {
        //Spawn power ups/debuffs
        int numOfPrefabs = Random.Range(1, 5);
        SpawnObjPrefabs(numOfPrefabs, objectsPrefabs, coinsFolder, 15);
        numOfPrefabs = Random.Range(0, 3);
        SpawnObjPrefabs(numOfPrefabs, powerUps.PowerUpsPrefabs, powerUps.PowerUpsFolder, 6);
        numOfPrefabs = Random.Range(0, 3);
        SpawnObjPrefabs(numOfPrefabs, powerUps.DebuffPrefabs, powerUps.DebuffsFolder, 6);
        numOfPrefabs = Random.Range(0, 3);
        // Range(0, 3) gives 0, 1 or 2, so after the decrement one obstacle spawns on one outcome
        // in three; a count of -1 makes the loop in SpawnObjPrefabs run zero times.
        numOfPrefabs--;
        SpawnObjPrefabs(numOfPrefabs, obstacles, powerUps.DebuffsFolder, 15);
        // Clears the spacing list after the band so prefabs are only kept apart from others in this
        // same band (and the first band from the starting coin).
        prefabsPos = new List<Vector2>();

        //Spawn coins/platforms

        //Check if the coins/platforms will be generated in a limited area without inputs
        float off = objSpawnOffset;
        // Smallest count whose steps span the whole area: with 200 and 20 it is ceil(10) + 1 = 11.
        int tempNum = Mathf.CeilToInt((coinsSpawnOffsetArea / off)) + 1;

        int maxNum = maxNumOfCoinsPerArea;
        if (objType == typeOfSpawnedArea.PLATFORMS)
            maxNum = maxNumOfPlatformsPerArea;
        // Keeps the random range valid when the minimum exceeds the configured cap, allowing four
        // counts from tempNum to tempNum + 3.
        if(tempNum > maxNum)
        {
            maxNum = tempNum + 3;
        }

            //Spawn coins/platforms
            int randomAmount = Random.Range(tempNum, maxNum + 1);

        // Random.Range with ints excludes its upper bound, hence maxNum + 1 above: with defaults,
        // a coin band holds 11 to 20 objects and a platform band 11 or 12.
        for (int i = 0; i < randomAmount; i++)
        {
            float typeOfSpawn = Random.Range(0, 3);
            off = objSpawnOffset;
            float spawnY = lastSpawnPosY + coinsSpawnOffsetArea + i * off;

            // Objects that would sit more than two areas above the player are pulled into the
            // lower band. For example, with lastSpawnPosY and player y both 0, i = 11 gives 420 >
            // 400, which becomes a random y from 40 to 200.
            if (spawnY > _player.transform.position.y + coinsSpawnOffsetArea + coinsSpawnOffsetArea)
            {
                spawnY = Random.Range(lastSpawnPosY + off * 2, lastSpawnPosY + coinsSpawnOffsetArea);
            }

            // X spans the visible width at the bottom of the screen, inset one unit from each
            // edge.
            float randomX = Random.Range(_camera.ScreenToWorldPoint(new Vector2(0, 0)).x + 1,
                    _camera.ScreenToWorldPoint(new Vector2(Screen.width, 0)).x - 1);

            if (objType == typeOfSpawnedArea.COINS)
                PoolObj(randomX, spawnY, coinsQueue);
            else PoolObj(randomX, spawnY, platformQueue);
        }
        lastSpawnPosY += coinsSpawnOffsetArea;
    }

    /// <summary>
    /// Places numOfPrefabs random picks from prefabsType by rejection sampling. A candidate point
    /// is redrawn until it lies at least range units from every recorded position; it is then
    /// instantiated under folder and recorded. X is inset eight units from the screen edges.
    /// </summary>
    void SpawnObjPrefabs(int numOfPrefabs, GameObject[] prefabsType, GameObject folder, int range)
    {
        for (int i = 0; i < numOfPrefabs; i++)
        {
            bool isCloseToPowerup = true;
            while (isCloseToPowerup)
            {
                Vector2 randomPosition = new Vector2(Random.Range(Camera.main.ScreenToWorldPoint(new Vector2(0, 0)).x + 8, Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0)).x - 8), Random.Range(lastSpawnPosY + coinsSpawnOffsetArea, lastSpawnPosY + coinsSpawnOffsetArea * 2));
                isCloseToPowerup = false;
                foreach (Vector2 powerUp in prefabsPos)
                {
                    if (Vector2.Distance(powerUp, randomPosition) < range)
                    {
                        isCloseToPowerup = true;
                        break;
                    }
                }
                if (!isCloseToPowerup)
                {
                    GameObject powertUp = Instantiate(prefabsType[Random.Range(0, prefabsType.Length)], randomPosition, Quaternion.identity);
                    powertUp.transform.parent = folder.transform;
                    prefabsPos.Add(powertUp.transform.position);
                }
            }
        }
    }

    /// <summary>
    /// Deactivates the object when any 2D collider is found within radius 4 of its position; up to
    /// 10 hits are gathered, but only the count is used.
    /// </summary>
    void CheckIntersections(GameObject obj)
    {
        Collider2D[] hitColliders = new Collider2D[10];
        int numCollidersObj = Physics2D.OverlapCircleNonAlloc(obj.transform.position, 4f, hitColliders);
        if (numCollidersObj > 0)
        {
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// Reuses the front object of the given queue at (spawnX, spawnY), restores its per-type look
    /// and moves it to the back; CheckIntersections may then hide it again.
    /// </summary>
    void PoolObj(float spawnX, float spawnY, Queue<GameObject> queuePool)
    {
        Vector2 objPos = new Vector2(spawnX, spawnY);
        GameObject obj = queuePool.Dequeue();
        // A destroyable platform can come back showing the broken sprite set by PlatformTouch, so
        // it is reset to the intact one.
        if(queuePool == platformQueue && obj.tag.Equals("Destroyable"))
        {
            obj.GetComponent<SpriteRenderer>().sprite = OriginalDestroyPlatSprite;
        }
        else if (queuePool == coinsQueue)
        {
            // The int overload returns 7 to 10, so coins get a uniform scale of 0.7, 0.8, 0.9 or
            // 1.0.
            float random = Random.Range(7, 11);
            obj.transform.localScale = new Vector3(random / 10, random / 10, 1);
        }
        obj.SetActive(true);
        obj.transform.position = objPos;

        queuePool.Enqueue(obj);

        CheckIntersections(obj);
    }


    /// <summary>
    /// Before the round starts, a press plays the start animation and shows the tutorial, and the
    /// release starts the round.
    /// </summary>
    private void Update()
    {
        if (!hasStarted)
        {
            if (Input.GetMouseButtonDown(0))
            {
                startAnimator.SetTrigger("SpaceDown");
                _ui.spaceBtn.SetActive(false);
                _ui.tutorialAnim.SetActive(true);
            }
            if (Input.GetMouseButtonUp(0))
            {
                AudioManager.Instance.Play(startBoostSound);
                startAnimator.SetTrigger("SpaceUp");
                hasStarted = true;
                _ui.GamePlayScreen.SetActive(true);
                _ui.tutorialAnim.SetActive(false);
            }
        }

        // Advances at most one stage per frame, telling the background before moving the index.
        if (IsNextStage())
        {
            _backgroundGeneration.UpdateStage(stageInfo[_currentStageNum + 1].Stage);
            _currentStage = stageInfo[_currentStageNum + 1].Stage;
            _currentStageNum++;
        }
        
        // On Android, the back key, read as Escape, pauses unless the end screen is up.
        if (Application.platform == RuntimePlatform.Android)
            if (!_ui.EndGameScreen.activeSelf)
                if (Input.GetKey(KeyCode.Escape))
                {
                    _btnManager.Pause();
                }
    }

    /// <summary>
    /// Opens the pause for either pause status, unless the end screen is already showing.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if(_ui.EndGameScreen.activeSelf == false)
        _btnManager.Pause();
    }

    /// <summary>
    /// Converts the player's y to height above startPosition; the score rises only past 1 unit and
    /// at or above the best so far. For example, a start of 2 and a y of 12 give 10.
    /// </summary>
    public void UpdateHeight(float yPos)
    {
        yPos -= startPosition;
        if(yPos > 1)
        {
            if(yPos >= _maxHeight)
            {
                _maxHeight = yPos;
                _ui.UpdateMetersScore(yPos);
            }      
        }

        // Spawns the next band once the player is within 5 units of lastSpawnPosY, a world y.
        if (lastSpawnPosY < yPos + startPosition + 5)
        {
            // Random.Range(0, 2) gives 0 or 1, choosing coins or platforms with equal odds.
            switch(Random.Range(0, 2))
            {
                case 0:
                    SpawnObj(typeOfSpawnedArea.COINS);
                    break;
                case 1:
                    {
                        SpawnObj(typeOfSpawnedArea.PLATFORMS);
                        break;
                    }
                default:
                    {
                        SpawnObj(typeOfSpawnedArea.COINS);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// True when a later stage exists and the camera's world y has passed its meters value; on the
    /// last entry it stays false.
    /// </summary>
    bool IsNextStage()
    {
        if (_currentStageNum == stageInfo.Length - 1)
            return false;
        if (_camera.transform.position.y > stageInfo[_currentStageNum + 1].meters)
            return true;
        return false;
    }

    /// <summary>
    /// gravityScale is zero after EndGame, so coins touched then still count and hide but no longer
    /// push the player.
    /// </summary>
    public void CoinCollected(GameObject coin)
    {
        coinsCollected++;
        AudioManager.Instance.Play(coinSound);
        if (_player.Rb.gravityScale != 0)
        {
            _player.AddForce(coinsForce);
        }
        coin.SetActive(false);
        _ui.UpdateCoinScore(coinsCollected);
    }

    /// <summary>
    /// Freezes vertical motion and gravity, adds this round's coins to the stored total and saves
    /// the rounded best height at once; the end screen follows a second later.
    /// </summary>
    public void EndGame()
    {
        isGameOver = true;
        _ui.powerUp.SetActive(false);
        AudioManager.Instance.PlayAnotherOnce(deadSound);
        Vector2 velocity = _player.Rb.velocity;
        velocity.y = 0;
        _player.Rb.velocity = velocity;
        _player.Rb.gravityScale = 0;
        _player.Animator.SetBool("Dead", true);
        StartCoroutine("EndGameCoroutine");
        GameManager.Instance.Coins += coinsCollected;
        SaveSystem.instance.SaveGame(Mathf.RoundToInt(_maxHeight), GameManager.Instance.Coins);
    }

    /// <summary>
    /// WaitForSeconds runs on scaled time, so a pause stretches the delay; if the game is paused
    /// when it ends, the end screen is not shown here.
    /// </summary>
    IEnumerator EndGameCoroutine()
    {
        yield return new WaitForSeconds(1f);
        _player.Collider.enabled = false;
        if (!isPaused)
        {
            isPaused = true;
            _ui.EndGameScreen.SetActive(true);
            _ui.GamePlayScreen.SetActive(false);
            _ui.EndGameScoreText.text = _maxHeight.ToString("0") + " m";
            // A stored high score above this round's rounded height is displayed; otherwise the
            // new-high-score label appears.
            if (GameManager.Instance.HighScore > Mathf.RoundToInt(_maxHeight))
            {
                _ui.HighScoreText.text = GameManager.Instance.HighScore.ToString("0") + " m";
                _ui.HighScoreFolder.SetActive(true);
            }
            else
            {
                _ui.HighScoreFolder.SetActive(false);
                _ui.NewHighScoreText.gameObject.SetActive(true);
            }
            Time.timeScale = 0f;
        }
    }

    /// <summary>
    /// Bounces only while vertical speed is below 2, so a player already rising fast passes
    /// through. A destroyable platform breaks in two touches: the first swaps in the broken sprite,
    /// the second hides the platform, and both bounce.
    /// </summary>
    public void PlatformTouch(GameObject colliderGameObject)
    {
        if (_player.Rb.velocity.y < 2)
        {
            if (colliderGameObject.CompareTag("Destroyable"))
            {
                AudioManager.Instance.Play(jumpWoodSound);
                SpriteRenderer spr = colliderGameObject.GetComponent<SpriteRenderer>();
                if (spr.sprite == destroyedPlatformSprite)
                {
                    colliderGameObject.SetActive(false);
                }
                else spr.sprite = destroyedPlatformSprite;
                _player.AddForce(platfromForce);
            }
            else if (colliderGameObject.CompareTag("Trampoline"))
            {
                AudioManager.Instance.Play(jumpTrampoline);
                _player.AddForce(trampolineForce);
            }
            else
            {
                AudioManager.Instance.Play(jumpSound);
                _player.AddForce(platfromForce);
            }
        }
    }

    public void SetPowerUp(GameObject powerup)
    {
        powerUps.SetPowerUp(powerup);
        AudioManager.Instance.Play(powerUpSound);
    }

    public void SetDebuff(GameObject debuff)
    {
        powerUps.SetDebuff(debuff);
        AudioManager.Instance.Play(powerUpSound);
    }

    public bool IsPowerUpOn()
    {
        return powerUps.IsPowerUpOn;
    }

    public bool IsDebuffOn()
    {
        return powerUps.DebuffActivated;
    }
    /// <summary>
    /// Swaps the object for a fresh coin instance at its x and y, with z set to 0; this coin is
    /// outside the pool.
    /// </summary>
    public void DespawnPowerUp(GameObject collider2DGameObject)
    {
        GameObject obj = Instantiate(coin, new Vector3(collider2DGameObject.transform.position.x, collider2DGameObject.transform.position.y, 0), Quaternion.identity);
        collider2DGameObject.SetActive(false);
    }
}
