/*
 * Shuffles a list in place (Fisher-Yates, with the engine's random numbers). Being an extension of
 * List<T>, it is chosen over LINQ's Shuffle, which returns a shuffled copy and leaves the list as
 * it was.
 */
using System.Collections.Generic;

namespace LangExtensions
{
    public static class ListExtensions
    {
        public static void Shuffle<T>(this List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T temp = list[i];
                list[i] = list[j];
                list[j] = temp;
            }
        }
    }
}
