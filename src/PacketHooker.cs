/*
 * Hook interface that maps a request object to a returned object.
 */
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using UnityEngine;
using System.Security.Cryptography;




public interface PacketHooker
{
	object SendHook(object req);
}
