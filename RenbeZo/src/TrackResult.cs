/*
 * Holds one track's tag data as an XML-serializable record whose root element is "track", and
 * fills it from a TrackInformation source in one of two ways. CreateFromTrackInformation
 * overwrites every field and rebuilds both person lists. MergeWithTrackInformation only fills
 * fields that are still empty and appends persons not yet listed. The constructor allocates the
 * lyrics holder and both lists, which both fill methods then use without null checks. A typical
 * order is Create from the best source, then Merge from others so earlier values win.
 */
using System.Xml.Serialization;
using System;
using System.Collections.Generic;

using Lornevik.APIs.APIBase.Audio;
using Lornevik.APIs.APIBase.Audio.Relations;

namespace RenbeZo
{
    #region TrackResult class
    [XmlRoot("track")]
    public class TrackResult
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor, and it also guarantees that
        /// Lyrics, Musicians and InvolvedPersons are non-null before the fill methods call
        /// Lyrics.Text, Clear or Add on them.
        /// </summary>
        public TrackResult()
        {
            lyrics = new CDATA();
            mclList = new List<InvolvedPersonItem>();
            iplList = new List<InvolvedPersonItem>();
        }

        [XmlElement("duration")]
        public int Duration { get; set; }

        [XmlElement("title")]
        public string Title { get; set; }

        [XmlElement("sort-title")]
        public string SortTitle { get; set; }

        [XmlElement("subtitle")]
        public string Subtitle { get; set; }

        [XmlElement("remix")]
        public string Remix { get; set; }

        [XmlElement("artist")]
        public string Artist { get; set; }

        [XmlElement("album")]
        public string Album { get; set; }

        [XmlElement("album-artist")]
        public string AlbumArtist { get; set; }

        [XmlElement("sort-artist")]
        public string SortArtist { get; set; }

        [XmlElement("media")]
        public string Media { get; set; }

        [XmlElement("genre")]
        public string Genre { get; set; }

        [XmlElement("current-track")]
        public int CurrentTrack { get; set; }

        /// <summary>
        /// Kept as a string, unlike the int CurrentTrack, so MergeWithTrackInformation tests it
        /// with IsNullOrEmpty instead of a &lt;= 0 check.
        /// </summary>
        [XmlElement("total-tracks")]
        public string TotalTracks { get; set; }

        [XmlElement("current-cd")]
        public int CurrentCD { get; set; }

        [XmlElement("total-cds")]
        public int TotalCDs { get; set; }

        [XmlElement("release-year")]
        public int ReleaseYear { get; set; }

        [XmlElement("release-date")]
        public string ReleaseDate { get; set; }

        [XmlElement("publisher")]
        public string Publisher { get; set; }

        [XmlElement("comment")]
        public string Comment { get; set; }

        [XmlElement("language")]
        public string Language { get; set; }

        [XmlElement("bpm")]
        public string BPM { get; set; }

        [XmlElement("composer")]
        public string Composer { get; set; }

        [XmlElement("mb-recording-id")]
        public string MBRecordingID { get; set; }

        [XmlElement("mb-artist-id")]
        public string MBArtistID { get; set; }

        [XmlElement("custom1")]
        public string Custom1 { get; set; }

        [XmlElement("custom2")]
        public string Custom2 { get; set; }

        [XmlElement("custom3")]
        public string Custom3 { get; set; }

        [XmlElement("custom4")]
        public string Custom4 { get; set; }

        [XmlElement("custom5")]
        public string Custom5 { get; set; }


        /// <summary>
        /// Both fill methods dereference Lyrics.Text, so this must stay non-null when they run,
        /// including after a caller uses the Lyrics setter.
        /// </summary>
        private CDATA lyrics;
        [XmlElement("lyrics", Type = typeof(CDATA))]
        public CDATA Lyrics
        {
            get { return lyrics; }
            set { lyrics = value; }
        }

        [XmlElement("lyricist")]
        public string Lyricist { get; set; }

        [XmlElement("produced")]
        public string Produced { get; set; }

        [XmlElement("isrc")]
        public string ISRC { get; set; }

        [XmlElement("copyright")]
        public string Copyright { get; set; }

        [XmlElement("studio")]
        public string Studio { get; set; }

        [XmlElement("album-subtitle")]
        public string AlbumSubtitle { get; set; }

        [XmlElement("part-of-series")]
        public string PartOfSeries { get; set; }


        private List<InvolvedPersonItem> mclList;
        /// <summary>
        /// Serializes as a "musicians" element wrapping one "musician" element per entry.
        /// </summary>
        [XmlArray("musicians")]
        [XmlArrayItem("musician", typeof(InvolvedPersonItem))]
        public List<InvolvedPersonItem> Musicians
        {
            get { return mclList; }
            set { mclList = value; }
        }

