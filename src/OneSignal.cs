/// <summary>
/// Handler that receives a single console log line as a string.
/// </summary>
public delegate void OnConsoleLog(string line);
