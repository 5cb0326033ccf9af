/*
 * A release's MusicBrainz ID and name, with an integer track offset.
 */
namespace Lornevik.APIs.APIBase.Audio
{
    public class ReleaseMBID
    {
        public string MBID { get; set; }
        public string Name { get; set; }
        public int TrackOffset { get; set; }
    }
}
