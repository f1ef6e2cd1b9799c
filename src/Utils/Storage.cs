/*
 * Thin static wrapper over Unity's PlayerPrefs: GetInt returns the given default for a key that
 * was never set, and writes are only sure to reach disk after Save is called or the application
 * quits.
 */
using UnityEngine;

namespace Dorletra.Application.Utils
{
    /// <summary>
    /// Saved values, kept in PlayerPrefs.
    /// </summary>
    public static class Storage
    {
        public static int GetInt(string key, int value = 0)
        {
            return PlayerPrefs.GetInt(key, value);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
