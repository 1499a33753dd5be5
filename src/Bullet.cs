/*
 * Moves a pooled bullet straight up and slides it sideways to its slot in a volley. On its first
 * trigger contact it disables itself and damages the ball it touched, if any.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public Rigidbody2D rigidBody { get; set; }
    private float speedX = 1.2f;

    private void OnEnable()
    {
        rigidBody = GetComponent<Rigidbody2D>();
        rigidBody.velocity = new Vector2(0.0f, 10.0f);
    }

    public void MoveXTo (float posX)
    {
        StopAllCoroutines();
        StartCoroutine(OnMoveXTo(posX));
    }

    IEnumerator OnMoveXTo (float desiredX)
    {
        float duration = 0.1f;
        float time = 0.0f;
        float startX = rigidBody.position.x;

        while (time < duration)
        {
            yield return new WaitForFixedUpdate();

            // Eases out over 0.1 seconds: halfway, percent is 1 - 0.5², so 0.75 of the distance is
            // covered.
            float percent = 1.0f - (time / duration);
            percent = 1.0f - percent * percent;

            float newX = Mathf.Lerp(startX, desiredX, percent);
            Vector2 newPos = new Vector2(newX, rigidBody.position.y);
            rigidBody.position = newPos;

            time += Time.fixedDeltaTime;
        }

        // Snaps to the exact target, since the loop stops on elapsed time and may leave the last
        // step short.
        Vector2 finalPos = new Vector2(desiredX, rigidBody.position.y);
        rigidBody.position = finalPos;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        gameObject.SetActive(false);
        BallController ball = GameManager.GetBallController(collision);
        if (ball)
        {
            ball.OnHit(PersistantData.Instance.GetBulletDamage(), this.transform);
        }

    }
}
