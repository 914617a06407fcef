/*
 * Lazily creates one shared T per closed generic type on first Instance access, under a lock so
 * concurrent first calls get the same object.
 */
namespace GiftClient.Utils
{
    public class Singleton<T> where T : new()
    {
        private static object _lock = new object();

        private static T _instance = default(T);

        public virtual void OnStart()
        {
        }

        public static T Instance
        {
            get
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = new T();
                    }

                    return _instance;
                }
            }
        }
    }
}
