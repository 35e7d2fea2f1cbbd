using UnityEngine;

/// <summary>
/// 씬이 바뀌어도 유지되는 싱글톤 컴포넌트. Instance 는 살아있는 것을 찾고, 없으면 새 오브젝트에 붙여 만듭니다.
/// </summary>
public class kSingletonPersistent<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					instance = go.AddComponent<T>();
				}
			}
			return instance;
		}
	}

	public static T kInstance { get { return Instance; } }

	public static bool HasInstance()
	{
		return instance != null || FindObjectOfType<T>() != null;
	}
}
