/*
 * Main window code-behind that only loads its XAML-defined content.
 */
using System.Windows;

namespace BookmarkMemoPlayer
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