        private List<InvolvedPersonItem> iplList;
        /// <summary>
        /// Serializes as an "involvedpersons" element wrapping one "involvedperson" element per
        /// entry.
        /// </summary>
        [XmlArrayItem("involvedperson", typeof(InvolvedPersonItem))]
        [XmlArray("involvedpersons")]
        public List<InvolvedPersonItem> InvolvedPersons
        {
            get { return iplList; }
            set { iplList = value; }
        }

        /// <summary>
        /// Copies every field unconditionally, so null, empty or zero values in src replace
        /// whatever this instance held. The MusicBrainz IDs map across differently named members:
        /// ArtistMBID to MBArtistID and RecordingMBID to MBRecordingID.
        /// </summary>
        public void CreateFromTrackInformation(TrackInformation src)
        {
            Album = src.Album;
            AlbumArtist = src.AlbumArtist;
            Artist = src.Artist;
            BPM = src.BPM;
            Comment = src.Comment;
            Composer = src.Composer;
            CurrentCD = src.CurrentCD;
            CurrentTrack = src.CurrentTrack;
            Duration = src.Duration;
            Genre = src.Genre;
            Language = src.Language;
            // Copies only the text into this instance's own lyrics object, so the two records do
            // not share one lyrics object.
            Lyrics.Text = src.Lyrics.Text;
            Media = src.Media;
            Publisher = src.Publisher;
            ReleaseDate = src.ReleaseDate;
            ReleaseYear = src.ReleaseYear;
            Remix = src.Remix;
            SortArtist = src.SortArtist;
            SortTitle = src.SortTitle;
            Subtitle = src.Subtitle;
            Title = src.Title;
            TotalCDs = src.TotalCDs;
            TotalTracks = src.TotalTracks;
            MBArtistID = src.ArtistMBID;
            MBRecordingID = src.RecordingMBID;
            Custom1 = src.Custom1;
            Custom2 = src.Custom2;
            Custom3 = src.Custom3;
            Custom4 = src.Custom4;
            Custom5 = src.Custom5;

            Lyricist = src.Lyricist;
            Produced = src.Produced;
            ISRC = src.ISRC;
            Copyright = src.Copyright;
            Studio = src.Studio;
            AlbumSubtitle = src.AlbumSubtitle;
            PartOfSeries = src.PartOfSeries;

            // Clearing first makes the result hold exactly src's musicians. Each entry is rebuilt
            // from its Role and Name, so this list does not share item objects with src.
            Musicians.Clear();
            foreach (Lornevik.APIs.APIBase.Audio.Relations.InvolvedPersonItem musician in src.Musicians)
            {
                InvolvedPersonItem mc_item = new InvolvedPersonItem(musician.Role, musician.Name);
                Musicians.Add(mc_item);
            }

            InvolvedPersons.Clear();
            foreach (Lornevik.APIs.APIBase.Audio.Relations.InvolvedPersonItem ip in src.InvolvedPersons)
            {
                InvolvedPersonItem ip_item = new InvolvedPersonItem(ip.Role, ip.Name);
                InvolvedPersons.Add(ip_item);
            }
        }

