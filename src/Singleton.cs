/*
 * Generic MonoBehaviour singleton. Instance finds an existing T in the scene or, if none exists,
 * creates a GameObject with a T component that persists across scene loads. Awake destroys the
 * GameObject of the second T found when more than one exists.
 */
using UnityEngine;

	public class Singleton< T > : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;
		
		public static T Instance	
		{
			get 
			{
				if(Singleton<T>._instance == null)
				{
					Singleton<T>._instance = (T) FindObjectOfType(typeof(T));
					if(FindObjectsOfType(typeof(T)).Length > 1)
					{
						return Singleton<T>._instance;
					}
					if(Singleton<T>._instance == null)
					{
						GameObject singleton = new GameObject();
						Singleton<T>._instance = singleton.AddComponent<T>();
						singleton.name = "(singleton) "+ typeof(T).ToString();
						DontDestroyOnLoad(singleton);
					}
				}
				return Singleton<T>._instance;
			}
		}
		
		public virtual void Awake()
		{
			T[] ins = FindObjectsOfType<T>();
			
			if(ins.Length > 1)
			{
				Destroy(ins[1].gameObject);
			}
		}
	}
