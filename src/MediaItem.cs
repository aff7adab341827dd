namespace Media_Player
{
    /// <summary>
    /// A media file in the list, with the rating that its stars give it.
    /// </summary>
    public class MediaItem
    {
        // The extensions, with their dot, of the video and audio files that MediaElement plays.
        public static string[] allowableMediaTypes = { ".wmv", ".asf", ".avi", ".mpg", ".mpeg", ".mp4", ".wma", ".mp3", ".wav" };

        public MediaItem(string fileName, int itemRating)
        {
            this.FileName = fileName;
            this.ItemRating = itemRating;
        }

        public string FileName { get; private set; }

        public int ItemRating { get; set; }
    }
}
