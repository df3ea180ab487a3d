// Stand-in for UnityEngine.Resources and ResourceRequest (Unity engine): only the members this
// project calls. Resources.Load<T>(path) reads <AppContext.BaseDirectory>/Resources/<path>.json
// with Newtonsoft.Json, the way Unity serialises: public fields and [SerializeField] fields (not
// properties). A ScriptableObject is made by ScriptableObject.CreateInstance and filled in with
// JsonConvert.PopulateObject. Art with no json gives a blank placeholder: a GameObject prefab is a
// template GameObject in no scene (never active, never updated; Instantiate it to use it), any
// other non-ScriptableObject asset (Sprite, AudioClip...) a new blank object. A ScriptableObject
// with no json is missing: null. The same path and type give the same object each time, as in
// Unity. LoadAsync loads at once: the request is already done. Loads hold a lock: the game also
// loads from the thread the Firebase fetch ends on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public sealed class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;

        public Object asset
        {
            get { return m_Asset; }
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        private static readonly object s_Lock = new object();

        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsContractResolver(),
        };

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest { m_Asset = Load(path, typeof(T)), m_IsDone = true };
        }

        private static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            lock (s_Lock)
            {
                Object asset;
                if (s_Loaded.TryGetValue(key, out asset) && asset != null)
                    return asset;
                asset = Read(path, type);
                if (asset != null)
                    s_Loaded[key] = asset;
                return asset;
            }
        }

        private static Object Read(string path, Type type)
        {
            string name = Path.GetFileName(path);
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            Object asset;
            if (File.Exists(file))
            {
                string json = File.ReadAllText(file);
                if (typeof(ScriptableObject).IsAssignableFrom(type))
                    asset = ScriptableObject.CreateInstance(type);
                else
                    asset = (Object)Activator.CreateInstance(type, true);
                JsonConvert.PopulateObject(json, asset, s_Settings);
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
                return null;
            else if (type == typeof(GameObject))
                asset = new GameObject(name, true, typeof(Transform));
            else if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            else
                asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        internal static void Reset()
        {
            lock (s_Lock)
                s_Loaded.Clear();
        }

        // Unity's serialised members: public fields and [SerializeField] fields, inherited ones too.
        private sealed class UnityFieldsContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(flags))
                    {
                        if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly)
                            continue;
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                            members.Add(f);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }
    }
}
