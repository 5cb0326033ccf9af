/*
 * Holds one release's title, MBID, disc count, track count and year, all as text.
 */
namespace Lornevik.APIs.AcoustID
{

    public class AcoustIDRelease
    {
        public string Title{ get; set; }
        public string MBID{ get; set; }
        public string CDs{ get; set; }
        public string Tracks{ get; set; }
        public string Year{ get; set; }
    }
}
