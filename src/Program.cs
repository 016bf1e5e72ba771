using System;
using System.IO;
using System.Windows.Forms;

namespace AbcExplorer {
    /// <summary>Opens the log window and logs a summary of each disk image named on the command line.</summary>
    static class Program {
        [STAThread]
        static void Main(string[] args) {
            var box = new RichTextBox { Dock = DockStyle.Fill };
            var form = new Form { Text = "ABC Explorer" };
            form.Controls.Add(box);
            // Mono colours only the text appended once the control's handle exists.
            _ = box.Handle;
            AppLog.Attach(box);
            // Before anything is logged, so the file holds every line.
            if (Array.IndexOf(args, "--log") >= 0) AppLog.EnableFileLog(true);

            bool any = false;
            foreach (string path in args) {
                if (path == "--log") continue;
                any = true;
                try {
                    AppLog.DiskInfo(Image.Load(path), Path.GetFileName(path));
                } catch (Exception ex) {
                    AppLog.Error($"{path}: {ex.Message}");
                }
            }
            if (!any) AppLog.Warn("Pass the path of an ABC-DOS or UFD-DOS disk image.");
            Application.Run(form);
        }
    }
}
