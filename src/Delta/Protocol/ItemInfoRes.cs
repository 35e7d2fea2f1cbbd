/*
 * Reply to the item info request; it declares no fields.
 */
namespace Delta.Protocol
{
	public class ItemInfoRes
	{
	}
}
