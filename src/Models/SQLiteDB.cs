/*
 * Stores media files and their bookmarks in a SQLite database through one static class that shares
 * a single connection string field. Most public methods first call ConfirmDBTables, which rebuilds
 * that string from the settings path and runs the schema statements kept in SqlCommandString. Each
 * method then opens its own connection, runs parameterised commands, and disposes the connection.
 * VerifyDBDropFile takes in a dropped file: it matches it against stored rows by path and then by
 * content hash, inserts or updates the filetable row, moves bookmarks off stale rows, and loads
 * the stored flags and bookmarks into a new MyMedia. SaveBookmarks writes changed objects back in
 * one transaction, while UpdateFileTablePath and BackupDB move rows to new paths or into another
 * database file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;

using System.Data.SQLite;
using BookmarkMemoPlayer.Extensions;
using System.Data;
using BookmarkMemoPlayer.Views;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace BookmarkMemoPlayer.Models
{
    public static class SQLiteDB
    {
        /// <summary>
        /// Holds "Data Source=" followed by the database path. ConfirmDBTables sets it, and every
        /// later connection reads it. CreateConnectionString cuts the prefix back off, so the value
        /// must keep exactly this form. BackupDB briefly points it at the backup file, and the
        /// GetSEQ call inside BackupDB resets it to the settings path.
        /// </summary>
        public static string _connectionString;

        /// <summary>
        /// Settles which file name goes into MyTemporaryData.Default.DatabaseName. A null or empty
        /// name means "sample.db". With forced false, a name whose file is missing also falls back
        /// to "sample.db" instead of being created. Example: dbname "a.db" with forced false and no
        /// a.db on disk gives "sample.db", and that file is created empty if it is absent too.
        /// </summary>
        public static void TryCreateDBFile(string dbname, bool forced = true)
        {
            string dir = CommonFunctions.DatabaseDirectory;
            var defname = "sample.db";

            if (string.IsNullOrEmpty(dbname))
                dbname = defname;

            // The existence check runs before any creation, so forced only decides whether an
            // unknown name is kept for creation or swapped for the default.
            if (!forced && !File.Exists(Path.Combine(dir, dbname)))
                dbname = defname;

            // 既にデータベースがあるなら
            if (File.Exists(Path.Combine(dir, dbname)))
            {
                // ファイル名をセットしてリターン
                MyTemporaryData.Default.DatabaseName = dbname;
                // An existing file is never touched, so any data in it is kept as is.
                return;
            }
            // The using block disposes the handle from File.Create at once, leaving a zero-length
            // file that SQLite can open later.
            try
            {
                // データベースファイルを生成してみる
                using (File.Create(Path.Combine(dir, dbname))) { }
            }
            catch (Exception e)
            {
                // When creation fails, a message is shown and the default name is recorded, even
                // if that file may not exist either.
                _ = MessageBox.Show("データベースファイルを作成できませんでした\r\n" + e.Message, "");
                MyTemporaryData.Default.DatabaseName = defname;
                return;
            }
            // ファイル名をセットしてリターン
            MyTemporaryData.Default.DatabaseName = dbname;
        }

        /// <summary>
        /// A null or empty path means the path from settings. The call sets the shared
        /// _connectionString before it opens anything, so passing an explicit path redirects every
        /// later method until the next call without one. An open failure only shows a message and
        /// returns; the new connection string stays in place, and the caller's own Open runs next.
        /// </summary>
        public static void ConfirmDBTables(string path = null)
        {
            if (string.IsNullOrEmpty(path))
                path = CommonFunctions.DatabaseFilePathOnSetting;
            _connectionString = "Data Source=" + path;

            using (var connection = new SQLiteConnection(_connectionString))
            {
                //データベースに接続
                try
                {
                    connection.Open();
                }
                catch (Exception e)
                {
                    _ = MessageBox.Show(e.Message);
                    return;
                }

                // One command object runs each schema statement in turn by having its CommandText
                // reassigned.
                using var command = connection.CreateCommand();

                // テーブルを作る
                command.CommandText = SqlCommandString.CreateFiletable;
                // These statements run at the start of nearly every public method, so each must
                // succeed when its table, trigger or index already exists; if one throws, the
                // exception escapes to that caller.
                _ = command.ExecuteNonQuery();
                // テーブルを作る
                command.CommandText = SqlCommandString.CreateBookmarks;
                _ = command.ExecuteNonQuery();
                // トリガー
                command.CommandText = SqlCommandString.DeleteMediaTrigger;
                _ = command.ExecuteNonQuery();
                // path_id と id に インデックスを作る
                command.CommandText = SqlCommandString.CreatePathIndex;
                _ = command.ExecuteNonQuery();
                command.CommandText = SqlCommandString.CreatePathIdIndex;
                _ = command.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Runs caller-supplied SQL text verbatim. The result set must expose columns named id,
        /// path and hash, or the reader indexer throws. An id that isn't numeric becomes 0 through
        /// TryParse, and a NULL path or hash becomes an empty string through DBNull.ToString.
        /// </summary>
        public static List<(int id, string path, string hash)> SelectPathAccordingToSqlString(string sqlString)
        {
            ConfirmDBTables();

            var returndir = new List<(int id, string path, string hash)>();
            using (var connection = new SQLiteConnection(_connectionString))
            {
                //データベースに接続
                connection.Open();

                using var command = connection.CreateCommand();

                // SQL文
                command.CommandText = sqlString;

                using (var reader = command.ExecuteReader())
                {
                    // 一行ずつデータを取り出し、表示
                    while (reader.Read())
                    {
                        _ = int.TryParse(reader["id"].ToString(), out var id);
                        var path = reader["path"].ToString();
                        var hash = reader["hash"].ToString();
                        returndir.Add((id, path, hash));
                    }
                }
            }

            return returndir;
        }

        /// <summary>
        /// Returns every filetable row, hidden or not. With selectHidden true, hidden rows start
        /// with Selected set, so a list edited by the user and passed to UpdateHidden writes the
        /// ticks straight back as hidden flags. The final Sort uses ListViewPathItem's own
        /// comparison.
        /// </summary>
        public static List<ListViewPathItem> SelectAllPath(bool selectHidden = false)
        {
            ConfirmDBTables();

            var returndir = new List<ListViewPathItem>();
            using (var connection = new SQLiteConnection(_connectionString))
            {
                //データベースに接続
                connection.Open();

                using var command = connection.CreateCommand();

                // SQL文
                command.CommandText = "select id, path, hidden from filetable";

                using (var reader = command.ExecuteReader())
                {
                    // 一行ずつデータを取り出し、表示
                    while (reader.Read())
                    {
                        _ = int.TryParse(reader["id"].ToString(), out var id);
                        var path = reader["path"].ToString();
                        // Any positive hidden value counts as hidden; NULL or text that isn't
                        // numeric parses to 0 and counts as visible.
                        _ = int.TryParse(reader["hidden"].ToString(), out var hidden);
                        returndir.Add(
                            new ListViewPathItem
                            {
                                Selected = selectHidden ? hidden > 0 : false,
                                Id = id,
                                Path = path,
                                Hidden = hidden > 0,
                            }
                            );
                    }
                }
            }
            returndir.Sort();
            return returndir;
        }
        /// <summary>
        /// Returns true only when at least one row has exactly this path with hidden=0, so a path
        /// missing from the table gives false, the same as a hidden one. SQLite returns count as a
        /// 64-bit integer, which is why the scalar is unboxed as long.
        /// </summary>
        public static bool JudgeNotHidden(string filePath)
        {
            ConfirmDBTables();

            using (var connection = new SQLiteConnection(_connectionString))
            {
                //データベースに接続
                connection.Open();

                using var command = connection.CreateCommand();
                // SQL文
                command.CommandText = "select count(path) from filetable where path=@path and hidden=0";
                _ = command.Parameters.Add(new SQLiteParameter("@path", filePath));

                return (long)command.ExecuteScalar() > 0;

            }
        }

        public static List<string> SelectPathByMemo(string keyword)
        {
            ConfirmDBTables();

            var returndir = new List<string>();
            using (var connection = new SQLiteConnection(_connectionString))
            {
                //データベースに接続
                connection.Open();

                using var command = connection.CreateCommand();

                // SQL文
                command.CommandText = SqlCommandString.SelectPathByMemo + "@keyword";
                _ = command.Parameters.Add(new SQLiteParameter("@keyword", "%" + keyword + "%"));

                using (var reader = command.ExecuteReader())
                {
                    // 一行ずつデータを取り出し、表示
                    while (reader.Read())
                    {
                        var path = reader["path"].ToString();
                        if (File.Exists(path))
                        {
                            returndir.Add(path);
                        }
                    }
                }
            }
            returndir.Sort(NaturalComparer.Default);
            return returndir;
        }

        /// <summary>
        /// Writes the given duration, width and height onto the row with this id. An unknown id
        /// updates nothing and raises no error.
        /// </summary>
        public static void UpdateFileTableDuration(int id, int duration, int width, int height)
        {
            ConfirmDBTables();

            using (var connection = new SQLiteConnection(_connectionString))
            {
                //データベースに接続
                connection.Open();

                using var command = connection.CreateCommand();

                // SQL文
                command.CommandText = SqlCommandString.UpdateFiletableDuration;
                // パラメーターを追加する
                _ = command.Parameters.Add(new SQLiteParameter("@id", id));
                _ = command.Parameters.Add(new SQLiteParameter("@duration", duration));
                _ = command.Parameters.Add(new SQLiteParameter("@width", width));
                _ = command.Parameters.Add(new SQLiteParameter("@height", height));

                _ = command.ExecuteNonQuery();//SQLの実行
            }

        }
        /// <summary>
        /// Only sets hidden to 1; the flag can only be cleared through UpdateHidden.
        /// </summary>
        public static void UpdateFileTableHidden(int id)
        {
            ConfirmDBTables();

            using (var connection = new SQLiteConnection(_connectionString))
            {
                //データベースに接続
                connection.Open();

                using var command = connection.CreateCommand();

                // SQL文
                command.CommandText = "update filetable set hidden=1 where id=@id";
                // パラメーターを追加する
                _ = command.Parameters.Add(new SQLiteParameter("@id", id));

                _ = command.ExecuteNonQuery();//SQLの実行
            }

        }

        /// <summary>
        /// Rewrites every bookmark of OldID to NewID, pair by pair, inside one transaction on the
        /// caller's connection. Pairs apply in order, so (1→2) followed by (2→3) leaves the
        /// bookmarks of row 1 on row 3. A pair with equal ids changes nothing.
        /// </summary>
        private static void UpdateBookmarkPath_id(SQLiteConnection con, IEnumerable<NumberPair> list)
        {
            using (var command = con.CreateCommand())
            {
                // SQL文
                command.CommandText = "update bookmarks set path_id=@newid where path_id=@oldid";
                //プレースホルダーを追加
                _ = command.Parameters.Add("oldid", DbType.Int32);
                // Parameters added under bare names such as "oldid" still bind to the @-prefixed
                // placeholders in System.Data.SQLite; the same holds for the other methods that
                // name them this way.
                _ = command.Parameters.Add("newid", DbType.Int32);
                // The transaction is committed only after every pair has run, so the moves land
                // together.
                command.Transaction = con.BeginTransaction();

                foreach (var v in list)
                {
                    command.Parameters["oldid"].Value = v.OldID;
                    command.Parameters["newid"].Value = v.NewID;

                    _ = command.ExecuteNonQuery();//SQLの実行
                }
                command.Transaction.Commit();
            }
        }

        /// <summary>
        /// Clears the edited flag on the rows whose path equals this string exactly; no row
        /// matching gives no change.
        /// </summary>
        public static void ResetEdited(string path)
        {
            ConfirmDBTables();

            using (var connection = new SQLiteConnection(_connectionString))
            {
                //データベースに接続
                connection.Open();

                using var command = connection.CreateCommand();

                // SQL文
                command.CommandText = "update filetable set edited=0 where path=@path";
                // パラメーターを追加する
                _ = command.Parameters.Add(new SQLiteParameter("@path", path));

                _ = command.ExecuteNonQuery();//SQLの実行
            }

        }

        /// <summary>
        /// Deletes the given bookmarks by id in one transaction. Id 0 marks a bookmark that has
        /// never been saved, because SaveBookmarks inserts exactly those, so there is no row to
        /// delete and it is skipped.
        /// </summary>
        public static void DeleteDBItems(IEnumerable<Bookmark> list)
        {
            ConfirmDBTables();

            using (var connection = new SQLiteConnection(_connectionString))
            {
                // データベースに接続
                connection.Open();

                using var command = connection.CreateCommand();
                command.Transaction = connection.BeginTransaction();
                // SQL文
                command.CommandText = "delete from bookmarks where id=@id";
                //プレースホルダーを追加
                _ = command.Parameters.Add("id", DbType.Int32);

                foreach (var v in list)
                {
                    if (v.Id == 0)
                        continue;
                    command.Parameters["id"].Value = v.Id;
                    _ = command.ExecuteNonQuery();//SQLの実行
                }

                command.Transaction.Commit();
            }

        }
        /// <summary>
        /// 指定されたファイルをデータベースから削除する
        /// </summary>
        /// <param name="list"></param>
        /// <returns>削除数</returns>
        public static int DeleteMedia(IEnumerable<string> list)
        {
            // No transaction is opened here, so each delete stands alone. The total counts rows
            // actually removed: a path missing from the table adds 0, and a path given twice adds
            // 0 the second time.
            ConfirmDBTables();

            var sum = 0;
            using (var connection = new SQLiteConnection(_connectionString))
            {
                // データベースに接続
                connection.Open();

                using var command = connection.CreateCommand();
                // SQL文
                command.CommandText = "delete from filetable where path=@path";
                //プレースホルダーを追加
                _ = command.Parameters.Add("path", DbType.String);

                foreach (var path in list)
                {
                    command.Parameters["path"].Value = path;
                    sum += command.ExecuteNonQuery();//SQLの実行
                }

            }
            return sum;
        }

        /// <summary>
        /// Writes all pending changes through one command inside one transaction. For each media
        /// item, a bookmark with Id 0 is inserted and then given its new id, a bookmark flagged
        /// Modified is updated, and any other is skipped. The filetable row is rewritten only when
        /// the media item is flagged Modified.
        /// </summary>
        public static void SaveBookmarks(ObservableCollection<MyMedia> mediaFileList)
        {
            ConfirmDBTables();

            using (var connection = new SQLiteConnection(_connectionString))
            {
                //データベースに接続
                connection.Open();

                // 新規行追加
                using var Command = connection.CreateCommand();

                Command.Transaction = connection.BeginTransaction();

                foreach (var media in mediaFileList)
                {
                    foreach (var b in media.Bookmarks)
                    {
                        // The insert must come before SetBookmarkId, because the new id is read
                        // from sqlite_sequence and that value only moves after the insert has run.
                        if (UpdateBookmark(b, Command))
                        {
                            SetBookmarkId(b, Command);
                            // Flags are cleared only after the write, so an exception partway
                            // leaves the remaining objects marked for the next save.
                            b.Modified = false;
                        }
                    }
                    if (media.Modified)
                    {
                        UpdateFileTable(media, Command);
                        // After this, reloading through GetFiletableValue is not needed to keep
                        // the object and row in step; both hold the values just written.
                        media.Modified = false;
                    }
                }

                Command.Transaction.Commit();
            }
        }

        /// <summary>
        /// Handles a bookmark still at Id 0 after its insert. SQLite keeps the last AUTOINCREMENT
        /// value for a table in sqlite_sequence, so reading seq for bookmarks right after the
        /// insert, on the same connection, gives the new row's id. Example: seq 41 before the
        /// insert becomes 42, and 42 is assigned. Without a sequence row, the id stays 0 and the
        /// bookmark is inserted again on the next save.
        /// </summary>
        private static void SetBookmarkId(Bookmark bookmark, SQLiteCommand cmd)
        {
            if (bookmark.Id == 0)
            {
                cmd.CommandText = "select seq from sqlite_sequence where name='bookmarks'";
                var id = 0;
                using (var reader = cmd.ExecuteReader())
                {
                    // 一行ずつデータを取り出し、表示
                    while (reader.Read())
                    {
                        if (!int.TryParse(reader["seq"].ToString(), out id))
                        {
                            id = 0;
                        }
                    }
                }
                bookmark.Id = id;
            }
        }

        private static bool UpdateBookmark(Bookmark bookmark, SQLiteCommand cmd)
        {
            // SQL文
            if (bookmark.Id == 0)
                cmd.CommandText = SqlCommandString.InsertBookmarks;
            else if (bookmark.Modified)
                cmd.CommandText = SqlCommandString.UpdateBookmarks;
            else
                return false;

            // パラメーターを追加する
            _ = cmd.Parameters.Add(new SQLiteParameter("@id", bookmark.Id));
            _ = cmd.Parameters.Add(new SQLiteParameter("@path", bookmark.FilePath));
            _ = cmd.Parameters.Add(new SQLiteParameter("@startpos", (int)bookmark.StartPos.TotalMilliseconds));
            _ = cmd.Parameters.Add(new SQLiteParameter("@turningpos", (int)bookmark.TurningPos.TotalMilliseconds));
            _ = cmd.Parameters.Add(new SQLiteParameter("@rotation", bookmark.Rotation));
            _ = cmd.Parameters.Add(new SQLiteParameter("@speed", bookmark.Speed));
            _ = cmd.Parameters.Add(new SQLiteParameter("@flag", (bookmark.Flag ? 1 : 0)));
            _ = cmd.Parameters.Add(new SQLiteParameter("@dummy", (bookmark.Dummy ? 1 : 0)));
            // The thumbnail is turned into a byte array by GraphicModules, and GetBookmarksValue
            // reverses this with ConvertByteArrayToImage.
            _ = cmd.Parameters.Add(new SQLiteParameter("@thumbnail", GraphicModules.ConvertImageToByteArray(bookmark.Thumbnail)));
            _ = cmd.Parameters.Add(new SQLiteParameter("@favorite", (bookmark.Favorite ? 1 : 0)));
            _ = cmd.Parameters.Add(new SQLiteParameter("@memo", bookmark.Memo));

            _ = cmd.ExecuteNonQuery();//SQLの実行

            // The command is shared with the next bookmark and with UpdateFileTable, so the
            // parameters must be cleared or the next Add would stack duplicates of the same names.
            cmd.Parameters.Clear();
            return true;
        }

        /// <summary>
        /// Rewrites every stored column of the media row by id. Booleans become 0 or 1, and the
        /// duration becomes whole milliseconds.
        /// </summary>
        private static void UpdateFileTable(MyMedia media, SQLiteCommand cmd)
        {
            // SQL文
            cmd.CommandText = SqlCommandString.UpdateFileTable;

            // パラメーターを追加する
            _ = cmd.Parameters.Add(new SQLiteParameter("@id", media.Id));
            _ = cmd.Parameters.Add(new SQLiteParameter("@duration", (int)media.Duration.TotalMilliseconds));
            _ = cmd.Parameters.Add(new SQLiteParameter("@width", media.Width));
            _ = cmd.Parameters.Add(new SQLiteParameter("@height", media.Height));
            _ = cmd.Parameters.Add(new SQLiteParameter("@size", media.Size));
            // Both times are stored as whole Unix seconds. A DateTime with Kind Utc gets a zero
            // offset here and any other Kind gets the local offset. GetFiletableValue reads the
            // value back as local time, so sub-second parts are lost on the round trip.
            var creationtime = new DateTimeOffset(media.CreationTime).ToUnixTimeSeconds();
            _ = cmd.Parameters.Add(new SQLiteParameter("@creationtime", creationtime));
            var lastWriteTime = new DateTimeOffset(media.LastWriteTime).ToUnixTimeSeconds();
            _ = cmd.Parameters.Add(new SQLiteParameter("@lastwritetime", lastWriteTime));
            _ = cmd.Parameters.Add(new SQLiteParameter("@hash", media.Hash));
            _ = cmd.Parameters.Add(new SQLiteParameter("@skipover", (media.SkipOver ? 1 : 0)));
            _ = cmd.Parameters.Add(new SQLiteParameter("@grayout", (media.GrayOut ? 1 : 0)));
            _ = cmd.Parameters.Add(new SQLiteParameter("@favorite", (media.Favorite ? 1 : 0)));
            _ = cmd.Parameters.Add(new SQLiteParameter("@edited", (media.Edited ? 1 : 0)));
            _ = cmd.Parameters.Add(new SQLiteParameter("@hidden", (media.Hidden ? 1 : 0)));

            //SQLの実行
            _ = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
        }

        /// <summary>
        /// Matches a dropped file against the database and returns a MyMedia loaded from the row.
        /// First, when a row with the same path exists and its stored size or last-write time
        /// differs, the file is hashed, the row is updated, and bookmarks from stale rows with the
        /// same hash are moved onto it. Second, when no path matches, a row with the same hash
        /// whose file is gone is moved to this path. Otherwise, a new row is inserted with one
        /// starting bookmark. An unchanged file found by path causes no write.
        /// </summary>
        public static MyMedia VerifyDBDropFile(string file)
        {
            ConfirmDBTables();

            var target = new MyMedia(file);

            var dropedFileInfo = new MyFileInfo(file);
            // DB処理
            using (var con = new SQLiteConnection(CreateConnectionString()))
            {
                // データベースに接続
                con.Open();
                SQLiteTransaction transaction;
                using (var _ = con.CreateCommand())
                {
                    // Every step below runs on this one connection, so all the writes of one drop
                    // share this transaction and are committed together at the end.
                    transaction = con.BeginTransaction();
                }
                var fInfoFromDB = new MyFileInfo
                {
                    FullPath = file
                };

                // GetFileDataFromDB also copies the matching row into fInfoFromDB, which supplies
                // the stored id, size, time and hash compared next.
                if (GetFileDataFromDB(con, dropedFileInfo, fInfoFromDB).Count > 0)
                {
                    // Only size and last-write time are compared, so a file whose content changed
                    // while both stayed the same is treated as unchanged and is not rehashed.
                    if (dropedFileInfo.LastWriteTime != fInfoFromDB.LastWriteTime || dropedFileInfo.Size != fInfoFromDB.Size)
                    {
                        //ファイル変更(更新日、ファイルサイズ)を伴い同一のファイルを登録するとき
                        dropedFileInfo.Hash = BinaryRead.GetHash(file);
                        // The row is updated by path, and its edited flag becomes 1 when the new
                        // hash differs from the stored one.
                        _ = RegisterFileInfo(con, dropedFileInfo, fInfoFromDB.FullPath, fInfoFromDB.Hash, true);
                        // This returns only rows with the same hash, a different path and a
                        // missing file, which are earlier records of this same content.
                        var fInfoFromHash = GetFileDataFromDBByHash(con, dropedFileInfo, out var _);
                        foreach (var historicFileInfo in fInfoFromHash)
                        {
                            // Example: row 7 holds this path and row 3 holds an old path that no
                            // longer exists with the same hash. The bookmarks of row 3 move to row
                            // 7, and row 3 is renamed to "_" plus its old path with its hash set
                            // to NULL, so it stops matching later path and hash lookups.
                            UpdateBookmarkPathID(con, fInfoFromDB.Id, historicFileInfo.Id);
                            ClearFilePathAndHash(con, historicFileInfo.Id, historicFileInfo.FullPath);
                        }
                    }
                }
                else
                {
                    // The hash is computed only on the branches that need it; an unchanged file
                    // found by path is never hashed.
                    dropedFileInfo.Hash = BinaryRead.GetHash(file);

                    var fInfoFiltered = GetFileDataFromDBByHash(con, dropedFileInfo, out var isCopy);
                    // A stale row with the same content exists. It is updated by hash rather than
                    // by path, so it keeps its id and bookmarks while taking the dropped path,
                    // which handles a file that was moved or renamed.
                    if (fInfoFiltered.Count > 0)
                    {
                        //ハッシュ一致ファイルあり
                        _ = RegisterFileInfo(con, dropedFileInfo, fInfoFiltered[0].FullPath, fInfoFiltered[0].Hash, false);
                    }
                    else
                    {
                        // The new row starts with duration, width and height at 0 and every flag
                        // at 0.
                        InsertFileInfo(con, dropedFileInfo);

                        // The id comes from sqlite_sequence for filetable inside the same
                        // transaction, so it is the id of the row just inserted; the starting
                        // bookmark is then tied to that id.
                        target.Id = GetSEQ(con);

                        //スタートオンリー追加
                        CreateTopBookmark(con, target);
                    }
                }

                //印用に取得
                GetFiletableValue(con, target);

                // A hidden media item is returned with its row values but without loading any
                // bookmarks.
                if (!target.Hidden)
                {
                    //ブックマーク取得
                    GetBookmarksValue(con, target);
                }

                // There is no intermediate commit, so the writes of one drop are committed
                // together here.
                transaction.Commit();
            }

            return target;
        }

        private static void ClearFilePathAndHash(SQLiteConnection con, int id, string path)
        {
            using (var command = con.CreateCommand())
            {
                // SQL文
                command.CommandText = "update filetable set path=@path, hash=null where id=@id";
                // 各カラムに入る値の部分
                _ = command.Parameters.Add("id", DbType.Int32);
                _ = command.Parameters.Add("path", DbType.String);

                // パラメーターに値を設定
                command.Parameters["id"].Value = id;
                command.Parameters["path"].Value = "_" + path;
                _ = command.ExecuteNonQuery();
                command.Parameters.Clear();
            }
        }

        /// <summary>
        /// Does the same work as UpdateBookmarkPath_id but for one pair and without its own
        /// transaction, so it joins whatever transaction is open on con.
        /// </summary>
        private static void UpdateBookmarkPathID(SQLiteConnection con, int newId, int oldId)
        {
            using (var command = con.CreateCommand())
            {
                ///ブックマークDBを更新
                // SQL文
                command.CommandText = "update bookmarks set path_id=@new_path_id where path_id=@path_id";
                // 各カラムに入る値の部分
                _ = command.Parameters.Add("path_id", DbType.Int32);
                _ = command.Parameters.Add("new_path_id", DbType.Int32);

                // パラメーターに値を設定
                command.Parameters["path_id"].Value = oldId;
                command.Parameters["new_path_id"].Value = newId;
                _ = command.ExecuteNonQuery();
                command.Parameters.Clear();
            }
        }

        /// <summary>
        /// パスによるファイルデータの取得
        /// </summary>
        /// <param name="con"></param>
        /// <param name="fInfo"></param>
        /// <param name="dInfo"></param>
        /// <returns></returns>
        private static List<MyFileInfo> GetFileDataFromDB(SQLiteConnection con, MyFileInfo fInfo, MyFileInfo dInfo)
        {
            // Reads every row with fInfo's path and also copies each one into dInfo, so with
            // several matching rows dInfo ends up holding the last. With none, dInfo keeps only
            // the values it came in with, and the empty list tells the caller the path is unknown.
            var list = new List<MyFileInfo>();

            using var command = con.CreateCommand();

            // SQL文
            command.CommandText = "select id, size, creationtime, lastwritetime, hash from filetable where path=@path";
            _ = command.Parameters.Add(new SQLiteParameter("@path", fInfo.FullPath));

            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    _ = int.TryParse(reader["id"].ToString(), out var id);
                    _ = long.TryParse(reader["size"].ToString(), out var size);
                    _ = long.TryParse(reader["creationtime"].ToString(), out var creationtime);
                    _ = long.TryParse(reader["lastwritetime"].ToString(), out var lastwritetime);
                    var hash = reader["hash"].ToString();

                    dInfo.Id = id;
                    dInfo.Size = size;
                    dInfo.CreationTime = creationtime;
                    dInfo.LastWriteTime = lastwritetime;
                    dInfo.Hash = hash;

                    var d = new MyFileInfo
                    {
                        Id = id,
                        FullPath = fInfo.FullPath,
                        Size = size,
                        CreationTime = creationtime,
                        LastWriteTime = lastwritetime,
                        Hash = hash
                    };
                    list.Add(d);
                }
            }
            command.Parameters.Clear();

            return list;
        }
        /// <summary>
        /// ハッシュ値によるファイルデータ取得
        /// </summary>
        /// <param name="con"></param>
        /// <param name="fInfo"></param>
        /// <param name="isCopy"></param>
        /// <returns></returns>
        private static List<MyFileInfo> GetFileDataFromDBByHash(SQLiteConnection con, MyFileInfo fInfo, out bool isCopy)
        {
            // Splits the rows that share fInfo's hash. A row with the same path is ignored. A row
            // at another path whose file still exists only sets isCopy. A row at another path
            // whose file is gone is returned with fInfo's hash. A NULL hash matches nothing,
            // giving an empty list.
            isCopy = false;
            var list = new List<MyFileInfo>();
            var path = "";
            using (var command = con.CreateCommand())
            {
                // SQL文
                command.CommandText = "select id, path, size, creationtime, lastwritetime from filetable where hash=@hash";
                _ = command.Parameters.Add(new SQLiteParameter("@hash", fInfo.Hash));

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        path = reader["path"].ToString();
                        _ = int.TryParse(reader["id"].ToString(), out var id);
                        _ = long.TryParse(reader["size"].ToString(), out var size);
                        _ = long.TryParse(reader["creationtime"].ToString(), out var creationtime);
                        _ = long.TryParse(reader["lastwritetime"].ToString(), out var lastwritetime);
                        if (path != fInfo.FullPath)
                        {
                            if (File.Exists(path))
                            {
                                isCopy = true;
                            }
                            else
                            {
                                var d = new MyFileInfo
                                {
                                    Id = id,
                                    FullPath = path,
                                    Size = size,
                                    CreationTime = creationtime,
                                    LastWriteTime = lastwritetime,
                                    Hash = fInfo.Hash
                                };
                                list.Add(d);
                            }
                        }
                    }
                }
                command.Parameters.Clear();
            }

            return list;
        }

        /// <summary>
        /// Marks the update as edited when the given stored path equals the file's path but the
        /// hash differs. Updates by path when byPath is true, and by hash otherwise. With byPath
        /// false the caller passes rows taken from a hash match at a different path, so isEdited
        /// stays 0 on that path, and the edited column is written only with byPath true.
        /// </summary>
        private static bool RegisterFileInfo(SQLiteConnection con, MyFileInfo fInfo, string path, string hash, bool byPath)
        {
            var isEdited = 0;
            if (fInfo.FullPath == path && fInfo.Hash != hash)
            {
                //パスが同じだけどハッシュが違う、ケース
                isEdited = 1;
            }
            using (var command = con.CreateCommand())
            {
                // SQL文
                if (byPath)
                {
                    // The path in the where clause is the same value being set, so this selects
                    // the row by its current path.
                    command.CommandText = "Update filetable set path=@path, size=@size, creationtime=@creationtime, lastwritetime=@lastwritetime, hash=@hash, edited=@edited where path=@path";
                }
                else
                {
                    // The hash in the where clause is the file's own hash, which equals the stored
                    // one on this branch, so the rows are found by content.
                    command.CommandText = "Update filetable set path=@path, size=@size, creationtime=@creationtime, lastwritetime=@lastwritetime, hash=@hash where hash=@hash";
                }
                // 各カラムに入る値の部分
                _ = command.Parameters.Add("path", DbType.String);
                _ = command.Parameters.Add("size", DbType.Int64);
                _ = command.Parameters.Add("creationtime", DbType.Int64);
                _ = command.Parameters.Add("lastwritetime", DbType.Int64);
                _ = command.Parameters.Add("hash", DbType.String);

                //パラメーターに値を設定
                command.Parameters["path"].Value = fInfo.FullPath;
                command.Parameters["size"].Value = fInfo.Size;
                command.Parameters["creationtime"].Value = fInfo.CreationTime;
                command.Parameters["lastwritetime"].Value = fInfo.LastWriteTime;
                command.Parameters["hash"].Value = fInfo.Hash;
                // 編集フラグ
                if (byPath)
                {
                    _ = command.Parameters.Add("edited", DbType.Int32);
                    command.Parameters["edited"].Value = isEdited;
                }

                _ = command.ExecuteNonQuery();
                command.Parameters.Clear();
            }
            return isEdited == 1;
        }

        /// <summary>
        /// Builds the connection string for VerifyDBDropFile from _connectionString by stripping
        /// its 12-character "Data Source=" prefix. Example: "Data Source=C:\db\x.db" yields the
        /// data source C:\db\x.db. This only works after ConfirmDBTables has set the field. WAL
        /// journaling and Normal sync are applied through this builder only.
        /// </summary>
        private static string CreateConnectionString()
        {
            var builder = new SQLiteConnectionStringBuilder();
            var num = "Data Source=".Length;
            builder.DataSource = _connectionString.Substring(num, _connectionString.Length - num);
            builder.Version = 3;
            builder.LegacyFormat = false;
            builder.SyncMode = SynchronizationModes.Normal;
            builder.JournalMode = SQLiteJournalModeEnum.Wal;
            return builder.ToString();
        }

        /// <summary>
        /// Inserts one bookmark with only path_id bound to target.Id. Every other column comes from
        /// the statement text, so target.Id must already hold the new filetable id.
        /// </summary>
        private static void CreateTopBookmark(SQLiteConnection con, MyMedia target)
        {
            using (var command = con.CreateCommand())
            {
                // SQL文
                command.CommandText = SqlCommandString.InsertTopBookmark;
                _ = command.Parameters.Add("path_id", DbType.Int32);
                command.Parameters["path_id"].Value = target.Id;
                _ = command.ExecuteNonQuery();
                command.Parameters.Clear();
            }
        }

        /// <summary>
        /// The returned count of inserted rows is not where the id comes from; callers read the id
        /// separately through GetSEQ.
        /// </summary>
        private static int InsertFileInfo(SQLiteConnection con, MyFileInfo fInfo)
        {
            using (var command = con.CreateCommand())
            {
                // SQL文
                command.CommandText = "insert into filetable (path, duration, width, height, size, creationtime, lastwritetime, hash, skipover, grayout, favorite, edited, hidden) values(@path, 0, 0, 0, @size, @creationtime, @lastwritetime, @hash, 0, 0, 0, 0, 0)";
                // 各カラムに入る値の部分
                _ = command.Parameters.Add("path", DbType.String);
                _ = command.Parameters.Add("size", DbType.Int64);
                _ = command.Parameters.Add("creationtime", DbType.Int64);
                _ = command.Parameters.Add("lastwritetime", DbType.Int64);
                _ = command.Parameters.Add("hash", DbType.String);

                // パラメーターに値を設定
                command.Parameters["path"].Value = fInfo.FullPath;
                command.Parameters["size"].Value = fInfo.Size;
                command.Parameters["creationtime"].Value = fInfo.CreationTime;
                command.Parameters["lastwritetime"].Value = fInfo.LastWriteTime;
                command.Parameters["hash"].Value = fInfo.Hash;

                var i = command.ExecuteNonQuery();
                command.Parameters.Clear();
                return i;
            }
        }

        /// <summary>
        /// Loads the row stored under target.FilePath into target. Flags are true only for a stored
        /// value of exactly 1. With no matching row, target keeps its constructor values.
        /// </summary>
        private static void GetFiletableValue(SQLiteConnection con, MyMedia target)
        {
            using (var command = con.CreateCommand())
            {
                // SQL文
                command.CommandText = SqlCommandString.SelectFiletable;

                _ = command.Parameters.Add("path", DbType.String);
                command.Parameters["path"].Value = target.FilePath;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        _ = int.TryParse(reader["id"].ToString(), out var id);
                        _ = int.TryParse(reader["duration"].ToString(), out var duration);
                        _ = int.TryParse(reader["width"].ToString(), out var width);
                        _ = int.TryParse(reader["height"].ToString(), out var height);
                        _ = long.TryParse(reader["size"].ToString(), out var size);
                        _ = long.TryParse(reader["creationtime"].ToString(), out var creationtime);
                        _ = long.TryParse(reader["lastwritetime"].ToString(), out var lastwritetime);
                        var hash = reader["hash"].ToString();
                        _ = int.TryParse(reader["skipover"].ToString(), out var skipover);
                        _ = int.TryParse(reader["grayout"].ToString(), out var grayout);
                        _ = int.TryParse(reader["favorite"].ToString(), out var favorite);
                        _ = int.TryParse(reader["edited"].ToString(), out var edited);
                        _ = int.TryParse(reader["hidden"].ToString(), out var hidden);

                        target.Id = id;
                        target.Duration = TimeSpan.FromMilliseconds(duration);
                        target.Width = width;
                        target.Height = height;
                        target.Size = size;
                        // This reverses UpdateFileTable: Unix seconds are turned back into local
                        // time, to the whole second.
                        target.CreationTime = DateTimeOffset.FromUnixTimeSeconds(creationtime).LocalDateTime;
                        target.LastWriteTime = DateTimeOffset.FromUnixTimeSeconds(lastwritetime).LocalDateTime;
                        target.Hash = hash;
                        target.SkipOver = skipover == 1;
                        target.GrayOut = grayout == 1;
                        target.Favorite = favorite == 1;
                        target.Edited = edited == 1;
                        target.Hidden = hidden == 1;

                        // Clearing Modified stops values that were just loaded from being written
                        // straight back by SaveBookmarks.
                        target.Modified = false;
                    }
                }
                command.Parameters.Clear();
            }
        }

        /// <summary>
        /// Appends to target.Bookmarks each bookmark returned for target.FilePath. Each one is
        /// built with target.Id and target.FilePath, and positions are read back from milliseconds.
        /// </summary>
        private static void GetBookmarksValue(SQLiteConnection con, MyMedia target)
        {
            using (var command = con.CreateCommand())
            {

                // SQL文
                command.CommandText = SqlCommandString.SelectBookmarks;

                _ = command.Parameters.Add("path", DbType.String);
                command.Parameters["path"].Value = target.FilePath;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        _ = int.TryParse(reader["id"].ToString(), out var id);
                        _ = int.TryParse(reader["path_id"].ToString(), out var pathId);
                        _ = int.TryParse(reader["startpos"].ToString(), out var startpos);
                        _ = int.TryParse(reader["turningpos"].ToString(), out var turningpos);
                        _ = int.TryParse(reader["rotation"].ToString(), out var rotation);
                        _ = int.TryParse(reader["speed"].ToString(), out var speed);
                        _ = int.TryParse(reader["flag"].ToString(), out var flag);
                        _ = int.TryParse(reader["dummy"].ToString(), out var dummy);
                        // A NULL thumbnail arrives as DBNull, and the as cast turns it into null
                        // before it is handed to ConvertByteArrayToImage.
                        var thumbnail = reader["thumbnail"] as byte[];
                        _ = int.TryParse(reader["favorite"].ToString(), out var favorite);
                        var memo = reader["memo"].ToString();

                        bool f = flag == 1;
                        bool d = dummy == 1;
                        bool v = favorite == 1;
                        var b = new Bookmark(id, target.Id, target.FilePath, TimeSpan.FromMilliseconds(startpos), TimeSpan.FromMilliseconds(turningpos), rotation, speed, f, d, GraphicModules.ConvertByteArrayToImage(thumbnail), v, memo);
                        target.Bookmarks.Add(b);
                    }
                }
                command.Parameters.Clear();
            }
        }
        /// <summary>
        /// ファイルのパスをDBレコードに登録する・・行単位で登録、変更、削除する毎にデータベースにアクセスする。
        /// </summary>
        public static int UpdateFileTablePath(IEnumerable<IdPath> idpathList)
        {
            // Applies path changes. A request whose new path is already held by some row is not
            // renamed; its bookmarks move to that row and its own row is deleted. Example: request
            // (5, "B") while row 9 holds "B" gives pair (5→9), the bookmarks of 5 move to 9, row 5
            // is deleted, and 1 is returned. A free request (6, "C") renames row 6 and gives the
            // no-op pair (6→6).
            ConfirmDBTables();

            var count = 0;
            //データベースに接続
            using (var connection = new SQLiteConnection(_connectionString))
            {
                connection.Open();

                //IDとパスの組み合わせペアのパスが同じだったほうを削除
                var duplist = GetDuplicatePathListForUpdate(connection, idpathList);

                // Paths are compared as exact strings, so paths differing only in letter case are
                // not treated as duplicates.
                var updatelist = idpathList.Where(x => !(duplist.Select(y => y.Path).Contains(x.Path))).ToList();
                _ = UpdateFilePath(connection, updatelist);

                // This must run after UpdateFilePath, so renamed rows are found under their new
                // path, and before DeleteFilePath, so bookmarks leave a row before it is removed.
                var IdPathList = GetIdPathList(connection, idpathList);
                UpdateBookmarkPath_id(connection, IdPathList);

                // The returned count is only the number of rows deleted, not the number renamed.
                count = DeleteFilePath(connection, duplist.Select(x => x.ID));
            }

            return count;
        }

        /// <summary>
        /// Deletes rows by id without opening a transaction and sums the rows removed, so ids not
        /// in the table add 0.
        /// </summary>
        private static int DeleteFilePath(SQLiteConnection con, IEnumerable<int> list)
        {
            var count = 0;

            using (var command = con.CreateCommand())
            {
                // SQL文
                command.CommandText = "delete from filetable where id=@id";
                //プレースホルダーを追加
                _ = command.Parameters.Add("id", DbType.Int32);

                foreach (var id in list)
                {
                    command.Parameters["id"].Value = id;
                    count += command.ExecuteNonQuery();//SQLの実行
                }
                return count;
            }
        }

        /// <summary>
        /// Pairs each request's ID with every id now stored under its path. A path held by several
        /// rows gives several pairs with the same OldID, and once the first pair has moved the
        /// bookmarks, the later ones find none.
        /// </summary>
        private static List<NumberPair> GetIdPathList(SQLiteConnection con, IEnumerable<IdPath> list)
        {
            var returndir = new List<NumberPair>();

            using (var command = con.CreateCommand())
            {
                // SQL文
                command.CommandText = "select id from filetable where path=@path";
                //プレースホルダーを追加
                _ = command.Parameters.Add("path", DbType.String);

                foreach (var p in list)
                {
                    command.Parameters["path"].Value = p.Path;

                    using (var reader = command.ExecuteReader())
                    {
                        // 一行ずつデータを取り出し、表示
                        while (reader.Read())
                        {
                            _ = int.TryParse(reader["id"].ToString(), out var id);
                            returndir.Add(new NumberPair { OldID = p.ID, NewID = id });
                        }
                    }
                }
            }
            return returndir;
        }

        /// <summary>
        /// Renames rows by id inside its own transaction and returns how many rows changed; an
        /// unknown id adds 0.
        /// </summary>
        private static int UpdateFilePath(SQLiteConnection con, IEnumerable<IdPath> list)
        {
            var sum = 0;

            using (var command = con.CreateCommand())
            {
                // SQL文
                command.CommandText = "update filetable set path=@path where id=@id";
                //プレースホルダーを追加
                _ = command.Parameters.Add("id", DbType.Int32);
                _ = command.Parameters.Add("path", DbType.String);
                command.Transaction = con.BeginTransaction();

                foreach (var p in list)
                {
                    command.Parameters["id"].Value = p.ID;
                    command.Parameters["path"].Value = p.Path;

                    var count = command.ExecuteNonQuery();//SQLの実行
                    sum += count;
                }
                command.Transaction.Commit();
                return sum;
            }
        }
        /// <summary>
        /// パスが重なるIDとパスの組み合わせリスト取得
        /// </summary>
        /// <param name="con"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private static List<IdPath> GetDuplicatePathListForUpdate(SQLiteConnection con, IEnumerable<IdPath> list)
        {
            // count(*) always yields exactly one row, so limit 1 changes nothing. Every request is
            // checked against the table before any rename runs, so whether a path is a duplicate
            // is decided from the state before this update.
            var returndir = new List<IdPath>();

            using (var command = con.CreateCommand())
            {
                // SQL文
                command.CommandText = "select count(*) from filetable where path=@path limit 1";

                //プレースホルダーを追加
                _ = command.Parameters.Add("path", DbType.String);

                foreach (var p in list)
                {
                    command.Parameters["path"].Value = p.Path;

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            if (reader.GetInt32(0) > 0)
                            {
                                returndir.Add(new IdPath { ID = p.ID, Path = p.Path });
                            }
                        }
                    }
                }
                return returndir;
            }
        }

        /// <summary>
        /// Copies the chosen rows of the settings database into the file at newDBPath.
        /// ConfirmDBTables prepares that file's schema first. Items whose path already exists there
        /// are skipped and returned. For each other item, its filetable row is copied and its
        /// bookmarks are copied with path_id set to the id the copied row is expected to receive.
        /// The method does not verify that id.
        /// </summary>
        public static List<ListViewPathItem> BackupDB(List<ListViewPathItem> idList, string newDBPath)
        {
            ConfirmDBTables(newDBPath);

            List<ListViewPathItem> duplist;
            using (var newcon = new SQLiteConnection("Data Source=" + newDBPath))
            {
                newcon.Open();

                using (var command = newcon.CreateCommand())
                {
                    // 現在のDBの取得
                    command.CommandText = "ATTACH @oldpath as old;";
                    // The attached source is the settings path, not whatever _connectionString
                    // currently holds.
                    _ = command.Parameters.Add(new SQLiteParameter("@oldpath", CommonFunctions.DatabaseFilePathOnSetting));
                    _ = command.ExecuteNonQuery();
                }

                //取得済みファイルの重複取得(現在のDBとパスがかぶるファイル=drop)
                duplist = GetDuplicatePathList(newcon, idList);
                //重複していないファイルリスト(DBにないもの=drop)
                var droplist = idList.Where(x => !duplist.Select(y => y.Path).Contains(x.Path)).ToList();

                // Example: a backup whose filetable sequence is 10 copying two items tags their
                // bookmarks with path_id 11 and 12, which must match the ids given to the two
                // filetable inserts in the same order.
                var seq = GetSEQ(newcon);
                if (seq >= 0)
                {
                    using (var command = newcon.CreateCommand())
                    {
                        command.Transaction = newcon.BeginTransaction();
                        //filetableとbookmarksのパスidを合わせる必要がある。
                        foreach (var item in droplist)
                        {
                            // The increment comes before both inserts, so the filetable row and
                            // its bookmarks use the same next id.
                            seq++;
                            //filetableの取り込み
                            InsertRecord(command, item);
                            //bookmarksの取り込み
                            InsertRecord(command, item, seq);
                        }
                        command.Transaction.Commit();
                    }
                    using (var command = newcon.CreateCommand())
                    {
                        command.CommandText = "DETACH DATABASE old;";
                        _ = command.ExecuteNonQuery();
                    }
                }
            }
            return duplist;
        }

        /// <summary>
        /// Reads the last AUTOINCREMENT id of filetable on the given connection, or 0 when no
        /// sequence row exists yet. The ConfirmDBTables call resets _connectionString to the
        /// settings path but does not affect con.
        /// </summary>
        private static int GetSEQ(SQLiteConnection con)
        {
            ConfirmDBTables();

            using (var command = con.CreateCommand())
            {
                command.CommandText = "select seq from sqlite_sequence where name = 'filetable'";
                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        return reader.GetInt32(0);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Copies one filetable row by the item's id through the stored statement. The parameters
        /// are cleared because the same command then runs the bookmarks copy.
        /// </summary>
        private static void InsertRecord(SQLiteCommand cmd, ListViewPathItem item)
        {
            cmd.CommandText = SqlCommandString.InsertFiletableToNewDB;
            _ = cmd.Parameters.Add("id", DbType.Int32);
            cmd.Parameters["id"].Value = item.Id;
            _ = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
        }
        /// <summary>
        /// Copies the bookmarks of the item's old path_id, tagging them with newPathId; the
        /// parameters are cleared for the next item.
        /// </summary>
        private static void InsertRecord(SQLiteCommand cmd, ListViewPathItem item, int newPathId)
        {
            cmd.CommandText = SqlCommandString.InsertBookmarksToNewDB;
            _ = cmd.Parameters.Add("path_id", DbType.Int32);
            _ = cmd.Parameters.Add("new_path_id", DbType.Int32);
            cmd.Parameters["path_id"].Value = item.Id;
            cmd.Parameters["new_path_id"].Value = newPathId;
            _ = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
        }

        /// <summary>
        /// Works like GetDuplicatePathListForUpdate but returns the items themselves, so callers
        /// keep their Id and Selected values.
        /// </summary>
        private static List<ListViewPathItem> GetDuplicatePathList(SQLiteConnection con, IEnumerable<ListViewPathItem> list)
        {
            var returndir = new List<ListViewPathItem>();

            using (var command = con.CreateCommand())
            {
                // SQL文
                command.CommandText = "select count(*) from filetable where path=@path limit 1";

                //プレースホルダーを追加
                _ = command.Parameters.Add("path", DbType.String);

                foreach (var p in list)
                {
                    command.Parameters["path"].Value = p.Path;

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            if (reader.GetInt32(0) > 0)
                            {
                                returndir.Add(p);
                            }
                        }
                    }
                }
                return returndir;
            }
        }

        public static void UpdateHidden(IEnumerable<ListViewPathItem> list)
        {

            using (var connection = new SQLiteConnection(_connectionString))
            {
                //データベースに接続
                connection.Open();

                using var command = connection.CreateCommand();
                // SQL文
                command.CommandText = "update filetable set hidden=@hidden where id = @id and hidden != @hidden";
                //プレースホルダーを追加
                _ = command.Parameters.Add("id", DbType.Int32);
                _ = command.Parameters.Add("hidden", DbType.Int32);
                command.Transaction = connection.BeginTransaction();

                foreach (var p in list)
                {
                    command.Parameters["id"].Value = p.Id;
                    command.Parameters["hidden"].Value = p.Selected ? 1 : 0;

                    _ = command.ExecuteNonQuery();
                }
                command.Transaction.Commit();
            }
        }

        /// <summary>
        /// VACUUM rebuilds the whole database file and cannot run inside a transaction, so it gets
        /// its own connection with none open.
        /// </summary>
        public static void OptimizeDB()
        {
            ConfirmDBTables();
            using (var connection = new SQLiteConnection(_connectionString))
            {
                connection.Open();

                using var command = connection.CreateCommand();
                // SQL文
                command.CommandText = "vacuum;";
                _ = command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Fills five counts with one command by swapping CommandText. Convert.ToInt32 narrows
        /// SQLite's 64-bit count. Memo counts any non-NULL memo, including an empty string.
        /// </summary>
        public static void CountFiletable(out int table, out int bookmark, out int bookmarkWithThumb, out int bookmarkFavorite, out int bookmarkMemo)
        {
            ConfirmDBTables();

            using (var connection = new SQLiteConnection(_connectionString))
            {
                connection.Open();

                using var command = connection.CreateCommand();
                command.CommandText = "select count(*) from filetable";
                table = Convert.ToInt32(command.ExecuteScalar());
                command.CommandText = "select count(*) from bookmarks";
                bookmark = Convert.ToInt32(command.ExecuteScalar());
                command.CommandText = "select count(*) from bookmarks where thumbnail is not null";
                bookmarkWithThumb = Convert.ToInt32(command.ExecuteScalar());
                command.CommandText = "select count(*) from bookmarks where favorite=1";
                bookmarkFavorite = Convert.ToInt32(command.ExecuteScalar());
                command.CommandText = "select count(*) from bookmarks where memo is not null";
                bookmarkMemo = Convert.ToInt32(command.ExecuteScalar());
            }
        }
    }
}
