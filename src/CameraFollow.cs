/*
 * Moves the camera vertically after the player with a smoothed follow. While the player falls the
 * follow speed drains, and the game ends once the camera has nearly stopped and the player sits
 * low on the screen.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Player target;
    public float speed = 1;
    public float YOffset = 10f;
    public float _currentSpeed = 10;

    private void Start()
    {
        _currentSpeed = speed;
    }

    void FixedUpdate()
    {
        if (LevelManager.Instance.isGameOver) return;

        if (!target.IsFalling) _currentSpeed = speed;
        else
        {
            int multi = 1;
            if (_currentSpeed < 6) multi = 3;
            // Speed drops 12 per second, tripled below 6. Lerp clamps its factor, so a speed at or
            // below zero leaves the camera still.
            _currentSpeed -= 12 * Time.deltaTime * multi;
        }

        Vector3 pos = transform.position;
        pos.y = Mathf.Lerp(pos.y, target.transform.position.y + YOffset, Time.deltaTime * _currentSpeed);
        transform.position = pos;


        if (_currentSpeed <= 1.5f && Camera.main.WorldToViewportPoint(target.transform.position).y < 0.35f)
        {
            target.Rb.gravityScale = 0;
            LevelManager.Instance.EndGame();
            enabled = false;
        }
    }

}
