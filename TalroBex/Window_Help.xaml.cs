using System.Windows;

namespace TalroBex
{
    /// <summary>
    /// Interaction logic for Window_Help.xaml
    /// </summary>
    public partial class Window_Help : Window
    {
        public Window_Help()
        {
            InitializeComponent();
        }
    }
}
