/*
 * Drives one pooled ball. Spawn fetches and resets it, registers it with the ball manager and
 * colours it by threat. OnHit lowers its hit count and shows sparks. Once the count drops below
 * zero, it splits the ball into two smaller balls or, at level 0, scatters coins, then deactivates
 * it. Floor contact resets the ball's upward speed for its level.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallController : MonoBehaviour
{
    [SerializeField] Rigidbody2D rigidBody = null;
    [SerializeField] TMPro.TextMeshPro hitCountText = null;
    [SerializeField] float hitCount = 100.0f;

    bool isDead;
    float startingHitCount;

    [SerializeField] MeshRenderer meshRenderer = null;
    [SerializeField] SpriteRenderer spriteRenderer = null;

    public int level = 9;
    float sparksTime;

    /// <summary>
    /// Counts spawns; Spawn uses it to spread balls over 60 depth slots.
    /// </summary>
    static public int instanceCtr = 0;

    #region Properties
    public float HitCount { get { return this.hitCount; } set { this.hitCount = value; } }
    #endregion

    public static BallController Spawn (Vector2 force, int level, float hitCount, Vector3 position)
    {
        // Depth cycles through 60 values: counter 0 gives z 0.06, counter 59 gives 1.83, and
        // counter 60 returns to 0.06.
        position.z = (2 + instanceCtr % 60) * 0.03f; // We need this to make the sprite orders work well.
        GameObject go = ResourceManager.Instance.ballPool.Fetch(position, Quaternion.identity);
        BallController controller = go.GetComponent<BallController>();

        // Force wouldn't apply if rigidbody is not set to active yet.
        // So we set velocity and angular velocity here.
        controller.rigidBody.velocity = Vector2.zero;
        controller.rigidBody.angularVelocity = 0.0f;
        controller.rigidBody.AddForce(force);
        controller.rigidBody.AddTorque(UnityEngine.Random.Range(-0.2f, 0.2f), ForceMode2D.Impulse);
        controller.level = level;
        controller.HitCount = hitCount;
        controller.isDead = false;
        controller.Init();

        ++instanceCtr;
        GameManager.Instance.ballManager.Add(controller);

        return controller;
    }

    void OnDisable()
    {
        GameManager.Instance.ballManager.Remove(this);
    }

    // Use this for initialization
    void Init ()
    {
        startingHitCount = hitCount;
        this.transform.localScale = Vector3.one * GameManager.Instance.ballScale[level];
        // The label is the hit count floored plus one, e.g. 100 shows 101 and 0.4 shows 1, because
        // the ball only breaks once the count falls below zero.
        hitCountText.text = (Mathf.FloorToInt(hitCount) + 1).ToString();

        SetupMaterials();
    }

    void SetupMaterials()
    {
        float threatPercent = GameManager.Instance.levelManagerRef.GetThreatPercent(Mathf.FloorToInt(hitCount));
        // Threat scales into the colour table and is floored: with 5 colours, a threat of 0.6
        // gives 2.4, so index 2; a negative threat leaves the colour unchanged.
        float colorPercent = threatPercent * (GameManager.Instance.ballColors.Length - 1);

        if (colorPercent >= 0.0f)
        {
            spriteRenderer.color = GameManager.Instance.ballColors[Mathf.FloorToInt(colorPercent)];
        }
    }

    public void OnHit (float damage, Transform damageDealer)
    {
        GameManager.Instance.AddScore(1);

        hitCount -= damage;
        hitCountText.text = (Mathf.FloorToInt(hitCount) + 1).ToString();

        // Sparks are limited by real time to one burst per 0.01 seconds, however many bullets hit
        // within that span.
        if (Time.realtimeSinceStartup - sparksTime > 0.01f)
        {
            GameObject sparks = ResourceManager.Instance.sparksParticleSystemPool.Fetch(damageDealer.position, Quaternion.identity);
            ParticleSystem sparksSystem = sparks.GetComponent<ParticleSystem>();
            ParticleSystem.MainModule sparksMain = sparksSystem.main;
            sparksMain.startColor = spriteRenderer.color;
            sparksTime = Time.realtimeSinceStartup;
        }

        SetupMaterials();

        // DESTROY
        if (hitCount < 0.0f && isDead == false)
        {
            CameraShake.Instance.Shake(0.1f);

            PersistantData.Instance.BallBlasted();

            ResourceManager.Instance.hitParticleSystemPool.Fetch(this.transform.position, Quaternion.identity);

            if (level > 0)
            {
                // Each child gets half of this ball's starting count, not its remaining one, and
                // the two are pushed up to the left and right.
                Spawn(new Vector2(-100.0f, 150.0f), level - 1, startingHitCount / 2.0f, this.transform.position);
                Spawn(new Vector2(100.0f, 150.0f), level - 1, startingHitCount / 2.0f, this.transform.position);
            }
            else
            {
                // Coins are split in two with the fraction carried over: 5 coins plus a 0.5
                // remainder gives 5.5, which yields halves of 2 and 3 with 0.5 stored for the next
                // ball.
                float adjustedCoinValue = PersistantData.Instance.GetNumberOfCoinsToSpawn() + GameManager.Instance.RemainderCoins;
                int coinHalf1 = Mathf.FloorToInt(adjustedCoinValue / 2.0f);
                float newRemainder = adjustedCoinValue - coinHalf1;
                int coinHalf2 = Mathf.FloorToInt(newRemainder);
                GameManager.Instance.RemainderCoins = newRemainder - (float)coinHalf2;

                CoinController.Spawn(new Vector2(Random.Range(-200, 200), Random.Range(150, 300)), coinHalf1, this.transform.position);
                CoinController.Spawn(new Vector2(Random.Range(-200, 200), Random.Range(150, 300)), coinHalf2, this.transform.position);

            }

            isDead = true;
            // When OnBallDestroyed runs, any children are already registered and this ball is
            // still listed; SetActive(false) then fires OnDisable, which removes it from the ball
            // manager.
            GameManager.Instance.levelManagerRef.OnBallDestroyed();
            this.gameObject.SetActive(false);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        ObjectTypeID objectType = collision.gameObject.GetComponent<ObjectTypeID>();
        if (objectType && objectType.objectID.name == GameManager.Instance.floorObjectID.name)
        {
            Vector2 vel = rigidBody.velocity;
            // A floor hit replaces vertical speed with the level's bounce velocity, so each bounce
            // starts with the same speed for that level.
            vel.y = GameManager.Instance.ballBounceVelocity[level];
            rigidBody.velocity = vel;

            // Shake grows with level: level 3 gives 0.15 and level 0 gives 0.
            CameraShake.Instance.Shake(0.05f * level);
        }
    }
}
