/*
 * Pairs a patch URL with its Ver number.
 */
namespace Delta.Protocol
{
	public class PatchInfo
	{
		public string URL;
		public int Ver;
	}
}
