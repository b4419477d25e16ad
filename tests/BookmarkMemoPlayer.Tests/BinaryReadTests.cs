/*
 * Tests that BinaryRead.GetHash depends only on sampled regions of a file, by writing byte arrays
 * to temporary files and flipping chosen bytes, and checks the SHA-256 string extension against a
 * known digest.
 */
using System;
using System.IO;
using System.Linq;
using BookmarkMemoPlayer.Models;
using Xunit;

namespace BookmarkMemoPlayer.Tests
{
    public class BinaryReadTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder, removed
        /// recursively in Dispose.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory().FullName;

        public void Dispose() => Directory.Delete(dir, true);

        private string Hash(byte[] data)
        {
            var path = Path.Combine(dir, Guid.NewGuid().ToString("N"));
            File.WriteAllBytes(path, data);
            return BinaryRead.GetHash(path);
        }

        private static byte[] Flip(byte[] data, params int[] indexes)
        {
            var copy = (byte[])data.Clone();
            foreach (var i in indexes)
            {
                // XOR with 0xff inverts every bit, so the byte is changed whatever its value.
                copy[i] ^= 0xff;
            }
            return copy;
        }

        [Fact]
        public void FilesAgreeingInTheStartAndMiddleSamplesHashAlike()
        {
            // 4096 bytes: the samples are bytes 0-511 and 2048-2559.
            var data = Enumerable.Range(0, 4096).Select(i => (byte)(i * 7 + i / 256)).ToArray();
            var hash = Hash(data);

            // Bytes 512, 2047, 2560 and 4095 lie just outside the two samples, so changing them
            // leaves the hash alone, while 511, 2048 and 2559 are sample edges and change it.
            Assert.Equal(hash, Hash(Flip(data, 512, 2047, 2560, 4095)));
            Assert.NotEqual(hash, Hash(Flip(data, 511)));
            Assert.NotEqual(hash, Hash(Flip(data, 2048)));
            Assert.NotEqual(hash, Hash(Flip(data, 2559)));
        }

        [Fact]
        public void FileShorterThanOneSampleHashes()
        {
            var data = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();

            Assert.Matches("^[0-9a-f]{64}$", Hash(data));
            Assert.NotEqual(Hash(data), Hash(Flip(data, 0)));
        }

        [Fact]
        public void SHA256GivesTheStandardDigest()
        {
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", "abc".GetSHA256HashedString());
        }
    }
}
