/*
 * GetRandomItem: one element of a list or array, chosen with UnityEngine.Random.
 */
using System.Collections.Generic;

namespace TabTale
{
    public static class RandomItemExtensions
    {
        public static T GetRandomItem<T>(this IList<T> pList)
        {
            return pList[UnityEngine.Random.Range(0, pList.Count)];
        }
    }
}
