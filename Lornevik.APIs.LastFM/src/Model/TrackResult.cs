/*
 * Holds a track's artist, title, score and Mbid, all as settable strings.
 */
namespace Lornevik.APIs.LastFM.Model
{
    public class TrackResult
    {
        public string Artist { get; set; }
        public string Title { get; set; }
        public string Score { get; set; }
        public string Mbid { get; set; }
    }
}
