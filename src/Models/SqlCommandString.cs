/*
 * SQL text for the SQLite settings database: filetable has one row per media file with an
 * autoincrement id, and bookmarks rows point to it through path_id, with a trigger removing a
 * file's bookmarks when its row is deleted. Most statements find a file by its path and take
 * values through named @ parameters. In the trigger, old.id means the deleted row, while the
 * import statements read from a second database attached under the name old.
 */
namespace BookmarkMemoPlayer.Models
{
    /// <summary>
    /// SQLiteDBで使うSQL文
    /// </summary>
    public static class SqlCommandString
    {
        /// <summary>
        /// ファイル情報テーブルを作る
        /// </summary>
        public const string CreateFiletable = "create table if not exists filetable (id integer primary key autoincrement, path text, duration integer, width integer, height integer, size integer, creationtime integer, lastwritetime integer, hash text, skipover integer, grayout integer, favorite integer, edited integer, hidden integer)";

        /// <summary>
        /// ブックマークテーブルを作る
        /// </summary>
        public const string CreateBookmarks = "create table if not exists bookmarks (id integer primary key autoincrement, path_id integer, startpos integer, turningpos integer, rotation integer, speed integer, flag integer, dummy integer, thumbnail blob, favorite integer, memo text)";

        /// <summary>
        /// ファイル情報を削除したら、そのブックマークも削除する
        /// </summary>
        public const string DeleteMediaTrigger = "create trigger if not exists delete_media after delete on filetable begin delete from bookmarks where path_id = old.id; end";

        /// <summary>
        /// Speeds the lookups by path in SelectFiletable, SelectBookmarks and the subquery in
        /// InsertBookmarks.
        /// </summary>
        public const string CreatePathIndex = "create index if not exists path_index on filetable (path)";

        /// <summary>
        /// Speeds the path_id joins and the trigger's deletion of a file's bookmarks.
        /// </summary>
        public const string CreatePathIdIndex = "create index if not exists path_id_index on bookmarks (path_id)";

        /// <summary>
        /// メモが一致するブックマークを持つファイルのパス。末尾に検索語のパラメーターを付ける
        /// </summary>
        public const string SelectPathByMemo = "select distinct filetable.path from filetable inner join bookmarks on bookmarks.path_id = filetable.id where bookmarks.memo like ";

        /// <summary>
        /// Writes only the three playback-size columns, leaving the file statistics and flags
        /// untouched.
        /// </summary>
        public const string UpdateFiletableDuration = "update filetable set duration=@duration, width=@width, height=@height where id=@id";

        public const string InsertBookmarks = "insert into bookmarks (path_id, startpos, turningpos, rotation, speed, flag, dummy, thumbnail, favorite, memo) values((select id from filetable where path=@path), @startpos, @turningpos, @rotation, @speed, @flag, @dummy, @thumbnail, @favorite, @memo)";

        public const string UpdateBookmarks = "update bookmarks set startpos=@startpos, turningpos=@turningpos, rotation=@rotation, speed=@speed, flag=@flag, dummy=@dummy, thumbnail=@thumbnail, favorite=@favorite, memo=@memo where id=@id";

        /// <summary>
        /// Rewrites every column except path, keyed by id, so the caller supplies all twelve values
        /// even when only one has changed.
        /// </summary>
        public const string UpdateFileTable = "update filetable set duration=@duration, width=@width, height=@height, size=@size, creationtime=@creationtime, lastwritetime=@lastwritetime, hash=@hash, skipover=@skipover, grayout=@grayout, favorite=@favorite, edited=@edited, hidden=@hidden where id=@id";

        /// <summary>
        /// 登録したばかりのファイルの先頭ブックマーク（開始位置0、終端なし、サムネイルなし、メモなし）
        /// </summary>
        public const string InsertTopBookmark = "insert into bookmarks (path_id, startpos, turningpos, rotation, speed, flag, dummy, thumbnail, favorite, memo) values(@path_id, 0, 0, 0, 0, 0, 0, null, 0, null)";

        /// <summary>
        /// Columns come back in this fixed order, which readers using column positions rely on; id
        /// is selected because the caller knows only the path.
        /// </summary>
        public const string SelectFiletable = "select id, duration, width, height, size, creationtime, lastwritetime, hash, skipover, grayout, favorite, edited, hidden from filetable where path=@path";

        /// <summary>
        /// bookmarks.id and bookmarks.favorite are qualified because filetable has columns of the
        /// same names; rows come back ordered by start position.
        /// </summary>
        public const string SelectBookmarks = "select bookmarks.id, path_id, startpos, turningpos, rotation, speed, flag, dummy, thumbnail, bookmarks.favorite, memo from bookmarks inner join filetable on bookmarks.path_id = filetable.id where filetable.path=@path order by startpos";

        /// <summary>
        /// 添付した old データベースのファイル情報を1行取り込む
        /// </summary>
        public const string InsertFiletableToNewDB = "insert into filetable (path, duration, width, height, size, creationtime, lastwritetime, hash, skipover, grayout, favorite, edited, hidden) select path, duration, width, height, size, creationtime, lastwritetime, hash, skipover, grayout, favorite, edited, hidden from old.filetable where id=@id";

        /// <summary>
        /// 添付した old データベースのブックマークを、新しいファイル情報のIDで取り込む
        /// </summary>
        public const string InsertBookmarksToNewDB = "insert into bookmarks (path_id, startpos, turningpos, rotation, speed, flag, dummy, thumbnail, favorite, memo) select @new_path_id, startpos, turningpos, rotation, speed, flag, dummy, thumbnail, favorite, memo from old.bookmarks where path_id=@path_id";
    }
}
