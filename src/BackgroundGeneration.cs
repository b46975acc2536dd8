/*
 * Scrolls a stack of background tiles and parallax layers with the camera this component sits on,
 * and swaps in the next stage's backdrop as the level climbs. LateUpdate leapfrogs the tiles of
 * each non-null entry in levels and moves every object in allObjects by a share of the camera's
 * vertical movement. UpdateStage marks one tile as endPiece and stacks end-of-stage sprites above
 * it. Once that tile leaves the view, repositionChildObjects calls ChangeSprites, which promotes
 * levels[1] and activates the following background. Start must run first, because it sets the
 * camera bounds and the tile height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackgroundGeneration : MonoBehaviour
{
    [SerializeField] float heightOfBackground = 38.4f;
    public GameObject whiteRockBackground;
    public GameObject cloudsBackground;
    public GameObject spaceBackground;
    public GameObject starsBackground;
    public Sprite[] endRockSpritesObj;
    public GameObject spriteObj;
    public Sprite treeSprite;
    public Sprite[] endTreeSprite;
    public Sprite[] endWhiteRocksSprites;
    public Sprite[] endCloudsSprites;
    public Sprite[] endSpaceStars;
    public Sprite sunSprite;
    public GameObject starBunny;
    public SpriteRenderer[] starsParts;

    Camera mainCamera;
    Vector2 screenBounds;
    bool isChanging = false;

    /// <summary>
    /// Tile after which the current stage ends, or null when no stage change is pending. SetNewEnd
    /// sets it, and repositionChildObjects clears it.
    /// </summary>
    GameObject endPiece = null;
    [SerializeField]
    GameObject[] levels;
    [SerializeField]
    List<GameObject> allObjects;
    Vector3 lastScreenPosition;


    // Start is called before the first frame update
    void Start()
    {
        mainCamera = gameObject.GetComponent<Camera>();
        // Computed once from the starting camera position and later used as a fixed vertical
        // offset for the visible edge.
        screenBounds = mainCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, mainCamera.transform.position.z));

        // Replaces the serialized height, so every tile is assumed to be exactly as tall as the
        // tree sprite.
        heightOfBackground = treeSprite.bounds.size.y;
        lastScreenPosition = transform.position;
    }

    void repositionChildObjects(GameObject obj)
    {
        // GetComponentsInChildren includes the Background object itself at index 0, so the tiles
        // start at index 1, in sibling order.
        Transform[] children = GetChildBackgrounds(obj);

        if (endPiece == children[2].gameObject)
        {
            // Waits until the end tile has scrolled off screen before hiding the neighbouring
            // tiles and switching to the next stage.
            if (!endPiece.GetComponent<SpriteRenderer>().isVisible)
            {
                children[1].gameObject.GetComponent<SpriteRenderer>().enabled = false;
                children[3].gameObject.GetComponent<SpriteRenderer>().enabled = false;
                endPiece = null;
                ChangeSprites();
            }
        }

        if (children.Length > 1)
        {
            GameObject firstBackgroundPart = children[1].gameObject;
            GameObject lastBackgroundPart = children[children.Length - 1].gameObject;

            // Example with a height of 38.4 and the last tile at y 76.8: once the camera y plus
            // the bounds offset passes 115.2, the lowest tile moves to y 115.2. SetAsLastSibling
            // keeps index 1 as the lowest tile for the next check.
            if (transform.position.y + screenBounds.y > lastBackgroundPart.transform.position.y + heightOfBackground)
            {
                firstBackgroundPart.transform.SetAsLastSibling();
                firstBackgroundPart.transform.position = new Vector3(lastBackgroundPart.transform.position.x, lastBackgroundPart.transform.position.y + heightOfBackground, lastBackgroundPart.transform.position.z);
            } 
            else if(transform.position.y - screenBounds.y < firstBackgroundPart.transform.position.y - heightOfBackground)
            {
                lastBackgroundPart.transform.SetAsFirstSibling();
                lastBackgroundPart.transform.position = new Vector3(firstBackgroundPart.transform.position.x, firstBackgroundPart.transform.position.y - heightOfBackground, firstBackgroundPart.transform.position.z);
            }
        }
    }

    void ChangeSprites()
    {
        // Retires the old background by deactivating its first child, then makes the waiting
        // background current. The branch below activates the background for the stage just
        // reached.
        levels[0].transform.GetChild(0).gameObject.SetActive(false);
        levels[0] = levels[1];

        if (LevelManager.Instance.CurrentStage == LevelManager.Stage.ROCK)
        {
            whiteRockBackground.SetActive(true);
            levels[1] = whiteRockBackground;
        }
        else if(LevelManager.Instance.CurrentStage == LevelManager.Stage.WHITE_ROCK)
        {
            cloudsBackground.SetActive(true);
            levels[1] = cloudsBackground;
        }
        else if (LevelManager.Instance.CurrentStage == LevelManager.Stage.CLOUDS)
        {
            // Entering space also starts the slow darkening of the sky colour.
            StartCoroutine(BlendBackground());
            spaceBackground.SetActive(true);
            levels[1] = spaceBackground;
        }
        else if(LevelManager.Instance.CurrentStage == LevelManager.Stage.SPACE)
        {
            starsBackground.SetActive(true);
            levels[1] = starsBackground;
        } else if(LevelManager.Instance.CurrentStage == LevelManager.Stage.STARS)
        {
            levels[1] = null;
        }

    }

    IEnumerator BlendBackground()
    {
        // After a 5 second delay, every 0.1 s the camera colour moves a small fraction toward dark
        // blue. The loop runs until the colour compares equal to darkColor.
        yield return new WaitForSeconds(5);
        Color darkColor = new Color(0f, 0f, 0.2f);
        while (Camera.main.backgroundColor != darkColor)
        {
            Camera.main.backgroundColor = Color.Lerp(Camera.main.backgroundColor, darkColor, 0.15f * Time.deltaTime);
            yield return new WaitForSeconds(0.1f);
        }
    }

    private void LateUpdate()
    {
        // Tiles are not recycled during the TREE stage.
        if (LevelManager.Instance.CurrentStage != LevelManager.Stage.TREE) {
            foreach (GameObject level in levels)
            {
                if (level != null)
                {
                    repositionChildObjects(level);
                }
            }
        }

        foreach (GameObject currentObj in allObjects)
        {
            // Example: with the camera at z -10 and an object at z 40, the factor is 1 - 0.25 =
            // 0.75. The object follows 75% of the camera's rise, so on screen it drifts at a
            // quarter of the speed. An object at or nearer than the camera's depth gets a factor
            // of 0 and stays put.
            float parallaxObjFactor = 1 - Mathf.Clamp01(Mathf.Abs(transform.position.z / currentObj.transform.position.z));
            float distanceTraveledOnY = transform.position.y - lastScreenPosition.y;
            currentObj.transform.Translate(Vector3.up * (distanceTraveledOnY * parallaxObjFactor));
        }

        // Stored after the loop, so the next frame measures only that frame's camera movement.
        lastScreenPosition = transform.position;
    }

    public void UpdateStage(LevelManager.Stage stage)
    {
        isChanging = true;
        // Works on the background currently in use. The cases below rely on it having at least
        // four transforms, counting the Background object itself.
        Transform[] children = GetChildBackgrounds(levels[0]);
        if (stage == LevelManager.Stage.TREE)
        {
            // At the start, the top tile becomes a tree and is lifted two tile heights.
            children[3].GetComponent<SpriteRenderer>().sprite = treeSprite;
            children[3].position = new Vector3(children[3].position.x, children[3].position.y + heightOfBackground * 2, children[3].position.z);
        } else if (stage == LevelManager.Stage.ROCK) {
            // Each later stage hides the lowest tile and makes it the end marker. SpawnEndOfStage
            // positions from endPiece, so SetNewEnd must come first.
            SetNewEnd(children[1].gameObject);
            SpawnEndOfStage(endTreeSprite);
        } else if(stage == LevelManager.Stage.WHITE_ROCK)
        {
            SetNewEnd(children[1].gameObject);
            SpawnEndOfStage(endRockSpritesObj);
        } else if(stage == LevelManager.Stage.CLOUDS)
        {
            SetNewEnd(children[1].gameObject);
            SpawnEndOfStage(endWhiteRocksSprites);
            GameObject sun = Instantiate(spriteObj, levels[1].transform.position + new Vector3(0, 320, 40), Quaternion.identity, levels[1].transform);
            sun.GetComponent<SpriteRenderer>().sprite = sunSprite;
            // A negative sorting order draws the sun behind the other sprites of the next
            // background.
            sun.GetComponent<SpriteRenderer>().sortingOrder = -1;
        } else if(stage == LevelManager.Stage.SPACE)
        {
            SetNewEnd(children[1].gameObject);
            SpawnEndOfStage(endCloudsSprites);
            GameObject bunny = Instantiate(starBunny, levels[1].transform.position + new Vector3(0, 420, 50), Quaternion.identity, levels[1].transform);
        } else if(stage == LevelManager.Stage.STARS)
        {
            // The final stage promotes the stars background directly, leaves no next background
            // and fades the stars in.
            levels[0].transform.GetChild(0).gameObject.SetActive(false);
            levels[0] = levels[1];
            levels[1] = null;
            StartCoroutine(SetStarsTransparency());
        }
        isChanging = false;
    }

    IEnumerator SetStarsTransparency()
    {
        // Adds 0.01 alpha to every star renderer each 0.1 s until the first renderer reaches full
        // opacity. Starting from 0, that takes about 100 steps, roughly 10 seconds.
        while(starsParts[0].color.a < 1)
        {
            foreach(SpriteRenderer starsPart in starsParts)
            {
                starsPart.color += new Color(0, 0, 0, 0.01f); 
            }
            yield return new WaitForSeconds(0.1f);
        }

        yield return null;
    }

    void SpawnEndOfStage(Sprite[] newSprites)
    {
        for (int i = 0; i < newSprites.Length; i++)
        {
            Sprite sprite = newSprites[i];
            // Example with endPiece at y 0 and a height of 38.4: sprite 0 goes to y 76.8 and
            // sprite 1 to y 115.2. The sprites are parented to the current background so they
            // scroll with it.
            GameObject spawned = Instantiate(spriteObj, endPiece.transform.position + new Vector3(0, heightOfBackground * (i + 2), 0), Quaternion.identity, levels[0].transform);
            spawned.GetComponent<SpriteRenderer>().sprite = sprite;
            spawned.GetComponent<SpriteRenderer>().enabled = true;
        }
    }

    void SetNewEnd(GameObject child)
    {
        child.GetComponent<SpriteRenderer>().enabled = false;
        endPiece = child;
    }

    Transform[] GetChildBackgrounds(GameObject folder)
    {
        // Returns the subtree of the first descendant whose name contains "Background", or null if
        // there is none.
        Transform[] children = folder.GetComponentsInChildren<Transform>();
        foreach(Transform child in children)
        {
            if (child.name.Contains("Background"))
            {
                Transform[] background = child.GetComponentsInChildren<Transform>();

                return background;
            }
        }
        return null;
    }

}
