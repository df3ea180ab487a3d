/*
 * Holds a user's collection record and builds it from a JSON token, copying Id, Name and each
 * integer of the ListBallCollected array into a new list.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Data.Collection
{
    public class UserCollection
    {
        public int Id;
        public string Name;
        public List<int> ListBallCollected;

        public UserCollection()
        {

        }

        public UserCollection(JToken jToken)
        {
            Id = (int)jToken["Id"];
            Name = (string)jToken["Name"];
            ListBallCollected = new List<int>();
            foreach (var theBall in jToken["ListBallCollected"] as JArray) {
                ListBallCollected.Add ((int)theBall);
            }
        }
    }
}
