using Common;
using Common.Util;
using Delta.Service;
using Google.Protobuf;
using Newtonsoft.Json;

using Firebase.Analytics;
using DataBasedPopupUI;
using ClientLocalization;

using yield			 = System.Collections.IEnumerator;
using CriAtomEase	 = PrimitiveAPI.CriAtomEase;
using network;



namespace Delta.Protocol
{
	public enum eReturnCode : int
	{
		/// <summary>
		/// Fixed at 914 so it compares equal to the returned code; do not renumber.
		/// </summary>
		DuplicationRequest = 914,
	}
}
