namespace SolraRix
{
    /// <summary>
    /// Event data handed to the download complete callback when the file is already downloaded.
    /// </summary>
    public class DownloadCompleteArgs<T>
    {
        public DownloadCompleteArgs(T value)
        {
            Value = value;
        }
        public T Value { get; }

    }
}
