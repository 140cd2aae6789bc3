/*
 * Tests DirectoryCloner and JunctionPoint on real folders under a temporary directory. xUnit makes
 * a fresh instance, and so a fresh directory, for each test and disposes it afterwards. A test
 * builds a source game folder, clones it the way Clone sets the pair up, then checks where the
 * files are, which way the link points and which step messages were logged. The first clone moves
 * a plain folder to the target and links it, and a second clone moves it back and links the other
 * way, so some tests chain clones to cover both directions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Renravik.Gaming.Utils.Yasm;
using Renravik.Monitor.Core.Utilities;
using Xunit;

namespace Renravik.Tests
{
    public class DirectoryClonerTests : IDisposable
    {
        private readonly TempDir m_temp = new TempDir();
        private readonly string m_source;
        private readonly string m_target;
        private readonly string m_game;

        public DirectoryClonerTests()
        {
            m_source = m_temp.Sub("source");
            m_target = m_temp.Sub("target");
            // Only a path: MakeGame creates it, and one test leaves it missing on purpose.
            m_game = Path.Combine(m_source, "Game1");
        }

        public void Dispose()
        {
            m_temp.Dispose();
        }

        /// <summary>
        /// Clones as the main window does after a refresh: the pair's junction target says which
        /// way the files go. Returns the messages of the steps and errors.
        /// </summary>
        private List<string> Clone(string cancelAt = null)
        {
            FolderPair pair = new FolderPair(m_game, m_target);
            // The pair's JunctionPointTarget picks the direction, so it is read from disk first; a
            // plain folder leaves it unset.
            if (JunctionPoint.Exists(m_game))
                pair.SourceFolder.JunctionPointTarget = JunctionPoint.GetTarget(m_game);

            List<string> log = new List<string>();
            DirectoryCloner cloner = new DirectoryCloner(pair);
            cloner.FileCloneTaskStarted += (s, e) =>
            {
                log.Add(e.Message);
                // With |= a cancel stays set once raised. Clone("Delete") cancels at the first
                // message starting with "Delete"; with cancelAt null nothing is cancelled.
                cloner.IsTaskCancelled |= cancelAt != null && e.Message.StartsWith(cancelAt);
            };
            cloner.FileCloneErrorOccurred += (s, e) => log.Add("Error - " + e.Exception.Message);
            cloner.Clone();
            return log;
        }

        private void MakeGame()
        {
            // Sub creates source/Game1/saves, so m_game exists before game.exe is written beside
            // saves. The game then has both a subfolder and a top-level file.
            File.WriteAllText(Path.Combine(m_temp.Sub("source", "Game1", "saves"), "slot1.sav"), "slot");
            File.WriteAllText(Path.Combine(m_game, "game.exe"), "exe");
        }

        [Fact]
        public void Clone_MovesAPlainFolderToTheTargetAndLinksIt()
        {
            MakeGame();

            List<string> log = Clone();

            string moved = Path.Combine(m_target, "Game1");
            Assert.Equal("slot", File.ReadAllText(Path.Combine(moved, "saves", "slot1.sav")));
            Assert.True(JunctionPoint.Exists(m_game));
            // The link resolves to the moved copy, and game.exe is read through the old path, so
            // the move kept it usable.
            Assert.Equal(moved, JunctionPoint.GetTarget(m_game));
            Assert.Equal("exe", File.ReadAllText(Path.Combine(m_game, "game.exe")));
            Assert.Contains("Delete: " + m_game, log);
            Assert.Contains("Junction: " + m_game + "-> " + moved, log);
        }

        [Fact]
        public void Clone_MovesALinkedFolderBackAndLinksTheTargetToIt()
        {
            MakeGame();
            // After this first clone m_game is a link, so the second clone moves the files back.
            Clone();

            List<string> log = Clone();

            string target = Path.Combine(m_target, "Game1");
            // m_game is a plain folder again, and the link now sits in the target pointing to it.
            Assert.False(JunctionPoint.Exists(m_game));
            Assert.Equal("slot", File.ReadAllText(Path.Combine(m_game, "saves", "slot1.sav")));
            Assert.Equal("exe", File.ReadAllText(Path.Combine(m_game, "game.exe")));
            Assert.Equal(m_game, JunctionPoint.GetTarget(target));
            Assert.Contains("Junction: " + target + " -> " + m_game, log);
        }

        [Fact]
        public void Clone_CancelledOnceTheDeleteHasBegunStillLinksEachWay()
        {
            MakeGame();
            string moved = Path.Combine(m_target, "Game1");

            // Cancelled at the first Delete message, each clone still ends with a link: first
            // m_game to moved, then moved back to m_game.
            Clone("Delete");
            Assert.Equal(moved, JunctionPoint.GetTarget(m_game));

            Clone("Delete");
            Assert.Equal(m_game, JunctionPoint.GetTarget(moved));
        }

        [Fact]
        public void Clone_MovesAFolderThatHoldsOnlyFiles()
        {
            // Only a file and no subfolders.
            File.WriteAllText(Path.Combine(m_temp.Sub("source", "Game1"), "only.txt"), "x");

            List<string> log = Clone();

            Assert.DoesNotContain(log, l => l.StartsWith("Error"));
            Assert.Equal("x", File.ReadAllText(Path.Combine(m_target, "Game1", "only.txt")));
            Assert.True(JunctionPoint.Exists(m_game));
        }

        [Fact]
        public void Clone_ReportsAMissingSourceThroughTheErrorEvent()
        {
            bool completed = false;
            // No MakeGame, so m_game is missing; the failure arrives as an IOException through the
            // error event, and completion is still raised.
            DirectoryCloner cloner = new DirectoryCloner(new FolderPair(m_game, m_target));
            Exception error = null;
            cloner.FileCloneErrorOccurred += (s, e) => error = e.Exception;
            cloner.FileCloneTaskCompleted += (s, e) => completed = true;

            cloner.Clone();

            Assert.IsAssignableFrom<IOException>(error);
            Assert.True(completed);
        }

        [Fact]
        public void JunctionPoint_TellsLinksFromFoldersAndNeverDeletesAFolder()
        {
            string first = m_temp.Sub("first");
            string second = m_temp.Sub("second");
            File.WriteAllText(Path.Combine(second, "keep.txt"), "keep");
            string link = Path.Combine(m_temp.Path, "link");

            Assert.False(JunctionPoint.Exists(first));
            Assert.False(JunctionPoint.Exists(link));
            JunctionPoint.Create(link, first, false);
            // Without overwrite, symlink refuses an existing path; with it, the old link is
            // deleted first.
            Assert.Throws<IOException>(() => JunctionPoint.Create(link, second, false));
            JunctionPoint.Create(link, second, true);
            Assert.Equal(second, JunctionPoint.GetTarget(link));
            // Reading keep.txt through the link shows it now resolves to second.
            Assert.Equal("keep", File.ReadAllText(Path.Combine(link, "keep.txt")));

            // unlink refuses a directory and readlink fails on a non-link, so both throw. keep.txt
            // surviving after the link is gone shows Delete removed only the link.
            Assert.Throws<IOException>(() => JunctionPoint.Delete(second));
            Assert.Throws<IOException>(() => JunctionPoint.GetTarget(second));
            JunctionPoint.Delete(link);
            Assert.False(Directory.Exists(link));
            Assert.True(File.Exists(Path.Combine(second, "keep.txt")));
        }
    }
}
