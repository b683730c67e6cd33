/*
 * Generic persistent singleton: the first read of Instance creates a GameObject named after the
 * type, adds the component and keeps it across scene loads. Initialize runs the subclass's
 * OnInitialize once per instance, marks it done, then raises Initialized. Awake also calls it.
 */
using System;
using UnityEngine;

namespace PriveTec.Core
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
        #region Class Members
        protected static T instance;
		protected bool IsInitialized = false;
        #endregion

        protected Singleton() { }

        #region Class Properties
		public static T Instance 
		{
			get 
			{
				if (instance == null)
				{
					GameObject singleton = new GameObject(string.Format("(Singleton) {0}", typeof(T).Name));
					instance = singleton.AddComponent<T>();
					DontDestroyOnLoad(singleton);
				}
				return instance;
			}
		}
        #endregion

        public event Action Initialized;

        private void Awake()
		{
			Initialize();
		}

        public void Initialize()
		{
			if (!IsInitialized)
			{
				OnInitialize();
				IsInitialized = true;

                if(null != Initialized)
                    Initialized();
			}
		}

        protected virtual void OnInitialize() { }
	}
}
