using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AbcExplorer {
    /// <summary>
    /// Simple application-wide log. Call AppLog.Attach(box) once at startup
    /// to wire it to a RichTextBox.  Then call AppLog.Info/Warn/Error from
    /// anywhere in the app to write a timestamped, colour-coded line.
    ///
    /// Optionally, it can also append to a file so logs survive
    /// if the GUI is closed.  Enable with AppLog.EnableFileLog().
    /// </summary>
    public static class AppLog {
        /// <summary>
        /// All state is static and shared by the whole application.
        /// </summary>
        static RichTextBox _box = null;
        static string _logFilePath = null;
        static bool _logToFile = false;

        /// <summary>Wire to a RichTextBox control.  Safe to call once at startup.</summary>
        public static void Attach(RichTextBox box) {
            _box = box;
            _box.ReadOnly = true;
            _box.BackColor = SystemColors.Window;
            _box.Font      = new Font("Consolas", 8.5f);
            _box.WordWrap  = false;
            _box.ScrollBars = RichTextBoxScrollBars.Both;
            _box.ShortcutsEnabled = true;
            // The file path is set only here, so EnableFileLog writes nothing until Attach has
            // run.
            _logFilePath   = Path.Combine(
                Path.GetDirectoryName(Application.ExecutablePath),
                "ABCExplorer.log"
            );
        }

        /// <summary>Also writes log lines to a file beside the executable.</summary>
        public static void EnableFileLog(bool enable) => _logToFile = enable;

        public static void Info (string msg) => Append("INFO ", msg, SystemColors.WindowText);
        public static void Warn (string msg) => Append("WARN ", msg, Color.DarkOrange);
        public static void Error(string msg) => Append("ERR  ", msg, Color.Firebrick);

        /// <summary>
        /// Logs a summary of the current Image after it is loaded
        /// or created.  Call this wherever the new image becomes active.
        /// </summary>
        public static void DiskInfo(Image img, string source) {
            // For images of 320 KB or less the MAP sits at LBA 6/7, and for larger ones at LBA
            // 14/15.
            int mapLba = img.Size <= 320 ? 6 : 14;
            string fmt = img.UfdDos ? "UFD-DOS" : "ABC-DOS";
            int clusterSz = img.ClusterSize;
            int totalSectors = img.TotalSectors;
            int free = img.FreeSectors;
            // Used is derived from the totals. For example, 640 total and 100 free gives 540 used.
            int used = totalSectors - free;
            int freeLib = img.FreeLibEntries;
            int totalLib = img.TotalLibEntries;

            Info($"─── {source} ───");
            Info($"  Format:    {fmt},  {img.Size} KB,  cluster size: {clusterSz}");
            Info($"  Sectors:   {totalSectors} total,  {used} used,  {free} free");
            Info($"  MAP:       LBA {mapLba} / {mapLba + 1}");
            Info($"  Lib:       LBA {(img.UfdDos ? 16 : 8)}–{(img.UfdDos ? 31 : 23)},  "
                + $"{totalLib - freeLib}/{totalLib} entries used");
        }

        static void Append(string level, string msg, Color color) {
            // Messages logged before Attach are dropped and are never written to the file either,
            // because this return comes first.
            if (_box == null) return;

            // Append can be called from any thread, but the control may only be touched on the
            // thread that created it. Invoke blocks the caller until the UI thread has written the
            // line, so lines keep their call order.
            if (_box.InvokeRequired) {
                _box.Invoke(new Action(() => Append(level, msg, color)));
                return;
            }

            // Write to RichTextBox with colour
            _box.SelectionStart  = _box.TextLength;
            _box.SelectionLength = 0;
            _box.SelectionColor  = Color.Gray;
            _box.AppendText($"{DateTime.Now:HH:mm:ss}  ");

            // The selection is reset before each AppendText so the new colour applies only to the
            // text added next and earlier lines keep their colours.
            _box.SelectionStart  = _box.TextLength;
            _box.SelectionColor  = color;
            _box.AppendText($"{level}  {msg}{Environment.NewLine}");

            _box.SelectionStart  = _box.TextLength;
            _box.ScrollToCaret();

            // Optional file log
            if (_logToFile && _logFilePath != null) {
                try {
                    File.AppendAllText(_logFilePath,
                        $"{DateTime.Now:HH:mm:ss}  {level}  {msg}{Environment.NewLine}");
                } catch { }
            }
        }
    }
}
