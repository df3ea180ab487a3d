// Stand-in for Firebase Analytics (namespace Firebase.Analytics): only the members this project
// calls. Nothing is sent: each event and user property is written to the log as "[Analytics] ...".
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        readonly string _name;
        readonly string _value;

        public Parameter(string parameterName, string parameterValue)
        {
            _name = parameterName;
            _value = parameterValue;
        }

        public override string ToString()
        {
            return _name + "=" + _value;
        }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            var text = parameters == null || parameters.Length == 0 ? "" : " " + string.Join(", ", parameters.Select(p => p.ToString()));
            Debug.Log("[Analytics] " + name + text);
        }

        public static void SetUserProperty(string name, string property)
        {
            Debug.Log("[Analytics] user property " + name + "=" + property);
        }
    }
}
