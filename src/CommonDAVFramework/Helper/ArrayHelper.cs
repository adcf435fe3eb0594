namespace CommonDAVFramework.Helper
{
    public static class ArrayHelper
    {
        /// <summary>
        /// Returns a preinitialized array with new instances of type T
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="len"></param>
        /// <returns></returns>
        public static T[] InitArray<T>(int len) where T : new()
        {
            // Every slot gets its own new T, so reference-type elements never start null. A len of
            // 0 gives an empty array; a negative len throws OverflowException.
            T[] ret = new T[len];
            for (int i = 0; i < len; i++)
            {
                ret[i] = new T();
            }
            return ret;
        }
    }
}
