using System;

/// <summary>
/// Which server a request goes to: the login server, known from the start, or the game server,
/// whose address the login reply gives.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class ServerTypeAttribute : Attribute
{
	public enum Type
	{
		Login,
		Game,
	}

	public Type type;

	public ServerTypeAttribute(Type type)
	{
		this.type = type;
	}
}
