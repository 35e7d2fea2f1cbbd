using VoxelBusters.NativePlugins;

/// <summary>
/// 기기 푸시 등록. 결과 (기기 토큰) 는 NotificationService.DidFinishRegisterForRemoteNotificationEvent 로 옵니다.
/// </summary>
public class DevicePushManager : kSingletonPersistent<DevicePushManager>
{
	public void RegisterForRemoteNotifications()
	{
		NPBinding.NotificationService.RegisterForRemoteNotifications();
	}
}
