/*
 * Tests the XML and registry stores, variable substitution, folder-pair parsing and saving,
 * readable file sizes, and key matching on the shared settings collection. The XML and registry
 * tests write with one instance and read back with a fresh one, so the values come from disk or
 * the registry and not from memory. Two nested subclasses reach protected helpers of Settings and
 * SourceFolder. Each test instance works in its own temp folder, deleted on Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXVEVO.EnterpriseServices.Settings;
using IXVEVO.EnterpriseServices.Settings.Substitution;
using Microsoft.Win32;
using Renravik.Gaming.Utils.Yasm;
using Xunit;

namespace Renravik.Tests
{
    public class SettingsTests : IDisposable
    {
        private readonly TempDir m_temp = new TempDir();

        public void Dispose()
        {
            m_temp.Dispose();
        }

        /// <summary>
        /// Exposes the protected pair parsing and saving so they can be called on a bare Settings.
        /// </summary>
        private class PairSettings : Settings
        {
            public SortedList<string, string> Parse()
            {
                return ParseYasmFolderPairsToDict();
            }

            public void SavePairs(SortedList<string, string> pairs)
            {
                SaveFolderPairs(pairs);
            }
        }

        /// <summary>
        /// Exposes the protected size formatter.
        /// </summary>
        private class SizedFolder : SourceFolder
        {
            public SizedFolder(string path) : base(path) { }

            public string Readable(long size)
            {
                return GetReadableFileSize(size);
            }
        }

        /// <summary>
        /// Wraps each text in a Value, keeping the order.
        /// </summary>
        private static List<Value> Values(params string[] texts)
        {
            return texts.Select(t => new Value(t)).ToList();
        }

        [Fact]
        public void XmlStore_SavesLoadsRemovesAndDeletes()
        {
            // FilePath is a folder, and the store's file is read back through FullPath.
            SettingsXML store = new SettingsXML { FilePath = m_temp.Path };
            store.Create("title", "Mover", "The title.");
            store.Create("pairs", Values("/a|/b", "/c|/d"), "The pairs.");
            store.Save();

            SettingsXML loaded = new SettingsXML { FilePath = m_temp.Path };
            loaded.Load();
            Assert.Equal("Mover", loaded.GetValue("title"));
            Assert.Equal("The title.", loaded.Get("title").Description);
            Assert.Equal(new[] { "/a|/b", "/c|/d" }, loaded.GetValues("pairs"));
            Assert.Equal("The pairs.", loaded.Get("pairs").Description);

            loaded.Remove("title");
            loaded.Save();
            SettingsXML reloaded = new SettingsXML { FilePath = m_temp.Path };
            reloaded.Load();
            // The removal survives a save and reload, while the untouched key remains.
            Assert.False(reloaded.TryGet("title"));
            Assert.True(reloaded.TryGet("pairs"));

            Assert.True(reloaded.TryDelete());
            Assert.False(File.Exists(reloaded.FullPath));
        }

        [Fact]
        public void RegistryStore_SavesAndLoadsBackUnderItsOwnKeyThenDeletesIt()
        {
            // A random key name under the current user keeps separate runs apart, and the test
            // deletes the key at the end.
            string keyPath = @"Software\RenravikTests-" + Guid.NewGuid().ToString("N");
            SettingsRegistry store = new SettingsRegistry(Registry.CurrentUser, keyPath);
            store.Create("title", "Mover", "The title.");
            store.Create("pairs", Values("/a|/b", "/c|/d"), "The pairs.");
            store.Save();

            // Only keys already present are read back, in the shape of those present.
            SettingsRegistry loaded = new SettingsRegistry(Registry.CurrentUser, keyPath);
            loaded.Create("title", "default");
            loaded.Create("pairs", Values("x", "y"));
            // Load overwrites the defaults with what was saved: "default" becomes "Mover", the
            // list x, y becomes the two pairs, and the description is restored too.
            loaded.Load();
            Assert.Equal("Mover", loaded.GetValue("title"));
            Assert.Equal("The title.", loaded.Get("title").Description);
            Assert.Equal(new[] { "/a|/b", "/c|/d" }, loaded.GetValues("pairs"));

            Assert.True(loaded.TryDelete());
            // OpenSubKey returns null once the key is gone.
            Assert.Null(Registry.CurrentUser.OpenSubKey(keyPath));
        }

        [Fact]
        public void SubstitutionEngine_ExpandsASettingReadWithGet()
        {
            // The variable is set for the whole process, and the assembly turns off parallel
            // tests.
            Environment.SetEnvironmentVariable("RENRAVIK_GAMES", "/srv/games");
            SettingsXML store = new SettingsXML { FilePath = m_temp.Path, SubstitutionEngine = new VariableSubstitutor() };
            store.Create("source", "%RENRAVIK_GAMES%/steam");

            // Reading through Get expands %RENRAVIK_GAMES%, so "%RENRAVIK_GAMES%/steam" comes back
            // as "/srv/games/steam".
            Assert.Equal("/srv/games/steam", store.Get("source").Value.Text);
            // Create on an existing key replaces its value.
            store.Create("source", "%RENRAVIK_GAMES%/gog");
            Assert.Equal("/srv/games/gog", store.GetValue("source"));
            store.Save();
            // Only reads expand, and the file keeps the raw %NAME% form.
            Assert.Contains("value=\"%RENRAVIK_GAMES%/gog\"", File.ReadAllText(store.FullPath));
        }

        [Fact]
        public void Substitute_FillsNamesFromTheComputerAndItsSystemBesideTheEnvironment()
        {
            Environment.SetEnvironmentVariable("RENRAVIK_DISK", "ssd");
            // Substring(12) skips the 12 characters of "PRETTY_NAME=", and Trim drops the
            // surrounding quotes.
            string caption = File.ReadAllLines("/etc/os-release").Single(l => l.StartsWith("PRETTY_NAME=")).Substring(12).Trim('"');

            // The names come from three places: Caption from the system, NumberOfProcessors and
            // MachineName from the machine, and RENRAVIK_DISK from the environment. An unknown
            // name becomes empty, which leaves "[]".
            string text = new VariableSubstitutor().Substitute("%Caption% on %NumberOfProcessors% cores, %RENRAVIK_DISK% %MachineName% [%NoSuchName%]");

            Assert.Equal(string.Format("{0} on {1} cores, ssd {2} []", caption, Environment.ProcessorCount, Environment.MachineName), text);

            Win32_ComputerSystem computer = new Win32_ComputerSystem();
            string value;
            Assert.False(computer.TryGetProperty("NoSuchName", out value));
            Assert.Equal("SELECT * FROM Win32_ComputerSystem", computer.Query);
        }

        [Fact]
        public void SubstituteShallow_DropsUnknownNamesAndKeepsAnUnmatchedPercent()
        {
            VariableSubstitutor substitutor = new VariableSubstitutor();

            // An unknown name between percents is dropped, so "a%RENRAVIK_NO_SUCH%b" gives "ab".
            Assert.Equal("ab", substitutor.SubstituteShallow("a%RENRAVIK_NO_SUCH%b"));
            // A lone percent with no closing one stays as written.
            Assert.Equal("50% off", substitutor.SubstituteShallow("50% off"));

            VariableSubstitutor fromObject = new VariableSubstitutor();
            fromObject.Order.Add(new Value("greeting", "hello"));
            // A Value added to Order is looked up by member, so %text% reads its text "hello", not
            // its name "greeting".
            Assert.Equal("hello", fromObject.Substitute("%text%"));
        }

        [Fact]
        public void FolderPairs_ParseSkipsOnePartEntriesAndSaveReplacesTheList()
        {
            PairSettings settings = new PairSettings();
            settings.Create(Settings.KeyNames.YASM_FOLDER_PAIRS_DELIMITER, "|");
            // With "|" as delimiter, "/lonely" has one part and is skipped. "/a||/disk/a" still
            // maps "/a" to "/disk/a", so the empty middle part is ignored.
            settings.Create(Settings.KeyNames.YASM_FOLDER_PAIRS, Values("/b|/disk/b", "/lonely", "/a||/disk/a"));

            SortedList<string, string> pairs = settings.Parse();
            // The result is a SortedList, so "/a" comes before "/b" whatever the input order.
            Assert.Equal(new[] { "/a", "/b" }, pairs.Keys);
            Assert.Equal("/disk/a", pairs["/a"]);

            // Saving writes each pair as key, delimiter, value and drops the earlier entries.
            settings.SavePairs(new SortedList<string, string> { { "/c", "/disk/c" } });
            Assert.Equal(new[] { "/c|/disk/c" }, settings.GetValues(Settings.KeyNames.YASM_FOLDER_PAIRS));
        }

        [Fact]
        public void FolderPair_WritesAndReadsItsDelimitedString()
        {
            string game = m_temp.Sub("Game1");
            // The target is the given folder joined with the source folder's last name: "/disk"
            // and "Game1" give "/disk/Game1".
            FolderPair pair = new FolderPair(game, "/disk");
            Assert.Equal(game + "|/disk/Game1", pair.ToString());

            pair.Delimiter = "#";
            Assert.Equal(game + "#/disk/Game1", pair.ToString());
            // Splitting on the given delimiter also points the pair's SourceFolder at the key, as
            // the next line checks.
            Assert.Equal(new KeyValuePair<string, string>("/x", "/y"), pair.ToKeyValuePair("/x#/y", "#"));
            Assert.Equal("/x", pair.SourceFolder.Path);
            // A string with one part yields the default pair.
            Assert.Equal(default(KeyValuePair<string, string>), pair.ToKeyValuePair("/only", "#"));
        }

        [Fact]
        public void ReadableSize_PicksTheLargestFittingUnit()
        {
            SizedFolder folder = new SizedFolder(m_temp.Path);

            // Sizes are divided by 1024 until the next unit no longer fits: 1536 / 1024 = 1.5 KB,
            // 5·1024² is 5 MB, and 5368709120 = 5·1024³ is 5 GB.
            Assert.Equal("500 bytes", folder.Readable(500));
            Assert.Equal("1.5 KB", folder.Readable(1536));
            Assert.Equal("5 MB", folder.Readable(5L * 1024 * 1024));
            Assert.Equal("5 GB", folder.Readable(5368709120));
        }

        [Fact]
        public void AllSettingsAndTryGet_KeepTheFirstKeyAndHandBackADefault()
        {
            SettingsXML store = new SettingsXML { FilePath = m_temp.Path };
            // Keys match regardless of case, and the first "Color" is kept while "color" is
            // ignored.
            store.AllSettings.Add(new Setting("Color", "red"));
            store.AllSettings.Add(new Setting("color", "blue"));
            Assert.Equal("red", store.AllSettings.Single().Value.Text);
            // Create with "COLOR" updates the existing entry rather than adding a second one.
            store.Create("COLOR", "green", "The colour.");
            Assert.Equal("green", store.GetValue("color"));

            // The clone's values are separate, so editing the copy leaves the store at "green"
            // while the description comes across.
            AllSettings copy = (AllSettings)store.AllSettings.Clone();
            copy.Single().Value.Text = "blue";
            Assert.Equal("green", store.GetValue("color"));
            Assert.Equal("The colour.", copy.Single().Description);

            Setting setting;
            // A miss returns false but hands back a setting holding the default "9", and the next
            // line shows that setting is not added to the store.
            Assert.False(store.TryGet("size", out setting, "9"));
            Assert.Equal("9", setting.Value.Text);
            Assert.False(store.TryGet("size"));
        }
    }
}
