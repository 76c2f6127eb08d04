namespace Downloader
{
    public class DownloadProgres
    {
        /// <summary>From 0 to 1.</summary>
        public float progress;
    }
}
