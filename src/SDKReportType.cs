/// <summary>
/// What SDKManager.Report tells the channel SDK: a new role or a login.
/// </summary>
public enum SDKReportType
{
    CREATE,
    LOGIN,
}
