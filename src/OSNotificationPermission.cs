/// <summary>
/// NotDetermined is 0, so an unset value reads as not yet asked.
/// </summary>
public enum OSNotificationPermission
{
	NotDetermined, // Prompt hasn't been shown to the user yet OR they dismissed the prompt by clicking outside the prompt box and not by Accepting or Declining the prompt.
	Authorized, // User tapped the 'Accept' button on the permission prompt.
	Denied // User tapped the 'Decline' button on the permission prompt.
}
