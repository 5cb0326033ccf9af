/*
 * Holds one recording's title, recording MBID, artist name and artist MBID as strings.
 */
namespace Lornevik.APIs.AcoustID
{

    public class AcoustIDRecording
    {
        public string Title{ get; set; }
        public string RecordingMBID{ get; set; }
        public string Artist{ get; set; }
        public string ArtistMBID{ get; set; }
    }

}
