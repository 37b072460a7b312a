/*
 * Startup window that decides whether the main window may open. The constructor loads stored
 * activation data and resets it when its local code matches no network adapter address on this
 * machine. Once loaded, a thread-pool check either opens MainWindow or enlarges the window for
 * manual entry. Status text is set from background threads, while window changes go through the
 * Dispatcher.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using System.CodeDom.Compiler;
using System.Windows.Markup;
using System.Xaml;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;
using System.Windows.Input.StylusPlugIns;

namespace FourBarWPFFront
{
    /// <summary>
    /// Interaction logic for ActivationWindow.xaml
    /// </summary>
    public partial class ActivationWindow : Window
    {
        /// <summary>
        /// Shared by the constructor, background checks and button handlers, and bound as the
        /// activation grid's data context.
        /// </summary>
        ActivationHandler handlerObj;

        public ActivationWindow()
        {
            InitializeComponent();

            handlerObj = new ActivationHandler();
            handlerObj.LoadActivationData();

            bool blnFound = false;
            string strPhysical = String.Empty;
            // strPhysical ends up as the address of the last Ethernet or Wi-Fi adapter visited, or
            // stays empty if there is none.
            foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
            {
                if ((n.NetworkInterfaceType == NetworkInterfaceType.Ethernet || n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211))
                {

                    strPhysical = n.GetPhysicalAddress().ToString();
                }


                // A match on any adapter type keeps the stored activation; the break stops
                // strPhysical from changing further.
                if (handlerObj.LocalActivationCode == n.GetPhysicalAddress().ToString())
                {
                    blnFound = true;
                    break;
                }
            }

            // With no match, the stored code is replaced by this machine's address and activation
            // is cleared.
            if (!blnFound)
            {
                handlerObj.LocalActivationCode = strPhysical;
                handlerObj.ActivationCode = null;
                handlerObj.IsActivated = false;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.ActivationGrid.DataContext = handlerObj;
            // Runs the check on a pool thread so the window stays responsive.
            System.Threading.ThreadPool.QueueUserWorkItem(ValidateActivationBanner);
        }

        private void ValidateActivationBanner(object state)
        {
            handlerObj.StatusDescription = "Initializing";

            handlerObj.StatusDescription = "Validating activation code";
            handlerObj.CheckActivation();
            if (handlerObj.IsActivated)
            {
                handlerObj.StatusDescription = "Activation Successful!";
                handlerObj.StatusDescription = "Starting Four Bar Plotter";
                ActivationSuccessful();
            }
            else
            {
                handlerObj.StatusDescription = "Activation Required";
                // The window is resized on the UI thread through the Dispatcher, because this
                // method runs on a pool thread.
                this.Dispatcher.Invoke(new Action(SetHeight));
            }

        }

        void SetHeight()
        {
            this.Height = 350;
        }

        void ActivationSuccessful()
        {
            this.Dispatcher.Invoke(
               new Action(ActivateMain),
               DispatcherPriority.Normal
               );

        }

        void ActivateMain()
        {
            MainWindow main = new MainWindow();
            // Reassigned before Close so the application's main-window reference points at the new
            // window.
            Application.Current.MainWindow = main;

            this.Close();




            main.Show();
        }

        void ManuallyActivated(object state)
        {
            handlerObj.StatusDescription = "Activation Successful!";
            // Pause so the success message stays visible before the window switches.
            Thread.Sleep(1000);
            ActivationSuccessful();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Valid codes are saved before the switch is queued; invalid ones leave the window
            // open with an error.
            if (handlerObj.ValidateActivation())
            {
                handlerObj.SaveActivationData();
                System.Threading.ThreadPool.QueueUserWorkItem(ManuallyActivated);

            }
            else
            {
                handlerObj.StatusDescription = "Activation code is invalid!";
            }
        }

        private void btnCopyToClipboard_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetData(DataFormats.Text, handlerObj.LocalActivationCode);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
