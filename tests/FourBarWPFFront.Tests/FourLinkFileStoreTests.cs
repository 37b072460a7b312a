/*
 * Checks that FourLinkFileStore writes a record to a .4lk file and reads it back, that its title
 * shows the file name or a trailing asterisk for unsaved changes, and that a failed save or load
 * leaves the path, the record and the unsaved mark as they were. Paths are joined with a backslash
 * under a per-test temp folder.
 */
using System;
using System.IO;
using UniversalFourBarCalculator;
using Xunit;

namespace FourBarWPFFront.Tests
{
    public class FourLinkFileStoreTests : IDisposable
    {
        // FourLinkFileStore splits paths at a backslash, as on Windows.
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // A test may never create the folder, and Directory.Delete throws on a folder that
            // does not exist.
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void SavedLinkageOpensAgainWithNameInTitle()
        {
            // As MainWindow joins them: every change to the calculation marks the store dirty.
            var store = new FourLinkFileStore();
            var calculation = new FourBarCalculation();
            calculation.PropertyChanged += (sender, e) => store.Dirty = true;
            calculation.SetInputFromDataContract(new FourLinkInput
            {
                GroundLength = 100, InputLength = 40, CouplerLength = 120, OutputLength = 80, InputAngle = 40
            });
            // Setting the inputs raised PropertyChanged, so Dirty is set and the title has an
            // asterisk but no file name yet.
            Assert.Equal("Universal 4 Link Plotter*", store.FourLinkTitle);

            string path = folder + "\\linkage.4lk";
            // GetDataContract copies only the five inputs, so the file holds inputs and not
            // results.
            store.ActiveRecord = calculation.GetDataContract();
            store.SaveFile(path);
            // After the save the asterisk is gone and only the file's name, without its folder,
            // shows.
            Assert.Equal("Universal 4 Link Plotter - linkage.4lk", store.FourLinkTitle);

            var reopened = new FourLinkFileStore();
            var shown = new FourBarCalculation();
            reopened.LoadFile(path);
            // The loaded record goes through the setters, so the output angle is recalculated
            // rather than read from the file.
            shown.SetInputFromDataContract(reopened.ActiveRecord);

            Assert.Equal(80, shown.OutputLength);
            Assert.Equal(40, shown.InputAngle);
            // Same five inputs and the same 57.33 output angle as the calculation tests'
            // open-configuration case.
            Assert.Equal(57.33, shown.OutputAngle, 0.01);
            Assert.Equal("Universal 4 Link Plotter - linkage.4lk", reopened.FourLinkTitle);
        }

        [Fact]
        public void FailedSaveKeepsUnsavedMark()
        {
            string path = folder + "\\linkage.4lk";
            // A folder where the file should go cannot be written as a file.
            Directory.CreateDirectory(path);
            var store = new FourLinkFileStore();
            store.Dirty = true;

            // The exception from writing to a folder path is expected to escape SaveFile.
            Assert.Throws<UnauthorizedAccessException>(() => store.SaveFile(path));
            // The unsaved mark must survive the thrown save, and the title keeps its asterisk with
            // it.
            Assert.True(store.Dirty);
            Assert.EndsWith("*", store.FourLinkTitle);
        }

        [Fact]
        public void FailedLoadKeepsOpenFileRecordAndUnsavedMark()
        {
            string path = folder + "\\linkage.4lk";
            var store = new FourLinkFileStore();
            store.ActiveRecord = new FourLinkInput { GroundLength = 100 };
            // A successful save first gives the store a known path and record to compare against
            // after the failed load.
            store.SaveFile(path);
            string broken = folder + "\\broken.4lk";
            File.WriteAllText(broken, "not a linkage");
            // Dirty is set after the save so the last check shows that the failed load leaves it
            // set.
            store.Dirty = true;

            // ThrowsAny accepts any exception type, as the check is only that unreadable text
            // fails to load.
            Assert.ThrowsAny<Exception>(() => store.LoadFile(broken));
            // A later save must still go to the file that holds this record.
            Assert.Equal(path, store.ActiveRecordFullPath);
            Assert.Equal(100, store.ActiveRecord.GroundLength);
            Assert.True(store.Dirty);
        }
    }
}
