/*
 * Game-server request for catcher info; it has no fields.
 */
namespace Delta.Protocol
{
	[ServerType(ServerTypeAttribute.Type.Game)]
	public class CatcherInfoReq
	{
	}
}
