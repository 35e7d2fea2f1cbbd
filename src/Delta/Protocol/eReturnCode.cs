/*
 * Return codes typed as int; only DuplicationRequest, value 914, is defined.
 */
using Newtonsoft.Json;



namespace Delta.Protocol
{
	public enum eReturnCode : int
	{
		DuplicationRequest = 914,
	}
}
