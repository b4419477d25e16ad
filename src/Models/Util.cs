using System.Collections.Generic;

namespace BookmarkMemoPlayer.Models
{
    public static class Util
    {
        /// <summary>
        /// start から end までの整数を順に返す（end を含む）。end が start より小さければ何も返さない。
        /// </summary>
        public static IEnumerable<int> RangeEnumerator(int start, int end)
        {
            for (int i = start; i <= end; i++)
            {
                yield return i;
            }
        }
    }
}
