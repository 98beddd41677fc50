/// <summary>
/// Creates one shared T lazily on the first read of Instance. Double-checked locking ensures
/// concurrent first reads still produce a single instance. T must have a public parameterless
/// constructor.
/// </summary>
public abstract class Singleton<T> where T : new()
{
    private static T _instance;
    private static object mutex = new object();
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (mutex)
                {
                    if (_instance == null)
                    {
                        _instance = new T();
                    }
                }

            }

            return _instance;
        }

    }
    protected Singleton()
    {
    }

}
