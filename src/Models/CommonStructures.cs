/*
 * Gathers small shared helpers and data holders. These cover SHA-256 hex hashing of bytes or UTF-8
 * text, and a file fingerprint built by hashing 512 bytes from the file's start and 512 from its
 * middle. There is also a disposable that overrides the mouse cursor for its lifetime, and
 * visual-tree searches up to an ancestor or down through descendants. Plain records hold file IDs
 * with paths, ID remapping pairs, list rows and file identity data; MyFileInfo keeps size and UTC
 * times as Unix seconds, and its Hash can be filled from BinaryRead.GetHash.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BookmarkMemoPlayer.Models
{
    /// <summary>
    /// SHA256ハッシュ文字列を求める拡張メソッド
    /// </summary>
    public static class SHA256Extensions
    {
        /// <summary>
        /// A single instance is created once and reused by every call.
        /// </summary>
        private static readonly System.Security.Cryptography.HashAlgorithm hashAlgorithm = System.Security.Cryptography.SHA256.Create();

        /// <summary>
        /// バイト配列のSHA256ハッシュを16進文字列表記で返す
        /// </summary>
        public static string GetSHA256HashedString(this byte[] value)
        {
            // Each digest byte becomes two lowercase hex digits, so 10 becomes "0a" and the
            // 32-byte digest gives a 64-character string.
            return string.Join("", hashAlgorithm.ComputeHash(value).Select(v => $"{v:x2}"));
        }

        public static string GetSHA256HashedString(this string value)
        {
            // Text is hashed as its UTF-8 bytes, so equal strings always give the same hex result.
            return GetSHA256HashedString(Encoding.UTF8.GetBytes(value));
        }
    }

    /// <summary>
    /// ファイルの一部を読み込んでSHA256ハッシュを求めるクラス
    /// </summary>
    public class BinaryRead
    {
        public class OverrideCursor : IDisposable
        {
            /// <summary>
            /// Meant for a using block: the cursor is set on construction and cleared by Dispose,
            /// which removes the override rather than restoring an earlier one.
            /// </summary>
            public OverrideCursor(Cursor changeToCursor)
            {
                // Dispose されるまでマウスカーソルを指定のカーソルに変更する
                Mouse.OverrideCursor = changeToCursor;
            }

            public void Dispose()
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Returns a fixed 1024-byte sample rather than the whole file, so large files hash
        /// quickly, but files that differ only outside the sampled ranges get the same hash.
        /// </summary>
        private static byte[] Read(string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                int buffSize = 1024;    // 先頭と中央から512バイトずつ読み込む
                byte[] buffer = new byte[buffSize];
                int size;
                int offset = 0;
                // Fills buffer[0..511] from the start of the file, and a shorter file leaves the
                // rest zero. buffSize then shrinks by the bytes read, but it stays at least 512,
                // so the second read still asks for 512 bytes.
                size = fs.Read(buffer, offset, Math.Min(512, buffSize));
                offset += 512;
                buffSize -= size;
                // For a 10,000-byte file this seeks to byte 5,000 and copies bytes 5,000 to 5,511
                // into buffer[512..1023]. For files under 1,024 bytes the two ranges overlap, and
                // any unfilled slots stay zero.
                fs.Seek(fs.Length / 2, SeekOrigin.Begin);
                size = fs.Read(buffer, offset, Math.Min(512, buffSize));
                return buffer;
            }
        }

        public static string GetHash(string path)
        {
            // An exception from opening the file, such as FileNotFoundException, reaches the
            // caller unchanged.
            return Read(path).GetSHA256HashedString();
        }
    }

    public static class FindAncestors
    {
        // https://code.msdn.microsoft.com/windowsdesktop/Searching-for-Ancestors-in-ed195d57
        /// <summary>
        /// 指定されたDependencyObjectの祖先から指定の型のものを見つける
        /// </summary>
        /// <typeparam name="T">探す祖先の型</typeparam>
        /// <param name="depObj">検索の開始位置</param>
        /// <returns>見つかった祖先。見つからない場合はnull。</returns>
        public static T FindAncestor<T>(this DependencyObject depObj)
        where T : class
        {
            DependencyObject parent = depObj;

            try
            {
                // The parent is taken before the type test, so depObj itself is never returned
                // even when it is a T. The result is the nearest strict ancestor of type T, or
                // null once the root is passed.
                do
                {
                    // 親を取得する
                    parent = VisualTreeHelper.GetParent(parent);
                }
                // 親がなくなるか、指定の型が見つかったら停止
                while (parent != null && !(parent is T));

                return parent as T;
            }
            finally
            {
                parent = null;
                depObj = null;
            }
        }

        // https://teratail.com/questions/165867
        /// <summary>
        /// 指定された型の子ビジュアルを列挙する
        /// </summary>
        /// <typeparam name="T">検索する子ビジュアルの型。</typeparam>
        /// <param name="depObj">子ビジュアル検索の開始位置</param>
        /// <param name="descendant">子孫まで再帰的に検索するかどうか</param>
        public static IEnumerable<T> FindChildren<T>(this DependencyObject depObj, bool descendant = true) where T : class
        {
            // As an iterator, this body runs only when enumeration starts, and its finally block
            // runs when enumeration ends or the enumerator is disposed.
            var count = VisualTreeHelper.GetChildrenCount(depObj);
            try
            {
                foreach (var idx in Util.RangeEnumerator(0, count - 1))
                {
                    var child = VisualTreeHelper.GetChild(depObj, idx);
                    if (child != null)
                    {
                        // A matching child is yielded before its own descendants, which gives a
                        // depth-first pre-order.
                        if (child is T)
                        {
                            yield return child as T;
                        }
                        // 更にその子供、、、
                        if (descendant)
                        {
                            count = VisualTreeHelper.GetChildrenCount(child);
                            if (count > 0)
                            {
                                foreach (var c in FindChildren<T>(child, descendant))
                                {
                                    yield return c;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                depObj = null;
            }
        }
    }

    /// <summary>
    /// ファイル情報のDB上のIDとパスの組
    /// </summary>
    public class IdPath
    {
        public int ID { get; set; }
        public string Path { get; set; }
    }

    /// <summary>
    /// 付け替え前と後のファイル情報のID
    /// </summary>
    public class NumberPair
    {
        public int OldID { get; set; }
        public int NewID { get; set; }
    }

    /// <summary>
    /// ファイル一覧の1行。パスをNaturalComparerの順で並べる
    /// </summary>
    public class ListViewPathItem : IComparable<ListViewPathItem>
    {
        public bool Selected { get; set; }
        public int Id { get; set; }
        public string Path { get; set; }
        public bool Hidden { get; set; }

        public int CompareTo(ListViewPathItem other)
        {
            // Rows are ordered by Path alone through NaturalComparer.Default; Id, Selected and
            // Hidden play no part.
            return NaturalComparer.Default.Compare(Path, other.Path);
        }
    }

    /// <summary>
    /// ファイルの同一性の判定に使うファイル情報。
    /// 日時はfiletableと同じくUnix秒で持つ
    /// </summary>
    public class MyFileInfo
    {
        public int Id { get; set; }
        public string FullPath { get; set; }
        public long Size { get; set; }
        public long CreationTime { get; set; }
        public long LastWriteTime { get; set; }
        public string Hash { get; set; }

        public MyFileInfo()
        {
        }

        /// <summary>
        /// ディスク上のファイルからパス、サイズ、日時を読み込む。Hashは必要なときに求める
        /// </summary>
        public MyFileInfo(string path)
        {
            // Constructing FileInfo does not touch the disk, but reading Length throws
            // FileNotFoundException when the file is missing.
            var info = new FileInfo(path);
            FullPath = path;
            Size = info.Length;
            // UTC times become whole Unix seconds, so sub-second differences in creation or write
            // time are dropped.
            CreationTime = new DateTimeOffset(info.CreationTimeUtc).ToUnixTimeSeconds();
            LastWriteTime = new DateTimeOffset(info.LastWriteTimeUtc).ToUnixTimeSeconds();
        }
    }
}
