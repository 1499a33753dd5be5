using UnityEngine;

public class ObjectTypeID : MonoBehaviour
{
    public ObjectID objectID;
}
