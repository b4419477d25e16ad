/*
 * Holds one media file's stored information, matching the filetable columns, together with its
 * bookmarks in an observable collection the UI can watch. Each property with a backing field
 * raises PropertyChanged through SetProperty, and every such setter except Modified's also sets
 * Modified to true, so Modified works as a dirty flag for the record. Id, FilePath and Bookmarks
 * raise no notifications; Bookmarks is created once and never replaced, so bindings to it stay
 * valid.
 */
using System;
using System.Collections.ObjectModel;

namespace BookmarkMemoPlayer.Models
{
    /// <summary>
    /// メディアファイル情報とそのブックマーク
    /// </summary>
    public class MyMedia : BaseViewModel
    {
        /// <summary>
        /// ファイル情報のDB上のID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// メディアファイルのパス
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// このファイルのブックマーク
        /// </summary>
        public ObservableCollection<Bookmark> Bookmarks { get; } = new ObservableCollection<Bookmark>();

        /// <summary>
        /// 再生時間
        /// </summary>
        private TimeSpan _duration;
        /// <summary>
        /// Duration is a TimeSpan here but an integer column in filetable, and CreationTime and
        /// LastWriteTime are likewise DateTime against integer columns, so values have to be
        /// converted between the two forms when stored or loaded.
        /// </summary>
        public TimeSpan Duration
        {
            get => _duration;
            // Modified is set to true even when SetProperty finds the value unchanged, so
            // assigning the same duration again still marks the record as changed.
            set { SetProperty(ref _duration, value); Modified = true; }
        }

        /// <summary>
        /// 映像の幅
        /// </summary>
        private int _width;
        public int Width
        {
            get => _width;
            set { SetProperty(ref _width, value); Modified = true; }
        }

        /// <summary>
        /// 映像の高さ
        /// </summary>
        private int _height;
        public int Height
        {
            get => _height;
            set { SetProperty(ref _height, value); Modified = true; }
        }

        /// <summary>
        /// ファイルサイズ
        /// </summary>
        private long _size;
        public long Size
        {
            get => _size;
            set { SetProperty(ref _size, value); Modified = true; }
        }

        /// <summary>
        /// ファイルの作成日時
        /// </summary>
        private DateTime _creationTime;
        public DateTime CreationTime
        {
            get => _creationTime;
            set { SetProperty(ref _creationTime, value); Modified = true; }
        }

        /// <summary>
        /// ファイルの更新日時
        /// </summary>
        private DateTime _lastWriteTime;
        public DateTime LastWriteTime
        {
            get => _lastWriteTime;
            set { SetProperty(ref _lastWriteTime, value); Modified = true; }
        }

        /// <summary>
        /// ファイルの一部から求めたハッシュ
        /// </summary>
        private string _hash;
        public string Hash
        {
            get => _hash;
            set { SetProperty(ref _hash, value); Modified = true; }
        }

        /// <summary>
        /// スキップフラグ
        /// </summary>
        private bool _skipOver;
        public bool SkipOver
        {
            get => _skipOver;
            set { SetProperty(ref _skipOver, value); Modified = true; }
        }

        /// <summary>
        /// グレーアウト表示フラグ
        /// </summary>
        private bool _grayOut;
        public bool GrayOut
        {
            get => _grayOut;
            set { SetProperty(ref _grayOut, value); Modified = true; }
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
        /// ファイルの内容が変わったかどうか
        /// </summary>
        private bool _edited;
        public bool Edited
        {
            get => _edited;
            set { SetProperty(ref _edited, value); Modified = true; }
        }

        /// <summary>
        /// 非表示フラグ
        /// </summary>
        private bool _hidden;
        public bool Hidden
        {
            get => _hidden;
            set { SetProperty(ref _hidden, value); Modified = true; }
        }

        /// <summary>
        /// ファイル情報が編集されたかどうか
        /// </summary>
        private bool _modified;
        public bool Modified
        {
            get => _modified;
            // Only this setter leaves Modified alone, so assigning false here is the way to clear
            // the dirty flag; none of the other setters ever resets it.
            set => SetProperty(ref _modified, value);
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="filePath">メディアファイルのパス</param>
        public MyMedia(string filePath)
        {
            // FilePath is a plain auto-property, so setting it here raises no PropertyChanged and
            // leaves Modified false.
            FilePath = filePath;
        }
    }
}
