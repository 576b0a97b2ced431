namespace Screener
{
    /// <summary>
    /// One row of ClipList: a clip in the storage folder and the values of its sidecar.
    /// Public fields, so the JavaScriptSerializer used for the remote clip list sees them.
    /// </summary>
    public class ClipType
    {
        // The bare file name, ".hidden" included for a hidden clip.
        public string ClipName;

        // Sortable "yyyy/MM/dd HH:mm:ss", compared as a string.
        public string FileCreationTime;

        public string Duration;

        public string PiconFileName;

        public string StartTc;

        public int Clr;

        public int Width;

        public int Height;
    }
}
