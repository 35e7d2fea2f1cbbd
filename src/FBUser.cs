/// <summary>
/// 페이스북 사용자 (Graph API 의 id, name, picture.data.url).
/// </summary>
public class FBUser
{
	public class Picture
	{
		public class Data
		{
			public string url;
		}

		public Data data;
	}

	public string id = string.Empty;
	public string name = string.Empty;
	public Picture picture;
}
