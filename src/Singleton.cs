/// <summary>
/// Base of the plain (non-MonoBehaviour) singletons: one lazily created instance.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T _instance;
    private static readonly object _lock = new object();

    public static T Instance
    {
        get
        {
            lock (_lock)
            {
                if (_instance == null) _instance = new T();
                return _instance;
            }
        }
    }
}
