/// <summary>
/// The kinds of notice NetManager.PostNotifyToServer sends.
/// </summary>
public enum NotifyType
{
    APP_LOGIN_START,
}
