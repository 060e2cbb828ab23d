namespace JALNERO
{
    /// <summary>
    /// Lazy singleton base: the first GetInstance call creates the one instance.
    /// </summary>
    public class Service<T> where T : new()
    {
        private static T instance;

        public Service()
        {
        }

        public static T GetInstance()
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
