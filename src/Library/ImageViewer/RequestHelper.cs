namespace PELDEBEX.Library.ImageViewer
{
    public class RequestHelper
    {
        public enum RequestType { Load, Reset, Loading }

        public string Path;
        public int TotalSize, CurrentSize;
        public RequestType Type;

        public RequestHelper()
        {
            this.Type = RequestType.Reset;
        }

        public RequestHelper(string path)
        {
            this.Type = RequestType.Load;
            this.Path = path;
        }

        public RequestHelper(int totalSize,int currentSize)
        {
            this.Type = RequestType.Loading;
            this.TotalSize = totalSize;
            this.CurrentSize = currentSize;
        }
    }
}
