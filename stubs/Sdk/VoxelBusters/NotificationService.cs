// Stand-in for VoxelBusters Native Plugins' notification service: registering for remote
// notifications succeeds at once with a fixed device token.
namespace VoxelBusters.NativePlugins
{
	public class NotificationService
	{
		public delegate void RegisterForRemoteNotificationCompletion(string _deviceToken, string _error);

		public static event RegisterForRemoteNotificationCompletion DidFinishRegisterForRemoteNotificationEvent;

		public void RegisterForRemoteNotifications()
		{
			DidFinishRegisterForRemoteNotificationEvent?.Invoke("local-device-token", null);
		}
	}

	public static class NPBinding
	{
		public static readonly NotificationService NotificationService = new NotificationService();
	}
}
