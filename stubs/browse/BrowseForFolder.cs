// Stand-in for BrowseForFolder, the folder chooser helper that Setup runs beside the storage path
// box. It reads the start folder from filepath.tmp in the working folder, shows a folder dialog,
// and writes the chosen folder to filepath1.tmp on OK; on cancel it writes nothing.
// Built by mcs (C# 7 at most).
using System;
using System.IO;
using System.Windows.Forms;

public static class BrowseForFolder
{
    [STAThread]
    public static void Main()
    {
        string start = "";
        try
        {
            start = File.ReadAllText("filepath.tmp").Trim();
        }
        catch
        {
        }

        using (FolderBrowserDialog dlg = new FolderBrowserDialog())
        {
            dlg.Description = "Clip Storage Path";
            dlg.ShowNewFolderButton = true;
            if (Directory.Exists(start))
            {
                dlg.SelectedPath = start;
            }
            if (dlg.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(dlg.SelectedPath))
            {
                File.WriteAllText("filepath1.tmp", dlg.SelectedPath);
            }
        }
    }
}
