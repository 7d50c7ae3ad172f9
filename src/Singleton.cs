using UnityEngine;

/// <summary>
/// Instance is the scene's object of type T, found on first use and found again once that one is
/// destroyed. Only when the scene holds none is one made, on a new GameObject named after T.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T s_instance;

	public static T Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType<T>();
				if (s_instance == null)
				{
					s_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return s_instance;
		}
	}
}
