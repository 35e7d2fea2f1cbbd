/*
 * Reply listing the current events as an Event array.
 */
namespace Delta.Protocol
{
	public class GetEventListRes
	{
		public Event[] EventList;
	}
}
