/*
 * Each test gets its own folder under the temp path, with XDG_DATA_HOME pointing into it, so a
 * record saved in one test cannot meet another's. The tests expect a saved activation record to
 * hide the local code yet load back intact, every wrong or blank code to be refused, and the
 * instruction and license texts to come from the assembly's embedded resources.
 */
using System;
using System.IO;
using System.Resources;
using UniversalFourBarCalculator;
using Xunit;

namespace FourBarWPFFront.Tests
{
    public class ActivationTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets a fresh GUID-named folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public ActivationTests()
        {
            // On Linux LocalApplicationData follows XDG_DATA_HOME; it must exist to be used.
            Directory.CreateDirectory(Path.Combine(folder, "data"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(folder, "data"));
        }

        public void Dispose()
        {
            // The recursive delete also removes the data subfolder and anything saved in it.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ActivationRecordIsSavedEncryptedAndLoadedBack()
        {
            var handler = new ActivationHandler();
            handler.LocalActivationCode = "00155D012345";
            handler.ActivationCode = "typed-code";
            handler.SaveActivationData();

            // Directory.GetFiles does not search subfolders, so the record is expected directly in
            // the folder and not under the data subfolder.
            string record = Assert.Single(Directory.GetFiles(folder));
            // The raw text of the file must not contain the local code in plain form.
            Assert.DoesNotContain("00155D012345", File.ReadAllText(record));

            // A second handler reads the record, so the values must come from the file and not
            // from the first instance.
            var loaded = new ActivationHandler();
            loaded.LoadActivationData();
            Assert.Equal("00155D012345", loaded.LocalActivationCode);
            Assert.Equal("typed-code", loaded.ActivationCode);
        }

        [Fact]
        public void WrongOrBlankActivationCodeIsRefused()
        {
            var handler = new ActivationHandler();
            handler.LocalActivationCode = "00155D012345";
            // The same handler is reused, so one refused check is followed by the next; the local
            // code itself must not work as an activation code.
            foreach (var code in new[] { null, "", "00155D012345", "typed-code" })
            {
                handler.ActivationCode = code;
                handler.CheckActivation();
                Assert.False(handler.IsActivated);
            }

            // The expected code depends on the whole local code, down to its last character.
            Assert.Equal(FourLinkActivation.GetExpectedEncryptionValue("00155D012345"),
                FourLinkActivation.GetExpectedEncryptionValue("00155D012345"));
            Assert.NotEqual(FourLinkActivation.GetExpectedEncryptionValue("00155D012345"),
                FourLinkActivation.GetExpectedEncryptionValue("00155D012346"));
        }

        [Fact]
        public void InstructionsAndLicenseTextsAreEmbedded()
        {
            // The resource base name is looked up in the assembly that holds ActivationHandler.
            var resources = new ResourceManager("FourBarWPFFront.Properties.Resources", typeof(ActivationHandler).Assembly);

            Assert.Contains(".4lk", resources.GetString("DirectionValue"));
            Assert.Contains("network adapter", resources.GetString("LicenseValue"));
        }
    }
}
