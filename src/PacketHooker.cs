using System.Net.NetworkInformation;
using Delta.Service.External;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Delta;
using Google.Protobuf.Delta.Protocol;
using Newtonsoft.Json;
using UnityEngine;
using System.Security.Cryptography;




/// <summary>
/// Request and result are typed as object, so type checks fall to the implementation.
/// </summary>
public interface PacketHooker
{
	object SendHook(object req);
}
