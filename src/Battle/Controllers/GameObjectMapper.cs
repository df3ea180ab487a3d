/*
 * Keeps one shared dictionary from GameObject to component, so code can get a board piece's
 * component from its GameObject. Instance creates the mapper and calls Init on first access. Add
 * ignores a key that is already present, so the first component stays. Get returns null and Delete
 * does nothing for unknown keys. Clear empties the map but keeps it.
 */
using UnityEngine;
using System.Collections.Generic;
using Battle.Components;

namespace Battle.Controllers
{
    public class GameObjectMapper
    {
        private static GameObjectMapper _instance;
        
        private Dictionary<GameObject, Component> objectMap;
        
        public static GameObjectMapper Instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = new GameObjectMapper();
                    _instance.Init();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Calling Init again replaces the map and drops every entry.
        /// </summary>
        public void Init()
        {
            objectMap = new Dictionary<GameObject, Component>();
        }

        public void Clear()
        {
            if (objectMap != null)
            {
                objectMap.Clear();
            }
        }

        public void Add(GameObject obj, Component component)
        {
            if (!objectMap.ContainsKey(obj))
            {
                objectMap.Add(obj, component);
            }
        }

        public void Delete(GameObject obj)
        {
            if (objectMap.ContainsKey(obj))
            {
                objectMap.Remove(obj);
            }
        }

        public Component Get(GameObject obj)
        {
            if (objectMap.ContainsKey(obj))
            {
                return objectMap[obj];
            }

            return null;
        }

        public int Count()
        {
            return objectMap.Count;
        }
    }
}
