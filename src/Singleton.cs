/// <summary>
/// Lazily created single instance of T. The nested class's static field is built the first time Get
/// reads it.
/// </summary>
public class Singleton<T> where T : new ()
    {
        private class SingletonCreator
        {
            internal static readonly T instance = new T();
        }

        public static T Get()
        {
            return SingletonCreator.instance;
        }
    }
