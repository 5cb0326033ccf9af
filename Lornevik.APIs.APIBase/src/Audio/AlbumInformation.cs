/*
 * Holds one album's details in settable properties. The constructor gives an empty review, an
 * empty person list and an empty track list, so code filling the album, such as DiscogsClient, can
 * add to them without a null check.
 */
using System.Collections.Generic;
using Lornevik.APIs.APIBase.Audio.Relations;
using Lornevik.APIs.APIBase.Audio.Types;

namespace Lornevik.APIs.APIBase.Audio
{
    /// <summary>
    /// One album as a client read it; IsEmpty stays true until a lookup filled it.
    /// </summary>
    public class AlbumInformation
    {
        /// <summary>
        /// Starts marked empty; Title, Artist and the other strings stay null, and the numbers stay
        /// 0, until something sets them.
        /// </summary>
        public AlbumInformation()
        {
            IsEmpty = true;
            AlbumReview = new CDATA();
            InvolvedPersons = new List<InvolvedPersonItem>();
            TrackList = new List<TrackInformation>();
        }

        public bool IsEmpty { get; set; }
        public string Title { get; set; }
        public string SortTitle { get; set; }
        public string Artist { get; set; }
        public string SortArtist { get; set; }
        public string AlbumArtist { get; set; }
        public CDATA AlbumReview { get; set; }
        public string CatalogNumber { get; set; }
        public string Composer { get; set; }
        public string Publisher { get; set; }
        public string ReleaseDate { get; set; }
        /// <summary>
        /// ReleaseYear is 0 when unknown, which is how DiscogsClient leaves it for a release
        /// without a year; ReleaseDate keeps the service's date text as given.
        /// </summary>
        public int ReleaseYear { get; set; }
        public ReleaseType ReleaseType { get; set; }
        public int TotalCDs { get; set; }
        public string PictureFile { get; set; }
        public string ASIN { get; set; }
        public string DiscogsURL { get; set; }
        public string MusicBrainzReleaseID { get; set; }
        public List<InvolvedPersonItem> InvolvedPersons { get; set; }
        public List<TrackInformation> TrackList { get; set; }
    }
}
