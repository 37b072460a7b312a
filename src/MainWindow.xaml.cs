using System;
using System.Linq;
using System.Diagnostics;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.ComponentModel;
using UniversalFourBarCalculator;

namespace FourBarWPFFront
{
    public partial class MainWindow : Window
    {
        private FourLinkFileStore lastInput;

        public MainWindow()
        {
            InitializeComponent();
            this.lastInput = new FourLinkFileStore();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e )
        {
            FourBarCalculation calcBackingObj = new FourBarCalculation();
            // Any change to the calculation marks the stored record as unsaved.
            calcBackingObj.PropertyChanged += this.calcBackingObj_PropertyChanged;
            this.FourBarGrid.DataContext = calcBackingObj;

            this.DataContext = this.lastInput;

            string[] args = System.Environment.GetCommandLineArgs();
            // args[0] is the executable path, so args[1] is a file passed on the command line. Any
            // further arguments are ignored.
            if (args.Length > 1)
            {
                this.LoadActiveRecord(args[1]);
            }
            else
            {
                // With an empty path nothing is loaded, and the calculation keeps its initial
                // values.
                this.LoadActiveRecord(string.Empty);
            }
        }

        private void calcBackingObj_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.lastInput.Dirty = true;
        }
        
        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        private void debugClear_Click(object sender, RoutedEventArgs e)
        {
            ActivationStore.DeleteActivationRecord();
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Only direct children of FourBarGrid are checked. Enter moves focus from the
                // first focused TextBox to the next control.
                foreach (var item in this.FourBarGrid.Children)
                {
                    if (item is TextBox textBox)
                    {
                        if (textBox.IsFocused)
                        {
                            textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                            break;
                        }
                    }
                }
            }
        }

        private void refreshButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void aboutMenu_Click(object sender, RoutedEventArgs e)
        {
            About aboutDisplay = new About();
            aboutDisplay.Owner = this;
            aboutDisplay.Show();

        }

        /// <summary>
        /// The user is offered only Yes or No. The window stays open only when the offered save
        /// failed or was cancelled, so the unsaved data is not lost.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            //There was a change, ask user if they want to save
            if (this.lastInput.Dirty)
            {
                MessageBoxResult result = MessageBox.Show(this, "If you close this window, all unsaved data will be lost, would you like to save now?", "Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Warning);

                if (result == MessageBoxResult.Yes)
                {
                    //they chose to save first
                    this.saveFileMenu_Click(null, null);
                    e.Cancel = this.lastInput.Dirty;
                }
            }
        }

        private void LoadActiveRecord(string path)
        {
            try
            {
                if (!String.IsNullOrEmpty(path))
                {
                    //read it
                    this.lastInput.LoadFile(path);
                    //hook it up
                    ((FourBarCalculation)this.FourBarGrid.DataContext).SetInputFromDataContract(this.lastInput.ActiveRecord);
                    // Pushing the values raises the calculation's PropertyChanged, which sets
                    // Dirty, so it is cleared afterwards, and only when the load succeeded.
                    this.lastInput.Dirty = false;
                }
            }
            catch (Exception ex)
            {
                // The user is told, and the calculation keeps its previous input and Dirty.
                Trace.TraceError(ex.Message);
                MessageBox.Show(this, ex.Message, "Open failed", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void SaveActiveRecord(string path)
        {
            if (String.IsNullOrEmpty(path))
            {
                // An empty path means save back to the file the record came from.
                path = this.lastInput.ActiveRecordFullPath;
            }

            try
            {
                //read the data
                this.lastInput.ActiveRecord = ((FourBarCalculation)this.FourBarGrid.DataContext).GetDataContract();
                //save it to a file
                this.lastInput.SaveFile(path);

                // This line is inside the try after SaveFile, so a failed save leaves Dirty set
                // and the prompts keep warning.
                lastInput.Dirty = false;

            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
                MessageBox.Show(this, ex.Message, "Save failed", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void instructionsMenu_Click(object sender, RoutedEventArgs e)
        {
            Directions directionsDisplay = new Directions();
            directionsDisplay.Owner = this;
            directionsDisplay.Show();
        }

        private void licenseMenu_Click(object sender, RoutedEventArgs e)
        {
            License licenseDisplay = new License();
            licenseDisplay.Owner = this;
            licenseDisplay.Show();

        }

        private void closeFileMenu_Click(object sender, RoutedEventArgs e)
        {
            bool abandonClose = false;
            //There was a change, ask user if they want to save
            if (this.lastInput.Dirty)
            {
                MessageBoxResult result = MessageBox.Show(this, "If you close this file, all unsaved data will be lost, would you like to save now?", "Confirmation", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);

                if (result == MessageBoxResult.Yes)
                {
                    //they chose to save first
                    this.saveFileMenu_Click(null, null);
                    // A failed or cancelled save abandons the close, so the unsaved data stays.
                    abandonClose = this.lastInput.Dirty;
                }
                else if (result == MessageBoxResult.Cancel)
                {
                    //they chose to abandon the close operation
                    abandonClose = true;
                }
            }

            //blow out file
            if (!abandonClose)
            {
                // After CloseFile, the store's ActiveRecord is pushed back into the calculation so
                // the grid shows it, and Dirty is then cleared.
                lastInput.CloseFile();
                ((FourBarCalculation)this.FourBarGrid.DataContext).SetInputFromDataContract(this.lastInput.ActiveRecord);
                this.lastInput.Dirty = false;
            }
        }

        private void exitFileMenu_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void newFileMenu_Click(object sender, RoutedEventArgs e)
        {
            bool abandonNew = false;
            //There was a change, ask user if they want to save
            if (this.lastInput.Dirty)
            {
                MessageBoxResult result = MessageBox.Show(this, "If you close this file, all unsaved data will be lost, would you like to save now?", "Confirmation", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);

                if (result == MessageBoxResult.Yes)
                {
                    //they chose to save first
                    this.saveFileMenu_Click(null, null);
                    abandonNew = this.lastInput.Dirty;
                }
                else if (result == MessageBoxResult.Cancel)
                {
                    //they chose to abandon the close operation
                    abandonNew = true;
                }
            }

            //blow out file
            if (!abandonNew)
            {
                // New behaves exactly like Close, using the same prompt text.
                lastInput.CloseFile();
                ((FourBarCalculation)this.FourBarGrid.DataContext).SetInputFromDataContract(this.lastInput.ActiveRecord);
                this.lastInput.Dirty = false;
            }
        }

        private void openFileMenu_Click(object sender, RoutedEventArgs e)
        {
            bool abandonOpen = false;
            //There was a change, ask user if they want to save
            if (this.lastInput.Dirty)
            {
                MessageBoxResult result = MessageBox.Show(this, "If you open a new file, all unsaved data will be lost, would you like to save now?", "Confirmation", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);

                if (result == MessageBoxResult.Yes)
                {
                    //they chose to save first
                    this.saveFileMenu_Click(null, null);
                    abandonOpen = this.lastInput.Dirty;
                }
                else if (result == MessageBoxResult.Cancel)
                {
                    //they chose to abandon the open operation
                    abandonOpen = true;
                }
            }

            //load the file
            if (!abandonOpen)
            {
                var openDialog = new Microsoft.Win32.OpenFileDialog();
                openDialog.Filter = "4 Link files (*.4lk)|*.4lk";

                //a bool with a question mark after it means the bool might be true, false, or null
                bool? openResult = openDialog.ShowDialog();

                // ShowDialog returns a nullable bool, and a null result counts as acceptance here,
                // so only an explicit false (the user cancelled) skips loading.
                if (openResult ?? true)
                {
                    this.LoadActiveRecord(openDialog.FileName);
                }
            }
        }

        private void saveFileMenu_Click(object sender, RoutedEventArgs e)
        {
            // A record with a known path is saved in place. Otherwise the Save As dialog asks for
            // a location.
            if (!string.IsNullOrEmpty(lastInput.ActiveRecordFullPath))
            {
                //Save the file where that file was loaded from
                this.SaveActiveRecord(string.Empty);
            }
            else
            {
                //no valid file, ask where to save it
                this.saveAsFileMenu_Click(null, null);
            }
        }

        private void saveAsFileMenu_Click(object sender, RoutedEventArgs e)
        {
            var saveDialog = new Microsoft.Win32.SaveFileDialog();
            saveDialog.Filter = "4 Link files (*.4lk)|*.4lk";

            bool? saveResult = saveDialog.ShowDialog();

            // As with opening, a null dialog result is treated as acceptance.
            if (saveResult ?? true)
            {
                this.SaveActiveRecord(saveDialog.FileName);
            }
        }

        /// <summary>
        /// Adds a 50-unit margin around the printed content and grows the window by the same
        /// amount. MaxHeight and MaxWidth are raised before Height and Width so the larger size is
        /// not clamped.
        /// </summary>
        void AddPrintMargin()
        {
            printhelper.Margin = new Thickness(50, 50, 0, 0);
            MaxHeight = MaxHeight + 50;
            MaxWidth = MaxWidth + 50;
            Height += 50;
            Width += 50;
        }

        void RemovePrintMargin()
        {
            // Height and Width shrink before the maximums are lowered, reversing AddPrintMargin, so
            // the window never sits above its maximum.
            Height -= 50;
            Width -= 50;
            MaxHeight = MaxHeight - 50;
            MaxWidth = MaxWidth - 50;
            printhelper.Margin = new Thickness(0);
        }

        private void printFileMenu_Click(object sender, RoutedEventArgs e)
        {
            PrintDialog printDialog = new PrintDialog();
            // AddPrintMargin and RemovePrintMargin must stay paired: every size and margin change
            // made before printing is undone afterwards, even when the print dialog is cancelled.
            this.Dispatcher.Invoke(new Action(AddPrintMargin));
            if (printDialog.ShowDialog() == true)
            {
                // The orientation is set after the dialog closes, so landscape replaces whatever
                // the user picked.
                printDialog.PrintTicket.PageOrientation = System.Printing.PageOrientation.Landscape;
                // The menu is hidden only while the window itself is printed, so it does not
                // appear on the page.
                MenuPanel.Visibility = System.Windows.Visibility.Hidden;
                printDialog.PrintVisual(this, this.Title);
                MenuPanel.Visibility = System.Windows.Visibility.Visible;
        
                
                
            }
            this.Dispatcher.Invoke(new Action(RemovePrintMargin));
            
            
        }
    }
}
