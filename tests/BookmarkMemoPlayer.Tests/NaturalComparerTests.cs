/*
 * Sorts mixed names with NaturalComparer to check that "Clip2" lands before "clip10" and that
 * letter case affects neither the order nor equality.
 */
using System.Collections.Generic;
using BookmarkMemoPlayer.Models;
using Xunit;

namespace BookmarkMemoPlayer.Tests
{
    public class NaturalComparerTests
    {
        [Fact]
        public void DigitsCompareByValueAndCaseIsIgnored()
        {
            var names = new List<string> { "clip10.mp4", "Clip2.mp4", "clip1.mp4", "b.mp4", "A.mp4" };
            names.Sort(NaturalComparer.Default);

            // "A.mp4" precedes "b.mp4" because both are upper-cased before comparison.
            Assert.Equal(new[] { "A.mp4", "b.mp4", "clip1.mp4", "Clip2.mp4", "clip10.mp4" }, names);
            Assert.Equal(0, NaturalComparer.Default.Compare("Clip2.MP4", "clip2.mp4"));
        }
    }
}
