using Delta.Protocol;

/// <summary>
/// 내 아이템 목록 요청.
/// </summary>
public class Protocol_ITEM_Info : Util_Protocol.ProtocolBaseGet<Protocol_ITEM_Info, ItemInfoReq, ItemInfoRes>
{
}
