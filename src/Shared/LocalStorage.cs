/*
 * Wrapper over PlayerPrefs that prefixes every key with a namespace and an underscore, and records
 * each prefixed key it writes so that clearNamespace can delete them. The record is kept in
 * PlayerPrefs as one space-separated string under the namespace's NsKeys entry: the constructor
 * reads it and save writes it back. The AppText overloads forward key.ToString() to the string
 * versions.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Shared
{
    public class LocalStorage
    {
    	static readonly char KeysSeparator = ' ';

        private string _namespace;
        private HashSet<string> _keys;


        public LocalStorage(string namespaceName="")
        {
            _keys = new HashSet<string>();
            // Example: namespace "audio" with key "vol" is stored as "audio_vol", and its key list
            // as "audio_NsKeys". The default namespace gives keys that start with "_".
            _namespace = namespaceName + "_";

            var keysDataString = PlayerPrefs.GetString(getNamespaceKeysKey(), string.Empty);
            var keys = keysDataString.Split(KeysSeparator);
            foreach (var key in keys)
                _keys.Add(key);
        }

        private string getNamespaceKeysKey()
        {
            return _namespace + "NsKeys";
        }

        public void setInt(string key, int value)
        {
            PlayerPrefs.SetInt(addKey(key), value);
        }

        public void setInt(AppText key, int value)
        {
            setInt(key.ToString(), value);
        }

        public int getInt(string key, int defaultValue=0)
        {
            // Getters read the prefixed key without recording it. Only the setters, through
            // addKey, add keys to the set.
            return PlayerPrefs.GetInt(convertToActualKey(key), defaultValue);
        }

        public int getInt(AppText key, int defaultValue=0)
        {
            return getInt(key.ToString(), defaultValue);
        }

        public void setBool(string key, bool value)
        {
           setInt(key, value ? 1 : 0);
        }

        public void setBool(AppText key, bool value)
        {
           setBool(key.ToString(), value);
        }

        public bool getBool(string key, bool defaultValue=false)
        {
            // Booleans are stored as 1 or 0, and any nonzero stored int reads back as true.
            return getInt(key, (defaultValue ? 1 : 0)) == 0 ? false : true;
        }

        public bool getBool(AppText key, bool defaultValue=false)
        {
            return getBool(key.ToString(), defaultValue);
        }

        public void setFloat(string key, float value)
        {
           PlayerPrefs.SetFloat(addKey(key), value);
        }

        public float getFloat(string key, float defaultValue=0)
        {
            return PlayerPrefs.GetFloat(convertToActualKey(key), defaultValue);
        }

        public void setString(AppText key, string value)
        {
            setString(key.ToString(), value);
        }

        public void setString(string key, string value)
        {
            PlayerPrefs.SetString(addKey(key), value);
        }

        public string getString(AppText key, string defaultValue="")
        {
            return getString(key.ToString(), defaultValue);
        }

        public string getString(string key, string defaultValue="")
        {
            return PlayerPrefs.GetString(convertToActualKey(key), defaultValue);
        }

        public void save()
        {
            // The key list reaches PlayerPrefs only here, so keys written since the last save are
            // not known to a later instance until save runs.
            PlayerPrefs.SetString(getNamespaceKeysKey(), getKeysAsString());
            PlayerPrefs.Save();
        }

        private string getKeysAsString()
        {
            // The keys are joined with single spaces, so {"a_x", "a_y"} becomes "a_x a_y". The
            // order follows HashSet enumeration.
            string keys = null;
            foreach (var key in _keys)
            {
                if (keys == null)
                    keys = key;
                else
                    keys = keys + KeysSeparator + key;
            }
            return keys;
        }
        
        public void clearNamespace()
        {
            foreach (var key in _keys)
                PlayerPrefs.DeleteKey(key);
            _keys.Clear();
            PlayerPrefs.DeleteKey(getNamespaceKeysKey());
        }

        private string addKey(string key)
        {
            var actualKey = convertToActualKey(key);
            // The HashSet ignores duplicates, so writing the same key again does not lengthen the
            // saved list.
            _keys.Add(actualKey);
            return actualKey;
        }

        private string convertToActualKey(string key)
        {
            // Spaces are reported because the saved key list is split on spaces. The key is still
            // prefixed and used either way.
            Debug.LogError(!key.Contains(" "), "Invalid local storage key: " + key);
            return _namespace + key;
        }
    }
}
