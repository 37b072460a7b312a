using System.Windows;
using System.Windows.Controls;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;
using System.Windows.Input.StylusPlugIns;

namespace FourBarWPFFront
{
    /// <summary>
    /// Interaction logic for License.xaml
    /// </summary>
    public partial class License : Window
    {
        public License()
        {
            InitializeComponent();
            this.txtLicense.Text = FourBarWPFFront.Properties.Resources.LicenseValue;
        }
    }
}
