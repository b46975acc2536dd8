/*
 * Launches the player from a start pose. It swaps in the final sprite, stops the animator and
 * detaches the player from its parent so its transform moves on its own. It then gives the player
 * upward velocity, shows the player, plays its particles and pushes it. Camera following is
 * enabled only after the launch.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartScript : MonoBehaviour
{
    public Player         player;
    public Animator       Animator;
    public SpriteRenderer SpriteRenderer;
    public Sprite lastSprite;
    public CameraFollow cf;
    
    void PushPlayer()
    {
        SpriteRenderer.sprite = lastSprite;
        Animator.enabled             = false;
        player.transform.parent      = null;
        player.Rb.velocity           = new Vector2(0, 5);
        player.GetComponent<SpriteRenderer>().enabled = true;
        player.ps.Play();
        player.Push(450);
        cf.enabled = true;
    }
}
