/*
 * Holds one bookmark on a media file: its file path, database IDs, start position, optional
 * turning position for repeat playback, and display and playback settings. Derived checks on these
 * tell real, dummy, repeatable and pass-through bookmarks apart. Setters of stored settings go
 * through SetProperty and then raise Modified, while view-state properties such as FileTop, Folded
 * or PrevSelected do not, so Modified follows only edits to those settings. Instances sort by file
 * path and then start position, through CompareTo and the < and > operators.
 */
using System;
using System.Windows.Media.Imaging;

namespace BookmarkMemoPlayer.Models
{
    /// <summary>
    /// Bookmark情報
    /// </summary>
    public class Bookmark : BaseViewModel, IComparable<Bookmark>
    {
        /// <summary>
        /// ブックマーク情報のDB上のID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// ファイル情報のDB上のID
        /// </summary>
        public int FileId { get; set; }

        /// <summary>
        /// ブックマークされているファイルのパス
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// ブックマークされているファイルまでのパス
        /// </summary>
        public string FileDir
        {
            // Computed from FilePath on every read, so it follows any later change to FilePath;
            // GetDirectoryName yields null when FilePath is null.
            get => System.IO.Path.GetDirectoryName(FilePath);
        }

        /// <summary>
        /// ブックマークされているファイル名
        /// </summary>
        public string FileName
        {
            get => System.IO.Path.GetFileName(FilePath);
        }

        /// <summary>
        /// ブックマークの始点
        /// </summary>
        private TimeSpan _startPos;
        public TimeSpan StartPos
        {
            get => _startPos;
            // Each stored setting sets Modified after SetProperty runs, even when the value is
            // unchanged, so assigning the same value still marks the bookmark as edited.
            set { SetProperty(ref _startPos, value); Modified = true; }
        }

        /// <summary>
        /// ハイライト表示フラグ
        /// </summary>
        private bool _flag;
        public bool Flag
        {
            get => _flag;
            set { SetProperty(ref _flag, value); Modified = true; }
        }

        /// <summary>
        /// ダミー（継続再生）フラグ
        /// </summary>
        private bool _dummy;
        public bool Dummy
        {
            get => _dummy;
            set { SetProperty(ref _dummy, value); Modified = true; }
        }

        /// <summary>
        /// ブックマークの表示角度ズレ値
        /// </summary>
        private int _rotation;
        public int Rotation
        {
            get => _rotation;
            set { SetProperty(ref _rotation, value); Modified = true; }
        }

        /// <summary>
        /// ブックマーク再生速度。
        /// デフォルトは0
        /// </summary>
        private int _speed;
        public int Speed
        {
            get => _speed;
            set { SetProperty(ref _speed, value); Modified = true; }
        }

        /// <summary>
        /// ブックマーク情報が編集されたかどうか
        /// </summary>
        private bool _modified;
        public bool Modified
        {
            get => _modified;
            // Modified itself and the view-state properties below only store their value and never
            // mark the bookmark as edited.
            set => SetProperty(ref _modified, value);
        }

        /// <summary>
        /// 開始位置からこのポジション位置まで繰り返し再生する。
        /// </summary>
        private TimeSpan _turningPos;
        public TimeSpan TurningPos
        {
            get => _turningPos;
            set { SetProperty(ref _turningPos, value); Modified = true; }
        }

        /// <summary>
        /// お気に入りフラグ
        /// </summary>
        private bool _favorite;
        public bool Favorite
        {
            get => _favorite;
            set { SetProperty(ref _favorite, value); Modified = true; }
        }

        /// <summary>
        /// メモ
        /// </summary>
        private string _memo;
        public string Memo
        {
            get => _memo;
            set { SetProperty(ref _memo, value); Modified = true; }
        }

        /// <summary>
        /// リストの所属しているファイルの一番先頭のブックマークに
        /// なっているかどうか
        /// </summary>
        private int _fileTop;
        public int FileTop
        {
            get => _fileTop;
            set => SetProperty(ref _fileTop, value);
        }

        /// <summary>
        /// 表示フラグ
        /// </summary>
        private bool _displayable;
        public bool Displayable
        {
            get => _displayable;
            set => SetProperty(ref _displayable, value);
        }

        /// <summary>
        /// フォルド表示設定
        /// </summary>
        private int _folded = -1;
        /// <summary>
        /// Starts at -1, which a newly built bookmark reports until Folded is assigned.
        /// </summary>
        public int Folded
        {
            get => _folded;
            set => SetProperty(ref _folded, value);
        }

        /// <summary>
        /// 直前処理で選択されていたか
        /// </summary>
        private bool _prevSelected;
        public bool PrevSelected
        {
            get => _prevSelected;
            set => SetProperty(ref _prevSelected, value);
        }

        /// <summary>
        /// 現在リピート再生中かどうか
        /// </summary>
        private bool _currentInRepeatMode;
        public bool CurrentInRepeatMode
        {
            get => _currentInRepeatMode;
            set => SetProperty(ref _currentInRepeatMode, value);
        }

        /// <summary>
        /// サムネイルを持たないダミーブックマークならtrue
        /// </summary>
        public bool IsDummy
        {
            // Decided by the thumbnail alone, not by the Dummy flag: a bookmark built with dummy
            // false but no thumbnail still counts as a dummy here.
            get => Thumbnail == null;
        }

        /// <summary>
        /// 開始位置より後ろの終端位置を持っているならtrue
        /// </summary>
        public bool HasTurningPos
        {
            // Needs a non-zero turning position strictly after the start. For example, StartPos
            // 10s with TurningPos 25s gives true, while TurningPos zero or 10s gives false.
            get => TurningPos != TimeSpan.Zero && StartPos < TurningPos;
        }

