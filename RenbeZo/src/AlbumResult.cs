/*
 * Holds one album's metadata in the shape XmlSerializer writes as an <album> element, and fills
 * its blanks from an AlbumInformation source. MergeWithAlbumInformation copies a source field only
 * where this object's field is null, empty or not positive. It also adds involved persons not
 * already present, and either builds the track list from the source or merges track by track when
 * the counts match. UpdateTotalCDs derives the disc count from the tracks' highest CurrentCD and
 * pushes it to each track, so it only gives a useful count once tracks are in place.
 * correctComposer turns null track composers into empty strings.
 */
using RenbeZo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Lornevik.APIs.APIBase.Audio;

namespace RenbeZo
{
    [XmlRoot("album")]
    public class AlbumResult
    {
        /// <summary>
        /// Created empty in the constructor so merging, disc counting and correctComposer can
        /// iterate at once, though the TrackList setter can replace it.
        /// </summary>
        private List<TrackResult> trackList;
        private List<InvolvedPersonItem> iplList;
        /// <summary>
        /// Backing value for &lt;total-cds&gt;. It is set directly, by UpdateTotalCDs from the
        /// tracks, or by the merge when it is still zero or negative.
        /// </summary>
        private int totalCDs;
        /// <summary>
        /// Created in the constructor so the merge can read AlbumReview.Text without first creating
        /// a review.
        /// </summary>
        private CDATA albumReview;
        /// <summary>
        /// Starts true so a new album is left out of BradevexPluginResult.toXML until someone marks
        /// it filled.
        /// </summary>
        private bool isEmpty = true;

        public AlbumResult()
        {
            this.albumReview = new CDATA();
            this.trackList = new List<TrackResult>();
            this.iplList = new List<InvolvedPersonItem>();
        }

        public bool IsEmpty
        {
            get { return isEmpty; }
            set { isEmpty = value; }
        }


        /// <summary>
        /// Only tracks already in the list are touched, and only a null Composer changes; a set
        /// value, including an empty one, stays as it is.
        /// </summary>
        public void correctComposer()
        {
            foreach (TrackResult t in this.trackList) {
                if (t.Composer == null) {
                    t.Composer = "";
                }
            }
        }

        [XmlElement("framework-version")]
        public int PluginFrameworkVersion { get; set; }

        /// <summary>
        /// Highest CurrentCD over all tracks, or 0 for an empty list or when no track has a
        /// positive disc number. Example: tracks on discs 1, 1 and 2 give 2.
        /// </summary>
        private int CalcTotalCDs
        {
            get
            {
                int highest = 0;

                foreach (TrackResult t in this.trackList)
                {
                    if (t.CurrentCD > highest)
                    {
                        highest = t.CurrentCD;
                    }
                }
                return highest;
            }
        }

        /// <summary>
        /// With a positive count, the album and every track get it. With 0, the tracks keep their
        /// own TotalCDs while the album's value becomes 0.
        /// </summary>
        public void UpdateTotalCDs()
        {
            int current = CalcTotalCDs;
            if (current > 0)
            {
                foreach (TrackResult track in this.trackList)
                {
                    track.TotalCDs = current;
                }
            }
            this.totalCDs = current;
        }

        [XmlElement("total-cds")]
        public int TotalCDs
        {
            get { return this.totalCDs; }
            set { this.totalCDs = value; }
        }

        [XmlElement("title")]
        public string Title { get; set; }

        [XmlElement("sort-title")]
        public string SortTitle { get; set; }

        [XmlElement("artist")]
        public string Artist { get; set; }

        [XmlElement("sort-artist")]
        public string SortArtist { get; set; }

        [XmlElement("album-artist")]
        public string AlbumArtist { get; set; }

        [XmlElement("picture")]
        public string PictureFile { get; set; }

        [XmlElement("release-year")]
        public int ReleaseYear { get; set; }

        [XmlElement("release-date")]
        public string ReleaseDate { get; set; }

        [XmlElement("publisher")]
        public string Publisher { get; set; }

        [XmlElement("catalog-number")]
        public string CatalogNumber { get; set; }

        [XmlElement("composer")]
        public string Composer { get; set; }

        [XmlElement("album-review", Type = typeof(CDATA))]
        public CDATA AlbumReview
        {
            get { return this.albumReview; }
            set { this.albumReview = value; }
        }

        [XmlArray("tracks")]
        [XmlArrayItem("track", typeof(TrackResult))]
        public List<TrackResult> TrackList
        {
            get { return this.trackList; }
            set { this.trackList = value; }
        }

        [XmlArray("involvedpersons")]
        [XmlArrayItem("involvedperson", typeof(InvolvedPersonItem))]
        public List<InvolvedPersonItem> InvolvedPersons
        {
            get { return this.iplList; }
            set { this.iplList = value; }
        }

        [XmlElement("cd-drive")]
        public string CDDrive { get; set; }

        [XmlElement("mb-release-id")]
        public string MusicBrainzReleaseID { get; set; }

        [XmlElement("mb-artist-id")]
        public string MusicBrainzArtistID { get; set; }

