using UnityEngine;

namespace CyneVik.Utils
{
    /// <summary>
    /// One instance of T, registered in Awake. Instance makes one on a new GameObject when none
    /// exists; InstanceWithoutCreating is null then.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }

        public static T InstanceWithoutCreating
        {
            get { return instance; }
        }

        protected virtual void Awake()
        {
            instance = this as T;
        }
    }
}
