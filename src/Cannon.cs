/*
 * Moves the cannon toward the held pointer, keeping x between -2.5 and 2.5. While the pointer is
 * held, it fires volleys from the bullet pool, sized to keep the upgraded bullets per second even
 * when volleys are capped at rateOfFire. Touching a coin collects it. The first ball contact
 * destroys the cannon, reports a failed level and opens the level-not-cleared screen. Short
 * coroutines pulse the cannon's scale on each volley and flash a red sprite on death.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Cannon : MonoBehaviour
{
    public Transform muzzleFlashTransform;
    [SerializeField] Transform bulletExitTransform = null;

    [SerializeField] float rateOfFire = 0.05f;
    [SerializeField] float moveSpeed = 15.0f;

    float firingTime = 0.1f;
    [SerializeField] GameObject redSprite = null;

    float remainingShots = 0.0f;
    bool isDead = false;
    [SerializeField] Transform cannonScaleTransform = null;
    Coroutine bobbleCoroutine;

    void Update ()
    {
        if (GameManager.Instance.levelManagerRef == null ||
            GameManager.Instance.levelManagerRef.gameObject.activeInHierarchy == false )
        {
            return;
        }

        // Movement and firing happen only while the button is held and not over UI, so firingTime
        // counts down only during those frames.
        if (GameManager.IsPointerOverGameObject() == false && Input.GetMouseButton(0))
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            if (mousePos.x < -2.5f)
            {
                mousePos.x = -2.5f;
            }

            if (mousePos.x > 2.5f)
            {
                mousePos.x = 2.5f;
            }

            mousePos.y = this.transform.position.y;
            mousePos.z = this.transform.position.z;

            this.transform.position = Vector3.MoveTowards(this.transform.position, mousePos, moveSpeed * Time.deltaTime);

            HandleShooting();
        }
    }

    void HandleShooting ()
    {
        // FIRE
        if (isDead == false && GameManager.Instance.GameOver == false)
        {
            firingTime -= Time.deltaTime;
            if (firingTime <= 0.0f)
            {
                // The volley interval is the longer of one bullet's interval and rateOfFire: at 10
                // bullets per second it is 0.1, and at 100 it is 0.05.
                if (1.0f / PersistantData.Instance.GetBulletsPerSecond() > rateOfFire)
                {
                    firingTime = 1.0f / PersistantData.Instance.GetBulletsPerSecond();
                }
                else
                {
                    firingTime = rateOfFire;
                }

                // Fractional bullets carry over: at 30 per second and a 0.05 second interval, f is
                // 1.5, so 1 bullet fires and 0.5 is kept, making the next volley 2.
                float f = PersistantData.Instance.GetBulletsPerSecond() * firingTime + remainingShots;
                int numToSpawn = Mathf.FloorToInt(f);
                remainingShots = f - numToSpawn;

                float space = 0.1f;
                // Integer division centres the row: 5 bullets start at -0.2, and 4 start at -0.15
                // after the half-space shift, giving offsets -0.15, -0.05, 0.05 and 0.15.
                float _posX = -(numToSpawn / 2) * space;

                if (numToSpawn > 0 && numToSpawn % 2 == 0)
                {
                    _posX += space / 2.0f;
                }

                for (int i = 0; i < numToSpawn; ++i)
                {
                    Bullet bullet = ResourceManager.Instance.bulletPool.Fetch(bulletExitTransform.position, Quaternion.identity).GetComponent<Bullet>();
                    bullet.MoveXTo(bulletExitTransform.position.x + _posX + space * i);
                }

                if (numToSpawn > 0)
                {
                    ResourceManager.Instance.muzzleFlashPool.Fetch(Vector3.zero, Quaternion.Euler(-90.0f, 0.0f, 0.0f));

                    // Only one scale pulse runs at a time; BobbleUpAndDown clears the handle when
                    // it ends.
                    if (bobbleCoroutine == null)
                        bobbleCoroutine = StartCoroutine(BobbleUpAndDown());
                }
            }
        }
    }

    IEnumerator BobbleUpAndDown()
    {
        cannonScaleTransform.DOScale(1.1f, 0.1f);
        yield return new WaitForSecondsRealtime(0.1f);
        cannonScaleTransform.DOScale(1.0f, 0.1f);
        yield return new WaitForSecondsRealtime(0.1f);
        bobbleCoroutine = null;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Coins are collected before the death and game-over checks, so they are still picked up
        // after the cannon is destroyed.
        CoinController coinController = GameManager.GetCoinController(collision);
        if (coinController)
        {
            PersistantData.Instance.AddCoins(coinController.coinValue);
            coinController.ShowFloatingText();
            ResourceManager.Instance.coinPickupParticleSystemPool.Fetch(coinController.transform.position, Quaternion.identity);
            coinController.gameObject.SetActive(false);
        }

        if (isDead)
        {
            return;
        }

        if (GameManager.Instance.GameOver)
        {
            return;
        }

        BallController ballController = GameManager.GetBallController(collision);
        if (ballController)
        {
            // Set first so further ball contacts are ignored and the failed level is reported
            // once.
            isDead = true;
            ResourceManager.Instance.destroyedCannonParticleSystemPool.Fetch(this.transform.position, Quaternion.identity);
            StartCoroutine(FlashDeathSprites());
            PersistantData.Instance.OnFailedLevel();
            GameManager.Instance.GotoLevelNotClearedScreen();
        }
    }

    /// <summary>
    /// Flashes four times, 0.1 seconds on and 0.2 off, using real-time waits so Time.timeScale does
    /// not slow it.
    /// </summary>
    IEnumerator FlashDeathSprites ()
    {
        redSprite.SetActive(true);
        yield return new WaitForSecondsRealtime(0.1f);
        redSprite.SetActive(false);
        yield return new WaitForSecondsRealtime(0.2f);
        redSprite.SetActive(true);
        yield return new WaitForSecondsRealtime(0.1f);
        redSprite.SetActive(false);
        yield return new WaitForSecondsRealtime(0.2f);
        redSprite.SetActive(true);
        yield return new WaitForSecondsRealtime(0.1f);
        redSprite.SetActive(false);
        yield return new WaitForSecondsRealtime(0.2f);
        redSprite.SetActive(true);
        yield return new WaitForSecondsRealtime(0.1f);
        redSprite.SetActive(false);
    }
}