        /// <summary>
        /// スルーチェックのためのフラグ
        /// </summary>
        public bool IsThrough
        {
            // ダミーで、かつ終端位置がある場合
            get => IsDummy && HasTurningPos;
        }

        /// <summary>
        /// リピート機能が使用要件を満たしているならtrue
        /// </summary>
        public bool IsRepeatable
        {
            // 実ブックマーク && 終端位置情報あり
            get => !IsDummy && HasTurningPos;
        }

        /// <summary>
        /// メモ情報があるかどうか
        /// </summary>
        public bool HasMemo
        {
            get => !string.IsNullOrEmpty(Memo);
        }

        /// <summary>
        /// ブックマーク開始位置〜終点の長さ
        /// </summary>
        public TimeSpan Interval
        {
            // Not clamped: StartPos 10s with TurningPos zero gives -10s, so the value is
            // meaningful only when HasTurningPos is true.
            get => TurningPos - StartPos;
        }

        /// <summary>
        /// 開始位置のサムネイル。
        /// ダミーブックマークならnull。
        /// </summary>
        public BitmapImage Thumbnail { get; set; }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="id">ブックマーク情報のDB上のID</param>
        /// <param name="fileId">ファイル情報のDB上のID</param>
        /// <param name="filePath">ブックマークされているファイルのパス</param>
        /// <param name="startpos">ブックマーク対象範囲の開始位置。</param>
        /// <param name="turningpos">繰り返し再生の対象となる終端位置</param>
        /// <param name="rotation">表示角度</param>
        /// <param name="speed">再生速度</param>
        /// <param name="flag">指定ブックマークのハイライト表示</param>
        /// <param name="dummy">ダミー（継続再生）ならtrue</param>
        /// <param name="thumbnail">タイムスタンプに対応する画像</param>
        /// <param name="favorite">お気に入りかどうか</param>
        /// <param name="memo">メモ</param>
        public Bookmark(int id, int fileId, string filePath, TimeSpan startpos, TimeSpan turningpos, int rotation, int speed, bool flag, bool dummy, BitmapImage thumbnail, bool favorite, string memo)
        {
            // Every assignment here runs through the property setters, and several of those set
            // Modified to true as a side effect.
            Id = id;
            FilePath = filePath;
            FileId = fileId;
            StartPos = startpos;
            TurningPos = turningpos;
            Rotation = rotation;
            Speed = speed;
            Flag = flag;
            Dummy = dummy;
            Thumbnail = thumbnail;
            Favorite = favorite;
            Memo = memo;
            // Must stay last: it clears the Modified flag that the earlier setter calls raised, so
            // a bookmark built through this constructor starts unedited.
            Modified = false;
        }

        /// <summary>
        /// ブックマーク情報を複写します
        /// </summary>
        /// <param name="startpos">再生開始位置</param>
        /// <param name="turningpos">繰り返し再生位置</param>
        /// <param name="rotation">angle</param>
        /// <param name="flag">ハイライト表示</param>
        /// <param name="dummy">ダミー（継続再生）</param>
        /// <param name="thumbnail">ブックマークのサムネイル</param>
        /// <returns></returns>
        public Bookmark Duplicate(TimeSpan startpos, TimeSpan turningpos, int rotation, bool flag, bool dummy, BitmapImage thumbnail)
        {
            // Keeps Id, FileId, FilePath, Speed, Favorite and Memo from this bookmark and takes
            // the other values from the arguments. The initializer runs after the constructor's
            // reset, so the copy starts with Modified true.
            return new Bookmark(
                Id, FileId, FilePath,
                startpos, turningpos, rotation, Speed, flag, dummy,
                thumbnail,
                Favorite, Memo
            )
            {
                Modified = true
            };
        }

        #region デストラクタ
        ~Bookmark()
        {
            Thumbnail = null;
        }
        #endregion

        #region 演算子オーバーライド
        /// <summary>
        /// Bookmark と other を比較して、
        /// インスタンスが「other より小さい（順序が先）」なら負、
        /// インスタンスが「other と等しい」なら 0、
        /// インスタンスが「other より大きい（順序が後）」なら正
        /// 
        /// ファイルパスをNaturalComparerで比較し、同じ場合は開始位置で比較する
        /// </summary>
        /// <param name="other">比較対象</param>
        /// <returns></returns>
        public int CompareTo(Bookmark other)
        {
            // Null is rejected first, so sorting a collection that contains null throws instead of
            // ordering it.
            if (other == null)
            {
                throw new ArgumentNullException("CompareTo の引数が null");
            }
            // The path result is folded to -1 or 1, so only its sign matters. StartPos decides
            // only when NaturalComparer.Default returns 0; for example, the same path with starts
            // 1:00 and 2:00 yields -1.
            int ret = NaturalComparer.Default.Compare(FilePath, other.FilePath);
            if (ret < 0)
            {
                return -1;
            }
            if (ret > 0)
            {
                return 1;
            }
            if (StartPos < other.StartPos)
            {
                return -1;
            }
            if (StartPos > other.StartPos)
            {
                return 1;
            }
            // The same path and the same start compare equal whatever the Id, TurningPos or other
            // settings are.
            return 0;
        }

        /// <summary>
        /// Null on the left throws here; null on the right throws from CompareTo.
        /// </summary>
        public static bool operator <(Bookmark x, Bookmark y)
        {
            if (x == null)
            {
                throw new ArgumentNullException("比較演算子 < の左辺が null");
            }
            return x.CompareTo(y) < 0;
        }

        public static bool operator >(Bookmark x, Bookmark y)
        {
            // Defined through < with the operands swapped, so it stays consistent with CompareTo
            // and throws when y is null.
            return y < x;
        }
        #endregion
    }
}
