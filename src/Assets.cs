using UnityEngine;
using Util;

/// <summary>
/// Makes and removes game objects. There is no pool: Clone instantiates and then calls OnSpawn
/// on the clone's IPoolListener components, Destroy calls OnRecycle on them and destroys.
/// </summary>
public static class Assets
{
    public static T Clone<T>(T original) where T : Object
    {
        T clone = Object.Instantiate(original);
        GameObject gameObject = clone as GameObject;
        if (gameObject == null && clone is Component)
        {
            gameObject = (clone as Component).gameObject;
        }
        if (gameObject != null)
        {
            foreach (var listener in gameObject.GetComponentsInChildren<IPoolListener>(true))
            {
                listener.OnSpawn();
            }
        }
        return clone;
    }

    public static void Destroy(GameObject gameObject)
    {
        if (gameObject == null)
        {
            return;
        }
        foreach (var listener in gameObject.GetComponentsInChildren<IPoolListener>(true))
        {
            listener.OnRecycle();
        }
        Object.Destroy(gameObject);
    }
}
