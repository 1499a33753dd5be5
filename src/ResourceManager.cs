using UnityEngine;

/// <summary>
/// Holds the object pools and is kept across scene loads, so pooled objects are reused between
/// rounds.
/// </summary>
public class ResourceManager : MonoBehaviour
{
    public ObjectPool ballPool;
    public ObjectPool bulletPool;
    public ObjectPool coinPool;
    public ObjectPool coinFloatingTextPool;
    public ObjectPool muzzleFlashPool;
    public ObjectPool sparksParticleSystemPool;
    public ObjectPool hitParticleSystemPool;
    public ObjectPool coinPickupParticleSystemPool;
    public ObjectPool destroyedCannonParticleSystemPool;
    public ObjectPool upgradeParticleSystemPool;

    private static ResourceManager instance;

    public static ResourceManager Instance { get { return instance; } }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            // A duplicate created by reloading the scene removes itself.
            Destroy(this.gameObject);
        }
    }
}
