using System.ComponentModel;
using UniversalFourBarCalculator;
using System.IO;
using System.Runtime.Serialization;

namespace FourBarWPFFront
{
    public class FourLinkFileStore : INotifyPropertyChanged
    {
        private string _activeRecordPath;
        private string _activeRecordFullPath;
        private string _activeRecordName;

        private bool _dirty;

        public FourLinkFileStore()
        {
            // Starts with an empty record so ActiveRecord is never null before a file is loaded.
            _activeRecord = new FourLinkInput();
        }

        public string FourLinkTitle
        {
            get {
                // Example: name "a.xml" with unsaved changes gives "Universal 4 Link Plotter -
                // a.xml*".
                var title = "Universal 4 Link Plotter";

                if (!string.IsNullOrEmpty(this.ActiveRecordName)) {
                    title = title + " - " + this.ActiveRecordName;
                }

                if (this.Dirty)
                {
                    title += "*";
                }

                return title;
            }
        }

        /// <summary>
        /// Path where the record is/will be stored
        /// </summary>
        public string ActiveRecordPath
        {
            get { return _activeRecordPath; }
            set { _activeRecordPath = value; }
        }

        public string ActiveRecordFullPath
        {
            get { return _activeRecordFullPath; }
            set { _activeRecordFullPath = value; }
        }

        /// <summary>
        /// Name of currently loaded record.
        /// </summary>
        public string ActiveRecordName
        {
            get { return _activeRecordName; }
            set { _activeRecordName = value; }
        }

        public bool Dirty
        {
            get { return _dirty; }
            set
            {
                _dirty = value;
                // Raises FourLinkTitle because the title shows the trailing asterisk from this
                // flag.
                OnPropertyChanged("FourLinkTitle");
            }
        }

        FourLinkInput _activeRecord;
        public FourLinkInput ActiveRecord
        {
            get { return _activeRecord; }
            set { _activeRecord = value; }
        }

        public void SaveFile(string path)
        {
            // Dirty is cleared only once the record is written, so a failed save keeps the
            // asterisk and the prompts keep warning.
            SetActivePath(path);
            SaveRecord();
            this.Dirty = false;
        }

        public void LoadFile(string path)
        {
            // A file that cannot be read leaves the previous path, record and Dirty in place, so
            // a later save still goes to the file that holds the record.
            string previousPath = _activeRecordFullPath ?? string.Empty;
            SetActivePath(path);
            try
            {
                LoadRecord();
            }
            catch
            {
                SetActivePath(previousPath);
                throw;
            }
            this.Dirty = false;
        }

        public void CloseFile()
        {
            // Clears only the path fields; Dirty keeps its value.
            SetActivePath(string.Empty);
            _activeRecord = new FourLinkInput();
        }

        private void SetActivePath(string path)
        {
            // Only string.Empty clears the path; null throws. Any other path is made full first,
            // so a bare file name is taken from the current folder.
            if (path == string.Empty)
            {
                _activeRecordFullPath = string.Empty;
                _activeRecordPath = string.Empty;
                _activeRecordName = string.Empty;
            }
            else
            {
                path = Path.GetFullPath(path);
                _activeRecordFullPath = path;
                // Example: "C:\work\a.xml" gives folder "C:\work" and name "a.xml".
                _activeRecordPath = path.Remove(path.LastIndexOf('\\'));
                _activeRecordName = path.Substring(path.LastIndexOf('\\') + 1);
            }

            OnPropertyChanged("FourLinkTitle");
        }

        /// <summary>
        /// Save to disk as an Xml file at ActiveRecordPath
        /// </summary>
        private void SaveRecord()
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(FourLinkInput));

            // Serializes into memory first, so a serializer error throws before the file is opened
            // or truncated.
            MemoryStream writer = new MemoryStream();

            serializer.WriteObject(writer, ActiveRecord);

            if (!Directory.Exists(ActiveRecordPath))
            {
                // Creates missing folders so saving to a new location succeeds.
                Directory.CreateDirectory(ActiveRecordPath);
            }

            writer.Position = 0;
            // FileMode.Create overwrites an existing file.
            using FileStream destination = new FileStream(ActiveRecordFullPath, FileMode.Create, FileAccess.Write);
            // GetBuffer can be longer than the data, so write only Length bytes.
            destination.Write(writer.GetBuffer(), 0, (int)writer.Length);
            destination.Close();
            writer.Close();
        }

        /// <summary>
        /// Load to memory from an Xml file at ActiveRecordPath
        /// </summary>
        private void LoadRecord()
        {
            using FileStream source = new FileStream(ActiveRecordFullPath, FileMode.Open, FileAccess.Read);

            DataContractSerializer serializer = new DataContractSerializer(typeof(FourLinkInput));

            // Replaces the whole record; on malformed XML this throws and the previous record
            // stays.
            ActiveRecord = (FourLinkInput)serializer.ReadObject(source);
            source.Close();
        }

        #region Event Handlers

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
