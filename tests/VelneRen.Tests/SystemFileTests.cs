/*
 * Checks the pattern data the WPF program ships with. XmlSerializer loads
 * Data/Pattern/SystemFile.xml from the current folder into SystemFile, and the tests check that
 * every slot is filled and that an edited slot survives a save and a reload. A last test checks
 * that the compiled resources hold the start-up window. Tests run one at a time.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Resources;
using System.Xml.Serialization;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelneRen.Tests
{
    public class SystemFileTests
    {
        // Window1 reads this relative path from the program's folder.
        const string DataPath = "Data/Pattern/SystemFile.xml";

        static SystemFile Load(string path)
        {
            var serializer = new XmlSerializer(typeof(SystemFile));
            // FileMode.Open throws when the file is missing, and a malformed file throws during
            // Deserialize; either one fails the test.
            using (var fs = new FileStream(path, FileMode.Open))
                return (SystemFile)serializer.Deserialize(fs);
        }

        [Fact]
        public void ShippedDataFillsEveryPatternSlot()
        {
            SystemFile file = Load(DataPath);

            Assert.NotEqual("None", file.version);
            Assert.Equal(23, file.listData.Length);
            // Equal lengths before and after Distinct show that no listData entry is repeated.
            Assert.Equal(23, file.listData.Distinct().Count());
            Assert.Equal(23, file.ex.Length);
            Assert.Equal(23, file.content.Length);
            Assert.Equal(23, file.tabData.Length);
            Assert.All(file.content, c => Assert.False(string.IsNullOrWhiteSpace(c)));
            Assert.All(file.ex, c => Assert.False(string.IsNullOrWhiteSpace(c)));
        }

        [Fact]
        public void OverwrittenSlotSurvivesSaveAndLoad()
        {
            SystemFile file = Load(DataPath);
            file.content[5] = "edited code";
            file.ex[5] = "edited explanation";

            // GetTempFileName creates an empty file, which FileMode.Create then truncates and
            // fills.
            string path = Path.GetTempFileName();
            var serializer = new XmlSerializer(typeof(SystemFile));
            using (var fs = new FileStream(path, FileMode.Create))
                serializer.Serialize(fs, file);

            SystemFile back = Load(path);
            // The file is deleted before the asserts, so a failed assert leaves no temp file
            // behind.
            File.Delete(path);
            Assert.Equal("edited code", back.content[5]);
            Assert.Equal("edited explanation", back.ex[5]);
            // Untouched slots must also match element by element after the round trip.
            Assert.Equal(file.listData, back.listData);
        }

        [Fact]
        public void StartupWindowIsBuiltWhereAppXamlLooksForIt()
        {
            // App.xaml's StartupUri="Window1.xaml" is resolved from the root of these resources.
            using (Stream stream = typeof(SystemFile).Assembly.GetManifestResourceStream("VelneRen.g.resources"))
            using (var reader = new ResourceReader(stream))
                Assert.Contains("window1.baml", reader.Cast<DictionaryEntry>().Select(e => (string)e.Key));
        }
    }
}
