/*
 * Base class for view models that raise PropertyChanged only when a stored value actually changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BookmarkMemoPlayer.Models
{
    /// <summary>
    /// プロパティの変更を通知するビューモデルの基底クラス
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 値を格納し、変化していればPropertyChangedを発行する
        /// </summary>
        /// <returns>値が変化したならtrue</returns>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // The comparison uses EqualityComparer<T>.Default, so two nulls count as equal and
            // types implementing IEquatable<T> use their own Equals; an unchanged value raises no
            // event.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}
