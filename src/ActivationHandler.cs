/*
 * Keeps a locally generated code and a user-entered activation code as bindable properties and
 * persists both through an ActivationStore. Activation is decided by comparing the entered code
 * with the value FourLinkActivation derives from the local code. Callers should run
 * LoadActivationData before CheckActivation so that the comparison sees the stored codes.
 */
using System.ComponentModel;
using System;
using System.Windows;

using System.Windows.Controls;
using System.Diagnostics;

namespace FourBarWPFFront
{
    public class ActivationHandler : INotifyPropertyChanged
    {
        
        private string _localActivationCode;
        /// <summary>
        /// SaveActivationData does not store this value, so after a load it keeps its old value
        /// until CheckActivation recomputes it.
        /// </summary>
        private bool _isActivated;
        private string _activationCode;
        private string _statusDescription;

        private ActivationStore activationStore;

        public ActivationHandler()
        {
            activationStore = new ActivationStore();
        }

        /// <summary>
        /// Copies the current codes into the store's record and writes it. Any exception is traced
        /// and swallowed, so the caller gets no signal that the save failed.
        /// </summary>
        public void SaveActivationData()
        {
            try
            {
                activationStore.SavedActivation.ActivationKey = _activationCode;
                activationStore.SavedActivation.LocalActivationCode = _localActivationCode;
                activationStore.SaveRecord();
            }
            catch (Exception err)
            {
                Trace.TraceError(err.Message);
            }
        }

        /// <summary>
        /// Assigns the backing fields directly, so no PropertyChanged is raised for the loaded
        /// codes. If LoadRecord throws, both fields keep their previous values because they are
        /// assigned only after it returns.
        /// </summary>
        public void LoadActivationData()
        {
            try
            {
                activationStore.LoadRecord();
                _localActivationCode = activationStore.SavedActivation.LocalActivationCode;
                _activationCode = activationStore.SavedActivation.ActivationKey;
            }
            catch (Exception err)
            {
                Trace.TraceError(err.Message);
            }
        }

        #region Public Properties
        public String LocalActivationCode
        {
            get { return _localActivationCode; }
            set {
                _localActivationCode = value;
                OnPropertyChanged("LocalActivationCode");
            }
        }

        public bool IsActivated
        {
            get { return _isActivated; }
            set {
                _isActivated = value;
                OnPropertyChanged("IsActivated"); 
            }
        }

        public String ActivationCode
        {
            get {
                return _activationCode;
            }
            set {
                _activationCode = value;

                OnPropertyChanged("ActivationCode");
            }
        }

        public String StatusDescription
        {
            get { return _statusDescription; }
            set {
                _statusDescription = value;
                OnPropertyChanged("StatusDescription");
            }
        }

       # endregion
    

        /// <summary>
        /// Check local activation code against activation code entered
        /// </summary>
        /// <returns>True if activation code matches, false if not</returns>
        public bool ValidateActivation()
        {
            bool result = false;

            string encryptedValue = UniversalFourBarCalculator.FourLinkActivation.GetExpectedEncryptionValue(this.LocalActivationCode);

            // String equality is ordinal and case-sensitive, so "ab12" does not match "AB12".
            if (encryptedValue == this.ActivationCode)
            {
                result = true;
            }
        
            return result;
        }

        /// <summary>
        /// Check local activation code against activation code entered and then reflect value
        /// </summary>
        public void CheckActivation()
        {
            // Setting the property rather than the field raises PropertyChanged, so bindings on
            // IsActivated refresh.
            IsActivated = ValidateActivation();
        }


        #region Event Handlers

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // Copying the handler to a local means a subscriber removed on another thread between
            // the check and the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
