/*
 * A component whose Start method is empty, so it does nothing.
 */
using UnityEngine;
public class CollectionItemNotification : MonoBehaviour
{
    public void Start()
    {

    }
}
