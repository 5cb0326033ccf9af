namespace Lornevik.APIs.APIBase.Audio
{
    /// <summary>
    /// A suggested artist; PictureFilename holds the picture's address.
    /// </summary>
    public class DiscographyArtistItem
    {
        public string Artist { get; set; }
        public string MBID { get; set; }
        public string PictureFilename { get; set; }
    }
}
