namespace Delta.Protocol
{
	/// <summary>
	/// Client version: Major.Minor.Build.Revision of VersionConfig.version, and VC, the version code
	/// (VersionConfig.bundleVersion) the server compares to ask for a patch.
	/// </summary>
	public class VerInfo
	{
		public int Major;
		public int Minor;
		public int Build;
		public int Revision;
		public int VC;
	}
}
