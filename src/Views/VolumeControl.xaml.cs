/*
 * Draws a vertical bar meter for an integer volume on a canvas and lets a click on it toggle mute.
 * Changing Volume or IsMute through binding or through the property setters runs the change
 * callbacks, which clear and redraw every bar. The property setters also raise PropertyChanged.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BookmarkMemoPlayer.Views
{
    public partial class VolumeControl : UserControl, INotifyPropertyChanged
    {
        public VolumeControl()
        {
            InitializeComponent();
        }

        public void DrawGraph()
        {
            this.canvas.Children.Clear();
            // Integer division gives one bar per ten volume units plus a base bar, so volume 35
            // draws bars 0 to 3.
            for (int i = 0; i <= Volume / 10; i++)
            {
                var rect = new Rectangle { Width = 10, Height = 1 };

                // Bars above index 8 are red and those above 5 are orange; the rest are light
                // green. Mute turns every bar gray.
                var color = i > 8 ? Brushes.Red : i > 5 ? Brushes.Orange : Brushes.LightGreen;
                if (IsMute)
                {
                    color = Brushes.Gray;
                }

                rect.Stroke = color;
                rect.StrokeThickness = 1;
                Canvas.SetLeft(rect, 5);
                // Each bar sits 2 pixels above the previous one, starting at top 20, so bar 10
                // lands at 0.
                Canvas.SetTop(rect, 20 - i * 2);
                this.canvas.Children.Add(rect);
            }
        }

        public static readonly DependencyProperty VolumeProperty = DependencyProperty.Register(
            "Volume", typeof(int), typeof(VolumeControl), new PropertyMetadata(0, VolumePropertyChanged));

        private static void VolumePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as VolumeControl).DrawGraph();
        }

        public int Volume
        {
            get => (int)GetValue(VolumeProperty);
            set
            {
                SetValue(VolumeProperty, value);
                // This is raised only through this setter, not when a binding writes the
                // dependency property directly.
                OnPropertyChanged("Volume");
            }
        }

        public static readonly DependencyProperty IsMuteProperty = DependencyProperty.Register(
            "IsMute", typeof(bool), typeof(VolumeControl), new PropertyMetadata(false, IsMutePropertyChanged));

        private static void IsMutePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as VolumeControl).DrawGraph();
        }

        public bool IsMute
        {
            get => (bool)GetValue(IsMuteProperty);
            set
            {
                SetValue(IsMuteProperty, value);
                OnPropertyChanged("IsMute");
            }
        }

        private void Canvas_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Setting IsMute through its setter both redraws the meter and raises PropertyChanged.
            IsMute = !IsMute;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
