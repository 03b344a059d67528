/*
 * Gives each subclass type one shared component that survives scene loads. The instance getter
 * creates it on first use, preferring a Resources prefab named after the type. Awake registers
 * whichever copy wakes first and destroys any later ones. Once the registered copy is destroyed,
 * the getter returns null from then on.
 */
using UnityEngine;
namespace DorviRix
{
    public abstract class SingletonBase<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T m_instance;
        static object m_lock = new object();
        static bool applicationIsQuitting = false;
        protected SingletonBase()
        {

        }
        public static T instance
        {
            get
            {
                if (applicationIsQuitting)
                {
                    Debug.LogWarning("get singleton instance fail, applition is quitting!");
                    return null;
                }
                lock (m_lock)
                {
                    // Neither branch assigns m_instance here: Awake runs during Instantiate or the
                    // GameObject constructor and registers the new component before this returns.
                    if (m_instance == null)
                    {
                        GameObject pfb = Resources.Load<GameObject>(typeof(T).Name);
                        if (pfb)
                        {
                            GameObject.Instantiate(pfb);
                        }
                        else
                        {
                            GameObject singleton = new GameObject(typeof(T).Name,typeof(T));
                        }
                    }
                    return m_instance;
                }
            }
        }

        protected virtual void Awake()
        {
            // Only the first copy to wake is kept and marked to persist across scene loads.
            if(m_instance == null)
            {
                m_instance = this as T;
                GameObject.DontDestroyOnLoad(this);
            }
            else if( m_instance != this)
            {
                // A later copy removes its whole GameObject, not just this component.
                Destroy(gameObject);
                Debug.LogWarning("instance is not mine! destroy " + name);
            }
        }
        protected virtual void OnDestroy()
        {
            if (m_instance == this)
            {
                applicationIsQuitting = true;
            }
        }
    }
}
