/*
 * Stores any value in PlayerPrefs as a Json.NET string under a key and reads it back. A key that
 * is absent gives default(T), which is null for classes.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace PrefsSerializer {
    public static class Serializer {
        public static T LoadfromPlayerPrefs<T>(string key) {
            if(!PlayerPrefs.HasKey(key))
                return default(T);
            return JsonConvert.DeserializeObject<T>(PlayerPrefs.GetString(key));
        }

        public static void SavetoPlayerPrefs<T>(string key, T value) {
            PlayerPrefs.SetString(key, JsonConvert.SerializeObject(value));
        }
    }
}
