using System.Collections.Generic;

namespace Lornevik.APIs.APIBase.Helpers
{
    /// <summary>
    /// What the host knows of the album or track being looked up; counts and year are 0 when
    /// unknown.
    /// </summary>
    public class MusicBrainzInputClass
    {
        public MusicBrainzInputClass()
        {
            AlbumName = string.Empty;
            Artist = string.Empty;
            MBReleaseID = string.Empty;
            FingerPrints = new List<FingerPrintItem>();
        }

        public string AlbumName { get; set; }
        public string Artist { get; set; }
        public string MBReleaseID { get; set; }
        public int TotalTracks { get; set; }
        public int CDs { get; set; }
        public int Year { get; set; }
        public List<FingerPrintItem> FingerPrints { get; set; }
    }

    /// <summary>
    /// One track's AcoustID fingerprint; Duration is in seconds.
    /// </summary>
    public class FingerPrintItem
    {
        public int Duration { get; set; }
        public string Fingerprint { get; set; }
    }
}
