/*
 * Gives player data a JSON form through Json.NET: Serialize writes the current instance as a
 * string, and Deserialize hands a JSON string to the same library.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;
using UnityEngine;

namespace Assets.Scripts
{
    [DataContractAttribute]
    public class PlayerData
    {
        [DataMemberAttribute]
        public static string PlayerNickame;

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static void Deserialize(string jsonString)
        {
            JsonConvert.DeserializeObject<PlayerData>(jsonString);
        }

    }
}
