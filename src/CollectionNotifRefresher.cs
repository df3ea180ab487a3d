/*
 * Refreshes each ball-type badge in its serialized array. Nothing here calls Refresh; a caller
 * must invoke it.
 */
using Data.Collection;
using UnityEngine;
using UnityEngine.UI;
public class CollectionNotifRefresher : MonoBehaviour
{
    [SerializeField]
    private CollectionTypeNotification[] _listCollectionTypeNotif;
    public void Refresh()
    {
        foreach (var collectionTypeNotif in _listCollectionTypeNotif)
        {
            collectionTypeNotif.Refresh();
        }
    }
}
