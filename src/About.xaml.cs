/*
 * Defines the About window; its button's click handler only closes the window.
 */
using System.Windows;

namespace FourBarWPFFront
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
