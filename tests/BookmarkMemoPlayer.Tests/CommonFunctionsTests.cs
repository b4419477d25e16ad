/*
 * Checks that IsSafePath rejects an empty path, reserved device names with or without an
 * extension, a reserved name as a middle segment and invalid file-name characters, yet accepts a
 * name that merely starts with a reserved word.
 */
using System.IO;
using BookmarkMemoPlayer.Models;
using Xunit;

namespace BookmarkMemoPlayer.Tests
{
    public class CommonFunctionsTests
    {
        [Fact]
        public void IsSafePathRefusesEmptyReservedAndInvalidNames()
        {
            Assert.False(CommonFunctions.IsSafePath("", false));
            Assert.False(CommonFunctions.IsSafePath("CON", true));
            Assert.False(CommonFunctions.IsSafePath("com1.txt", true));
            Assert.False(CommonFunctions.IsSafePath("x/NUL/y", false));
            Assert.False(CommonFunctions.IsSafePath("a" + Path.GetInvalidFileNameChars()[0] + "b.mp4", true));
            Assert.True(CommonFunctions.IsSafePath("console.mp4", true));
        }
    }
}
