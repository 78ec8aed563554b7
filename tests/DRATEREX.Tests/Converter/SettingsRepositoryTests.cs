/*
 * Saves import options for single assemblies to an XML file and reads them back; a second
 * repository on the same path must return what the first one saved, and any id never saved comes
 * back marked as default.
 */
using System.IO;
using DRATEREX.LordeVel.Converter.Settings;
using Xunit;

namespace DRATEREX.Tests.Converter
{
    public class SettingsRepositoryTests
    {
        [Fact]
        public void KeepsTheOptionsInItsFile_AndGivesDefaultsForAnUnknownAssembly()
        {
            // The settings file goes in a settings folder next to a job written for this test.
            var file = Path.Combine(Path.GetDirectoryName(TestData.WriteJob("<job/>")), "settings", "ToolAssemblySettings.xml");

            var repository = new SettingsRepository(file);
            Assert.True(repository.GetAssemblySetting(7).IsDefault);
            repository.SaveAssemblySetting(new ToolAssemblySettings(7, false, true, "Solid_Reamer"));
            repository.SaveAssemblySetting(new ToolAssemblySettings(8, true, false, null));

            // A new instance on the same path shows that the values were written to the file and
            // not only held in memory.
            var reloaded = new SettingsRepository(file);
            var manual = reloaded.GetAssemblySetting(7);
            Assert.Equal((false, true, "Solid_Reamer", false), (manual.ImportAsCustom, manual.ManualImport, manual.ManualImportToolType, manual.IsDefault));
            Assert.True(reloaded.GetAssemblySetting(8).ImportAsCustom);
            Assert.True(reloaded.GetAssemblySetting(9).IsDefault);
        }
    }
}
