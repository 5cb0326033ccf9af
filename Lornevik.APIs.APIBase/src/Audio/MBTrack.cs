namespace Lornevik.APIs.APIBase.Audio
{
    /// <summary>
    /// A MusicBrainz recording in brief; Duration is in seconds.
    /// </summary>
    public class MBTrack
    {
        public string Artist { get; set; }
        public string SortArtist { get; set; }
        public string Title { get; set; }
        public string Album { get; set; }
        public string ArtistID { get; set; }
        public int Duration { get; set; }
        public int ReleaseYear { get; set; }
    }
}
