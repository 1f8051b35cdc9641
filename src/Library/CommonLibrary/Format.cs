namespace PELDEBEX.Library.CommonLibrary
{
    public static class Format
    {
        private static readonly string[] s_sizeUnits = { "B", "KB", "MB", "GB" };

        /// <summary>
        /// A byte count for people: "512 B", "1.5 KB", "20.25 MB".
        /// </summary>
        public static string FormatSize(long bytes)
        {
            double size = bytes;
            int unit = 0;
            while (size >= 1024 && unit < s_sizeUnits.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return string.Format("{0:0.##} {1}", size, s_sizeUnits[unit]);
        }
    }
}
