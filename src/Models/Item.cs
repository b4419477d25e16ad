/*
 * Describes one coloured rectangle by its position, size and colour, with presets that reshape it
 * as a current-position bar or as a flag, repeat, dummy, skip, favourite or memo mark. Only Color
 * goes through SetProperty; X, Y, Width and Height are plain properties.
 */
using System.Windows.Media;

namespace BookmarkMemoPlayer.Models
{
    public class Item : BaseViewModel
	{
		public double X { get; set; }
		public double Y { get; set; }
		public double Width { get; set; }
		public double Height { get; set; }
		
		private SolidColorBrush _color;
		public SolidColorBrush Color
		{
			get => _color;
			set => SetProperty(ref _color, value);
		}

		/// <summary>
		/// Defaults to a white mark 2 wide and 6 high on the lower row at Y 20.
		/// </summary>
		public Item(double x)
		{
			X = x;
			Y = 20;
			Width = 2;
			Height = 6;
			Color = Brushes.White;
		}
	
		public Item(Item item)
        {
			X = item.X;
			Y = item.Y;
			Width = item.Width;
			Height = item.Height;
			Color = item.Color;
		}

		/// <summary>
		/// Changes only the colour; position and size stay as they were.
		/// </summary>
		public void SetCurrent(bool current)
		{
			Color = current
				? (SolidColorBrush)new BrushConverter().ConvertFrom("#ff3333")
				: Brushes.White;
		}

		public void SetCurrentBar(double x)
		{
			X = x;
			Y = 0;
			Width = 1;
			Height = 26;
			Color = (SolidColorBrush)new BrushConverter().ConvertFrom("#88ff3333");
		}

		/// <summary>
		/// Moves the mark between the top row at Y 0 and the lower row at Y 20, and resets the
		/// colour to white, replacing any earlier colour.
		/// </summary>
		public void SetFlag(bool flag)
		{
			if (flag)
			{
				Y = 0;
				Height = 6;
			}
			else
			{
				Y = 20;
				Height = 6;
			}
			Color = Brushes.White;
		}

		public void SetRepeat(double width, bool highlight)
		{
			Width = width;
			if (highlight)
			{
				Y = 9;
				Height = 9;
				Color = (SolidColorBrush)new BrushConverter().ConvertFrom("#6690ee90");
			}
			else
			{
				Y = 12;
				Height = 2;
				Color = (SolidColorBrush)new BrushConverter().ConvertFrom("#99ffffff");
			}
		}

		public void SetHasRepeat(bool flag)
        {
			Y = 14;
			Height = 3;
			Width = 3;
			Color = Brushes.Lime;
		}
		
		public void SetDummy(bool flag)
		{
			Y = 23;
			Height = 3;
			Width = 3;
			Color = Brushes.LightGray;
		}
	
		public void SetFavorite(bool favorite)
		{
			Color = favorite ? Brushes.Orange : Brushes.White;
			Width = 4;
		}

		public void SetSkip(double w)
        {
			Y = 23;
			Height = 3;
			// Math.Abs keeps the width non-negative, so a skip measured backwards still draws; for
			// example, -12 gives 12.
			Width = System.Math.Abs(w);
			Color = (SolidColorBrush)new BrushConverter().ConvertFrom("#aaaaaaaa");
		}

		public void SetHasMemo(bool flag)
		{
			Y = 9;
			Height = 3;
			Width = 3;
			Color = Brushes.White;
		}

	}
}
