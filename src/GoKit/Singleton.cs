using UnityEngine;

namespace Gokit
{
    /// <summary>
    /// MonoBehaviour base whose Instance is the active T in the loaded scenes, found on demand and
    /// cached; a destroyed one compares equal to null and is looked up again. It declares no engine
    /// message, so subclasses keep their own Awake.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T s_instance = null;

        public static T Instance {
            get {
                if (s_instance == null) {
                    s_instance = FindObjectOfType<T>();
                }
                return s_instance;
            }
        }
    } // Singleton
} // Gokit
