/*
 * Holds one track's details in settable properties. The constructor starts TotalTracks as an empty
 * string and gives empty lyrics and empty person lists, so those never start null while the other
 * strings do. DiscogsClient fills one of these for each listed track.
 */
using System.Collections.Generic;
using Lornevik.APIs.APIBase.Audio.Relations;

namespace Lornevik.APIs.APIBase.Audio
{
    /// <summary>
    /// One track as a client read it; TotalTracks is text, as the services give it.
    /// </summary>
    public class TrackInformation
    {
        public TrackInformation()
        {
            TotalTracks = string.Empty;
            Lyrics = new CDATA();
            Musicians = new List<InvolvedPersonItem>();
            InvolvedPersons = new List<InvolvedPersonItem>();
        }

        public string Album { get; set; }
        public string AlbumArtist { get; set; }
        public string AlbumMBID { get; set; }
        public string Artist { get; set; }
        public string ArtistMBID { get; set; }
        public string RecordingMBID { get; set; }
        public string BPM { get; set; }
        public string Comment { get; set; }
        public string Composer { get; set; }
        public int CurrentCD { get; set; }
        /// <summary>
        /// DiscogsClient numbers CurrentTrack from 1 over the album's kept tracks and leaves
        /// CurrentCD at 0.
        /// </summary>
        public int CurrentTrack { get; set; }
        /// <summary>
        /// In seconds where DiscogsClient fills it: "4:05" gives 245, and unreadable text gives 0.
        /// </summary>
        public int Duration { get; set; }
        public string Genre { get; set; }
        public string Language { get; set; }
        public CDATA Lyrics { get; set; }
        public string Media { get; set; }
        public string Publisher { get; set; }
        public string ReleaseDate { get; set; }
        public int ReleaseYear { get; set; }
        public string Remix { get; set; }
        public string SortArtist { get; set; }
        public string SortTitle { get; set; }
        public string Subtitle { get; set; }
        public string Title { get; set; }
        public int TotalCDs { get; set; }
        /// <summary>
        /// DiscogsClient writes the album's track count here, e.g. "12", the same on every track.
        /// </summary>
        public string TotalTracks { get; set; }
        public string Custom1 { get; set; }
        public string Custom2 { get; set; }
        public string Custom3 { get; set; }
        public string Custom4 { get; set; }
        public string Custom5 { get; set; }
        public string Lyricist { get; set; }
        public string Produced { get; set; }
        public string ISRC { get; set; }
        public string Copyright { get; set; }
        public string Studio { get; set; }
        public string AlbumSubtitle { get; set; }
        public string PartOfSeries { get; set; }
        public List<InvolvedPersonItem> Musicians { get; set; }
        /// <summary>
        /// DiscogsClient adds a track's extraartists credits to InvolvedPersons; Musicians is a
        /// separate list it does not touch.
        /// </summary>
        public List<InvolvedPersonItem> InvolvedPersons { get; set; }
    }
}
