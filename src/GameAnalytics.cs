/// <summary>
/// The game's analytics: events go to the analytics service (AnalyticsService) under the account once it is known.
/// </summary>
public class GameAnalytics
{
    static GameAnalytics instance;
    string account = string.Empty;

    public static GameAnalytics GetInstance()
    {
        if (instance == null)
        {
            instance = new GameAnalytics();
        }
        return instance;
    }

    public void Event(string eventName)
    {
        AnalyticsService.Track(account, eventName);
    }

    public void SetAccount(string account)
    {
        this.account = account;
        AnalyticsService.Track(account, "SetAccount");
    }
}
