/// <summary>
/// MonoBehaviour 가 아닌 클래스용 싱글톤.
/// </summary>
public class kSingleton<T> where T : class, new()
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new T();
			}
			return instance;
		}
	}
}
