/*
 * Checks the static AppLog: Info, Warn and Error append timestamped lines, each with its level in
 * its own colour; a line logged from another thread reaches the attached box; and the file log
 * gets lines only while it is enabled. Each test attaches a fresh RichTextBox. The shared
 * collection keeps these tests from running at the same time as ImageTests, which also attach
 * boxes.
 */
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace AbcExplorer {
    // AppLog's state is static: every class that attaches a box shares this collection.
    [Collection("AppLog")]
    public class AppLogTests {
        [Fact]
        public void LevelsAppendColouredLinesInCallOrder() {
            var box = new RichTextBox();
            AppLog.Attach(box);
            AppLog.Info("one");
            AppLog.Warn("two");
            AppLog.Error("three");

            string[] text = { "INFO   one", "WARN   two", "ERR    three" };
            Color[] colors = { SystemColors.WindowText, Color.DarkOrange, Color.Firebrick };
            for (int i = 0; i < 3; i++) {
                Assert.Matches(@"^\d\d:\d\d:\d\d  " + text[i] + "$", box.Lines[i]);
                // Offset 10 skips the "hh:mm:ss" stamp and its two spaces, so the four selected
                // characters are the level tag.
                box.Select(box.GetFirstCharIndexFromLine(i) + 10, 4);
                Assert.Equal(colors[i].ToArgb(), box.SelectionColor.ToArgb());
            }
        }

        [Fact]
        public void LineFromAnotherThreadReachesTheBox() {
            var box = new RichTextBox();
            AppLog.Attach(box);
            // The box gets its handle before the worker logs.
            box.CreateControl();
            var worker = new Thread(() => AppLog.Info("from worker"));
            // Pumping messages until the worker ends lets anything posted to this thread run
            // before the check.
            worker.Start();
            while (worker.IsAlive) Application.DoEvents();
            Assert.EndsWith("INFO   from worker", box.Lines[0]);
        }

        [Fact]
        public void FileLogAppendsOnlyWhileEnabled() {
            string file = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "ABCExplorer.log");
            // Deleting first means the file holds only this test's lines.
            File.Delete(file);
            AppLog.Attach(new RichTextBox());
            AppLog.EnableFileLog(true);
            AppLog.Info("kept");
            AppLog.EnableFileLog(false);
            AppLog.Info("dropped");
            string logged = File.ReadAllText(file);
            File.Delete(file);
            // The pattern allows exactly one line, so "dropped" must be absent.
            Assert.Matches(@"^\d\d:\d\d:\d\d  INFO   kept\r?\n$", logged);
        }
    }
}
