/*
 * Shows usage directions by filling the window's text box from the DirectionValue string resource
 * during construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace FourBarWPFFront
{
    /// <summary>
    /// Interaction logic for Directions.xaml
    /// </summary>
    public partial class Directions : Window
    {
        public Directions()
        {
            InitializeComponent();
            txtDirections.Text = FourBarWPFFront.Properties.Resources.DirectionValue;
        }
    }
}
