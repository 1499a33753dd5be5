/// <summary>
/// One ball of a level: it comes after time seconds, at level 0 to 3, with hitCount before the
/// level's hit point multiplier.
/// </summary>
[System.Serializable]
public class SpawnData
{
    public float time;
    public int level;
    public float hitCount;
}
