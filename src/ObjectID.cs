using UnityEngine;

/// <summary>
/// Names a kind of object; objects are compared by the name of their ObjectID.
/// </summary>
public class ObjectID : ScriptableObject
{
}
