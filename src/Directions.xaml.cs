using System.Windows;
using System.Windows.Controls;
using System.CodeDom.Compiler;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;
using System.Windows.Input.StylusPlugIns;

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