        /// <summary>
        /// Matches on both Name and Role after ToLower, so a Name of "ABC" with Role "Guitar"
        /// matches "abc" with "GUITAR", but the same name with Role "Bass" does not. A null Name or
        /// Role on either side throws when ToLower is called.
        /// </summary>
        private bool MusicianExists(Lornevik.APIs.APIBase.Audio.Relations.InvolvedPersonItem src)
        {
            foreach (InvolvedPersonItem musician in mclList)
            {
                if ((musician.Name.ToLower() == src.Name.ToLower()) &&
                    (musician.Role.ToLower() == src.Role.ToLower()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same case-insensitive Name-and-Role test as MusicianExists, but checked against the
        /// involved-persons list.
        /// </summary>
        private bool InvolvedPersonExists(Lornevik.APIs.APIBase.Audio.Relations.InvolvedPersonItem src)
        {
            foreach (InvolvedPersonItem musician in iplList)
            {
                if ((musician.Name.ToLower() == src.Name.ToLower()) &&
                    (musician.Role.ToLower() == src.Role.ToLower()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fill-only merge: a value already present here is never replaced, so after several merges
        /// the first non-empty value for each field is kept.
        /// </summary>
        public void MergeWithTrackInformation(TrackInformation src)
        {
            // only overwrite existing data if _we_ are empty
            if (String.IsNullOrEmpty(Album)) Album = src.Album;
            if (String.IsNullOrEmpty(AlbumArtist)) AlbumArtist = src.AlbumArtist;
            if (String.IsNullOrEmpty(Artist)) Artist = src.Artist;
            if (String.IsNullOrEmpty(BPM)) BPM = src.BPM;
            if (String.IsNullOrEmpty(Comment)) Comment = src.Comment;
            if (String.IsNullOrEmpty(Composer)) Composer = src.Composer;
            // Numeric fields count zero or negative as missing. For example, CurrentCD 0 with
            // src.CurrentCD 2 becomes 2, while CurrentCD 1 stays 1 whatever src holds.
            if (CurrentCD <= 0) CurrentCD = src.CurrentCD;
            if (CurrentTrack <= 0) CurrentTrack = src.CurrentTrack;
            if (Duration <= 0) Duration = src.Duration;
            if (String.IsNullOrEmpty(Genre)) Genre = src.Genre;
            if (String.IsNullOrEmpty(Language)) Language = src.Language;
            // Lyrics are tested through their Text, so an allocated but empty lyrics object still
            // takes the source text.
            if (String.IsNullOrEmpty(Lyrics.Text)) Lyrics.Text = src.Lyrics.Text;
            if (String.IsNullOrEmpty(Media)) Media = src.Media;
            if (String.IsNullOrEmpty(Publisher)) Publisher = src.Publisher;
            if (String.IsNullOrEmpty(ReleaseDate)) ReleaseDate = src.ReleaseDate;
            if (ReleaseYear <= 0) ReleaseYear = src.ReleaseYear;
            if (String.IsNullOrEmpty(Remix)) Remix = src.Remix;
            if (String.IsNullOrEmpty(SortArtist)) SortArtist = src.SortArtist;
            if (String.IsNullOrEmpty(SortTitle)) SortTitle = src.SortTitle;
            if (String.IsNullOrEmpty(Subtitle)) Subtitle = src.Subtitle;
            if (String.IsNullOrEmpty(Title)) Title = src.Title;
            if (TotalCDs <= 0) TotalCDs = src.TotalCDs;
            if (String.IsNullOrEmpty(TotalTracks)) TotalTracks = src.TotalTracks;
            // Uses the same cross-named source members as CreateFromTrackInformation:
            // RecordingMBID fills MBRecordingID and ArtistMBID fills MBArtistID.
            if (String.IsNullOrEmpty(MBRecordingID)) MBRecordingID = src.RecordingMBID;
            if (String.IsNullOrEmpty(MBArtistID)) MBArtistID = src.ArtistMBID;
            if (String.IsNullOrEmpty(Custom1)) Custom1 = src.Custom1;
            if (String.IsNullOrEmpty(Custom2)) Custom2 = src.Custom2;
            if (String.IsNullOrEmpty(Custom3)) Custom3 = src.Custom3;
            if (String.IsNullOrEmpty(Custom4)) Custom4 = src.Custom4;
            if (String.IsNullOrEmpty(Custom5)) Custom5 = src.Custom5;

            if (String.IsNullOrEmpty(Lyricist)) Lyricist = src.Lyricist;
            if (String.IsNullOrEmpty(Produced)) Produced = src.Produced;
            if (String.IsNullOrEmpty(ISRC)) ISRC = src.ISRC;
            if (String.IsNullOrEmpty(Copyright)) Copyright = src.Copyright;
            if (String.IsNullOrEmpty(Studio)) Studio = src.Studio;
            if (String.IsNullOrEmpty(AlbumSubtitle)) AlbumSubtitle = src.AlbumSubtitle;
            if (String.IsNullOrEmpty(PartOfSeries)) PartOfSeries = src.PartOfSeries;

            // Each new musician is added to mclList before the next one is checked, so a duplicate
            // inside src itself is also skipped. For example, src holding "ABC/Guitar" twice adds
            // only one entry.
            foreach (Lornevik.APIs.APIBase.Audio.Relations.InvolvedPersonItem musician in src.Musicians)
            {
                if (MusicianExists(musician) == false)
                {
                    InvolvedPersonItem mc_item = new InvolvedPersonItem(musician.Role, musician.Name);
                    mclList.Add(mc_item);
                }
            }

            // Same append-if-absent rule as the musicians loop, applied to involved persons via
            // InvolvedPersonExists.
            foreach (Lornevik.APIs.APIBase.Audio.Relations.InvolvedPersonItem ip in src.InvolvedPersons)
            {
                if (InvolvedPersonExists(ip) == false)
                {
                    InvolvedPersonItem ip_item = new InvolvedPersonItem(ip.Role, ip.Name);
                    iplList.Add(ip_item);
                }
            }
        }
    }
    #endregion
}