        [XmlElement("discogs-url")]
        public string DiscogsURL { get; set; }
        
        [XmlElement("release-type")]
        public int ReleaseType { get; set; }

        /// <summary>
        /// Matches name and role together after ToLower, so an entry that differs only in letter
        /// case counts as present, while the same name in another role is a new entry.
        /// </summary>
        private Boolean InvolvedPersonExists(Lornevik.APIs.APIBase.Audio.Relations.InvolvedPersonItem src)
        {
            foreach (InvolvedPersonItem iip in iplList)
            {
                if (iip.Name.ToLower() == src.Name.ToLower() && iip.Role.ToLower() == src.Role.ToLower())
                {
                    return true;
                }
            }
            return false;
        }

        private Boolean TrackExists() {
            return false;
        }

        /// <summary>
        /// Fills gaps rather than overwriting: strings come from src only when null or empty here,
        /// and ReleaseYear, ReleaseType and TotalCDs only when zero or negative. Example: Title "A"
        /// with ReleaseYear 0, merged with a source holding Title "B" and year 1999, keeps "A" and
        /// sets the year to 1999.
        /// </summary>
        public void MergeWithAlbumInformation(AlbumInformation src)
        {
            if (string.IsNullOrEmpty(this.AlbumArtist)) {
                this.AlbumArtist = src.AlbumArtist;
            }

            // Reads Text on both reviews, so AlbumReview here and in src must be non-null; the
            // constructor supplies one, but the setter can replace it.
            if (string.IsNullOrEmpty(this.AlbumReview.Text))
            {
                this.AlbumReview.Text = src.AlbumReview.Text;
            }

            if (string.IsNullOrEmpty(this.Artist))
            {
                this.Artist = src.Artist;
            }

            if (string.IsNullOrEmpty(this.CatalogNumber))
            {
                this.CatalogNumber = src.CatalogNumber;
            }

            if (string.IsNullOrEmpty(this.Composer))
            {
                this.Composer = src.Composer;
            }

            if (string.IsNullOrEmpty(this.MusicBrainzReleaseID))
            {
                this.MusicBrainzReleaseID = src.MusicBrainzReleaseID;
            }

            if (string.IsNullOrEmpty(this.DiscogsURL))
            {
                this.DiscogsURL = src.DiscogsURL;
            }

            // Each source person becomes a new local InvolvedPersonItem. Every check runs against
            // the growing list, so repeats within src itself are added only once.
            foreach (Lornevik.APIs.APIBase.Audio.Relations.InvolvedPersonItem ipi in src.InvolvedPersons)
            {
                if (!InvolvedPersonExists(ipi))
                {
                    InvolvedPersonItem ipiNew = new InvolvedPersonItem(ipi.Role, ipi.Name);
                    this.iplList.Add(ipiNew);
                }
            }

            if (string.IsNullOrEmpty(this.PictureFile))
            {
                this.PictureFile = src.PictureFile;
            }

            if (string.IsNullOrEmpty(this.Publisher))
            {
                this.Publisher = src.Publisher;
            }

            if (string.IsNullOrEmpty(this.ReleaseDate))
            {
                this.ReleaseDate = src.ReleaseDate;
            }

            if (this.ReleaseYear <= 0)
            {
                this.ReleaseYear = src.ReleaseYear;
            }

            if (this.ReleaseType <= 0) {
                // The source's release type is stored as its integer value.
                this.ReleaseType = (int)src.ReleaseType;
            }

            if (string.IsNullOrEmpty(this.SortArtist))
            {
                this.SortArtist = src.SortArtist;
            }

            if (string.IsNullOrEmpty(this.SortTitle))
            {
                this.SortTitle = src.SortTitle;
            }

            if (string.IsNullOrEmpty(this.Title))
            {
                this.Title = src.Title;
            }

            if (this.TotalCDs <= 0)
            {
                this.TotalCDs = src.TotalCDs;
            }


            // With no tracks yet, the source tracks are copied in order; those the source left
            // unnumbered are numbered by their place from 1. Example: 12 unnumbered source tracks
            // get CurrentTrack 1 to 12, and any whose TotalTracks is "0" or empty gets "12".
            if (TrackList.Count == 0)
            {
                int count = 1;
                foreach (TrackInformation ti in src.TrackList)
                {
                    TrackResult t = new TrackResult();
                    t.CreateFromTrackInformation(ti);
                    if (t.CurrentTrack <= 0) t.CurrentTrack = count;
                    if (ti.TotalTracks == "0" || ti.TotalTracks == String.Empty) {
                        // TotalTracks is text here, so the source list's count is written as a
                        // string.
                        t.TotalTracks = src.TrackList.Count.ToString();
                    }
                    this.trackList.Add(t);
                    count++;
                }
            }
            else if (TrackList.Count == src.TrackList.Count)
            {
                // With equal lengths, tracks pair by position only: the first here merges with the
                // first in src. With differing non-zero counts, the existing tracks are left
                // unchanged.
                int count = 0;
                foreach (TrackInformation ti in src.TrackList)
                {
                    this.trackList[count].MergeWithTrackInformation(ti);
                    count++;
                }
            }
        }
    }
}
