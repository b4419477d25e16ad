/*
 * Provides static helpers shared across the program. They derive folder and file locations from
 * the directory of the running assembly, check whether a string can serve as a path or file name,
 * and move a batch of files to the recycle bin. The database location uses MyTemporaryData.Default
 * when that is available and otherwise falls back to a fixed sample file.
 */
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;

namespace BookmarkMemoPlayer.Models
{
    internal class CommonFunctions
    {
        /// <summary>
        /// このアプリケーションのパス
        /// </summary>
        public static string ExeDirectory
        {
            // Every location below is built from this value, so all of them sit beside the
            // executing assembly rather than in the working directory.
            get => Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// データベースファイルがあるディレクトリ
        /// </summary>
        public static string DatabaseDirectory
        {
            get => Path.Combine(ExeDirectory, "Database");
        }

        /// <summary>
        /// アプリケーション設定ファイルから読み込んだデータベースファイルパス
        /// </summary>
        public static string DatabaseFilePathOnSetting
        {
            get
            {
                // Without loaded settings the result is Database\sample.db under ExeDirectory, in
                // the same folder that DatabaseDirectory names.
                if (MyTemporaryData.Default != null)
                {
                    return Path.Combine(DatabaseDirectory, MyTemporaryData.Default.DatabaseName);
                }
                else
                {
                    return Path.Combine(ExeDirectory, "Database", "sample.db");
                }
            }
        }

        /// <summary>
        /// スナップショットの保存ディレクトリのパスを取得する文字列
        /// </summary>
        public static string SnapShotDirectoryPath
        {
            get => Path.Combine(ExeDirectory, "SnapShot");
        }

        /// <summary>
        /// .db定義ファイルパス
        /// </summary>
        public static string DatabasePathListFilePath
        {
            get => Path.Combine(ExeDirectory, "pathlist.txt");
        }

        /// <summary>
        /// ファイルまでのパス、またファイル名として使用可能かを検査する。
        /// ファイル名として使用する場合、isFileNameにtrueを指定する。
        /// </summary>
        /// <param name="path"></param>
        /// <param name="isFileName"></param>
        /// <returns></returns>
        public static bool IsSafePath(string path, bool isFileName)
        {
            // 空文字は使用禁止
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            char[] invalidChars;
            // File names get the stricter character set, which includes the path separators, so a
            // string that contains a folder fails when isFileName is true.
            if (isFileName)
            {
                // ファイル名に使用できない文字を拒否する
                invalidChars = Path.GetInvalidFileNameChars();
            }
            else
            {
                // ファイルパスに使用できない文字を拒否する
                invalidChars = Path.GetInvalidPathChars();
            }
            if (path.IndexOfAny(invalidChars) >= 0)
            {
                return false;
            }

            // WindowsOS予約名を拒否する
            if (Regex.IsMatch(path, @"(^|\\|/)(CON|PRN|AUX|NUL|CLOCK\$|COM[0-9]|LPT[0-9])(\.|\\|/|$)", RegexOptions.IgnoreCase))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 指定したすべてのファイルをゴミ箱に送る
        /// </summary>
        /// <param name="list">ゴミ箱に送るファイルのリスト</param>
        public static void MySendToTrush(IEnumerable<string> list)
        {
            // Failures are tallied by kind instead of stopping the loop, so one bad entry does not
            // keep later files from being sent.
            int notFound = 0;
            int cancelled = 0;
            int others = 0;
            foreach (var name in list)
            {
                try
                {
                    // OnlyErrorDialogs shows error dialogs but no progress dialog; a user
                    // cancelling such a dialog surfaces as OperationCanceledException.
                    FileSystem.DeleteFile(
                        name,
                        UIOption.OnlyErrorDialogs,
                        RecycleOption.SendToRecycleBin);
                }
                catch (FileNotFoundException)
                {
                    notFound++;
                    continue;
                }
                catch (OperationCanceledException)
                {
                    cancelled++;
                    continue;
                }
                catch (Exception)
                {
                    // This general catch must stay after the specific ones; placed earlier, it
                    // would count missing files and cancellations as others.
                    others++;
                    continue;
                }
            }

            // One summary box appears only when at least one file failed. For example, two missing
            // files and one cancellation show the counts 2, 1 and 0.
            if (notFound + cancelled + others > 0)
            {
                MessageBox.Show(
                    $"ファイルが見つからない：{notFound}件\r\n" +
                    $"キャンセル：{cancelled}件\r\n" +
                    $"その他：{others}件",
                    "エラー");
            }
        }
    }
}
