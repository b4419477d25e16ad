/*
 * Orders strings by walking both at once, comparing runs of digits by numeric value and other
 * characters one at a time after upper-casing them, with leftover lengths deciding ties.
 */
using System;
using System.Collections.Generic;

namespace BookmarkMemoPlayer.Models
{
    /// <summary>
    /// エクスプローラーのファイル名の並びと同じく、数字の並びを数値として比較する
    /// （"clip2" が "clip10" より前）。それ以外の文字は大文字小文字を区別しない。
    /// </summary>
    public class NaturalComparer : IComparer<string>
    {
        public static readonly NaturalComparer Default = new NaturalComparer();

        public int Compare(string x, string y)
        {
            // When either side is null, ordinal comparison puts null before any string and treats
            // two nulls as equal.
            if (x == null || y == null)
            {
                return string.Compare(x, y, StringComparison.Ordinal);
            }
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    // 先頭の0を除いた数字の並びを、桁数、次に各桁で比較する
                    int si = i, sj = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    var a = x.Substring(si, i - si).TrimStart('0');
                    var b = y.Substring(sj, j - sj).TrimStart('0');
                    // A longer run without leading zeros is a larger number, so "7" from "clip007"
                    // is less than "10"; runs such as "01" and "1" compare equal and the walk
                    // continues.
                    int ret = a.Length != b.Length ? a.Length - b.Length : string.CompareOrdinal(a, b);
                    if (ret != 0)
                    {
                        return ret;
                    }
                }
                else
                {
                    int ret = char.ToUpperInvariant(x[i]).CompareTo(char.ToUpperInvariant(y[j]));
                    if (ret != 0)
                    {
                        return ret;
                    }
                    i++;
                    j++;
                }
            }
            // Both remainders are zero when the strings match to their ends; otherwise the one
            // with fewer characters left sorts first, so "clip" comes before "clip2".
            return (x.Length - i) - (y.Length - j);
        }
    }
}
