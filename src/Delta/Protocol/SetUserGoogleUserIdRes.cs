/*
 * Reply to linking a Google user id; it declares no fields.
 */
namespace Delta.Protocol
{
	public class SetUserGoogleUserIdRes
	{
	}
}
