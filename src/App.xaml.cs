/*
 * Prepares the settings database at startup and saves the temporary settings at exit. The folder,
 * the database file and then its tables are set up in that order, before the main window is
 * created and shown.
 */
using System.IO;
using System.Windows;
using BookmarkMemoPlayer.Models;

namespace BookmarkMemoPlayer
{
    public partial class App : Application
    {
        /// <summary>
        /// 設定のデータベースを開き（なければ作り）、メインウィンドウを表示する
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // TryCreateDBFile はファイルしか作らないので、フォルダーはここで作る
            _ = Directory.CreateDirectory(CommonFunctions.DatabaseDirectory);
            SQLiteDB.TryCreateDBFile(MyTemporaryData.Default.DatabaseName, false);
            SQLiteDB.ConfirmDBTables();
            new MainWindow().Show();
        }

        /// <summary>
        /// 設定を保存する
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            // Settings are saved before base.OnExit runs, so they are written before the rest of
            // shutdown continues.
            MyTemporaryData.Default.Save();
            base.OnExit(e);
        }
    }
}
