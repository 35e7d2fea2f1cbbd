/*
 * Reply to the alive check; it declares no fields.
 */
namespace Delta.Protocol
{
	public class UserAliveCheckRes
	{
	}
}
