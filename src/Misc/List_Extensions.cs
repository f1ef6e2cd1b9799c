using System.Collections.Generic;

namespace Dorletra.Application.Misc
{
    public static class List_Extensions
    {
        /// <summary>
        /// A random entry of the list.
        /// </summary>
        public static T Random<T>(this List<T> list)
        {
            return list[Math.Random(0, list.Count)];
        }
    }
}
