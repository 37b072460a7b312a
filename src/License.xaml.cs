/*
 * Displays license text by copying the LicenseValue string resource into the window's text box
 * during construction.
 */
using System.Windows;
using System.Windows.Controls;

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
