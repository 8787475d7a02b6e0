namespace Assets.SimpleAndroidNotifications
{
	/// <summary>
	/// Small icon of a notification (NotificationParams.SmallIcon). No icon is named by the game, so
	/// the enum has no members.
	/// </summary>
	public enum NotificationIcon
	{
	}
}
