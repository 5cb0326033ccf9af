namespace Lornevik.APIs.APIBase.Forms
{
    /// <summary>
    /// One release as SelectReleaseForm lists it; every field is display text.
    /// </summary>
    public class MusicBrainzReleaseUI
    {
        public string Title { get; set; }
        public string Artist { get; set; }
        public string ArtistID { get; set; }
        public string Year { get; set; }
        public string CDs { get; set; }
        public string Tracks { get; set; }
        public string MBID { get; set; }
    }
}
