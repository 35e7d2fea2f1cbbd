/*
 * Reply to setting an email; it declares no fields.
 */
namespace Delta.Protocol
{
	public class SetUserEmailRes
	{
	}
}
