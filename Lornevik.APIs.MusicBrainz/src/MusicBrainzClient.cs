/*
 * Queries the MusicBrainz XML web service and turns its replies into the shared audio model types.
 * It covers album-name search, release and artist lookups by MBID, and track, recording and
 * release lookups by PUID or recording ID. Each public method fills one of the URL templates with
 * its argument, loads the reply synchronously with XDocument.Load and walks it with LINQ to XML
 * under the mmd-2.0 namespace. The PUID methods build on each other: the artist lookup by PUID
 * resolves a recording ID first, and the TrackInformation and artist-ID variants reuse the MBTrack
 * lookup. Both artist lookups share one parser, which maps country codes through a dictionary
 * filled in the constructor and URL relation types through a helper. The album search may open a
 * modal selection form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using System.Xml.Linq;
using Lornevik.APIs.APIBase.Audio;
using Lornevik.APIs.APIBase.Audio.Relations;
using Lornevik.APIs.APIBase.Forms;
using Lornevik.APIs.APIBase.Helpers;
using Lornevik.APIs.APIBase.URL;

namespace Lornevik.APIs.MusicBrainz
{
    /// <summary>
    /// The only instance state is the country-code dictionary, which the constructor fills and
    /// later code only reads, so each public call is an independent request to the web service
    /// built from the constants below.
    /// </summary>
    public class MusicBrainzClient
    {
        /// <summary>
        /// Default element namespace of every reply. Element names must be combined with it, as in
        /// ns + "title", or Element finds nothing and returns null. Attributes such as id, type and
        /// count are unqualified and are read by their plain names.
        /// </summary>
        private const string MB_NAMESPACE = @"http://musicbrainz.org/ns/mmd-2.0#";
        /// <summary>
        /// Namespace of the score attribute on search results, read only by the album-name search.
        /// </summary>
        private const string MB_EXT_NAMESPACE = @"http://musicbrainz.org/ns/ext#-2.0";

        /// <summary>
        /// Bare PUID lookup used by GetRecodingIDByPUID; the {0} slot takes the PUID exactly as
        /// passed, without URL encoding.
        /// </summary>
        private const string MB_PUID_URL = @"http://musicbrainz.org/ws/2/puid/{0}";
        /// <summary>
        /// Artist browse by recording ID. The reply wraps artists in an artist-list element, which
        /// is the first branch parseMBArtistResult checks for.
        /// </summary>
        private const string MB_GET_ARTIST_BY_RECORDING = @"http://musicbrainz.org/ws/2/artist?recording={0}&inc=url-rels+artist-rels+aliases";
        
        /// <summary>
        /// PUID lookup that also returns artists and releases for each recording. The releases-list
        /// and MBTrack lookups both use it and read the artist-credit and release-list elements
        /// this inc list adds.
        /// </summary>
        private const string MB_TRACK_BY_PUID = @"http://www.musicbrainz.org/ws/2/puid/{0}?inc=artists+releases";

        /// <summary>
        /// Release lookup whose inc list supplies the recordings, URL relations and artist credits
        /// that GetAlbumInformationByMBID reads.
        /// </summary>
        private const string MB_RELEASE_BY_MBID_URL = @"http://musicbrainz.org/ws/2/release/{0}?inc=recordings+url-rels+artist-credits";
        /// <summary>
        /// Direct artist lookup; its reply holds one artist directly under metadata, the second
        /// branch of parseMBArtistResult.
        /// </summary>
        private const string MB_ARTIST_BY_MBID_URL = @"http://musicbrainz.org/ws/2/artist/{0}?inc=url-rels+artist-rels";

        /// <summary>
        /// Release search by name; {0} takes the URL-encoded album name, and each result carries a
        /// relevance score in the ext namespace.
        /// </summary>
        private const string MB_RELEASE_ID_BY_NAME_SEARCH = @"http://www.musicbrainz.org/ws/2/release/?query=release:{0}";

        /// <summary>
        /// Recording lookup with ISRCs and artists, used by GetTrackInfoByID.
        /// </summary>
        private const string MB_GET_TRACK_DETAILS_BY_ID = @"http://musicbrainz.org/ws/2/recording/{0}?inc=isrcs+artists";

        /// <summary>
        /// Maps two-letter country codes, as found in an artist's country element, to display
        /// names. The constructor fills it and parseMBArtistResult reads it.
        /// </summary>
        private Dictionary<string, string> langDict = new Dictionary<string, string>();

        /// <summary>
        /// Each instance builds its own copy of the country table here, before any lookup can run.
        /// </summary>
        public MusicBrainzClient()
        {
            populateLanguageDictionary();
        }

        /// <summary>
        /// Returns the release MBID, or an empty string when nothing qualifies or the user cancels;
        /// artistMBID is always assigned, empty in those same cases. Unless noDialogs is set it may
        /// show a modal form, so it must run where a Windows Forms dialog can be shown.
        /// </summary>
        public string GetReleaseIDByAlbumName(MusicBrainzInputClass inpData, out string artistMBID, bool noDialogs = false)
        {
            // Assigned first so that every return path, including a reply with no release-list,
            // leaves the out parameter set to an empty string.
            artistMBID = string.Empty;
            string mbRelID = string.Empty;

            // Exclamation marks are stripped before the text is put into the search query, then
            // the rest is encoded as a query string value, "&" and "#" included.
            string query = inpData.AlbumName.Replace("!", "");
            query = HttpUtility.UrlEncode(query);
            // Example: the album name Hello! Goodbye & Co loses its exclamation mark and is
            // encoded as Hello+Goodbye+%26+Co before it fills the template.
            string SearchURL = string.Format(MB_RELEASE_ID_BY_NAME_SEARCH, query);

            XNamespace ns = MB_NAMESPACE;
            XNamespace extns = MB_EXT_NAMESPACE;

            // Blocks until the search reply is downloaded and parsed. No handler surrounds this
            // call, so request and XML errors reach the caller.
            var mbidDoc = XDocument.Load(SearchURL);

            // Without a release-list element no matching runs at all, and the method returns the
            // empty release ID set above.
            if (mbidDoc.Element(ns + @"metadata").Element(ns + @"release-list") != null)
            {
                // Deferred query: the score filter and the projection run again on every
                // enumeration below. Only releases scoring 65 or more pass, so one scored 64 is
                // dropped before any track check. Missing title, artist-credit, medium-list or
                // date elements become empty strings, and only the first name-credit's artist
                // supplies the artist name and ID.
                var releasesLst = from release in mbidDoc.Element(ns + @"metadata").Element(ns + @"release-list").Elements(ns + @"release")
                                  where int.Parse(release.Attribute(extns + "score").Value) >= 65
                                  select new
                                             {
                                                 score = release.Attribute(extns + "score").Value,
                                                 mbid = release.Attribute("id").Value,
                                                 title = (release.Element(ns + @"title") == null) ? "" : release.Element(ns + @"title").Value,
                                                 artist = (release.Element(ns + @"artist-credit") == null) ? "" : release.Element(ns + @"artist-credit").Elements(ns + @"name-credit").First().Element(ns + @"artist").Element(ns + @"name").Value,
                                                 artistID = (release.Element(ns + @"artist-credit") == null) ? "" : release.Element(ns + @"artist-credit").Elements(ns + @"name-credit").First().Element(ns + @"artist").Attribute("id").Value,
                                                 cds = (release.Element(ns + @"medium-list") == null) ? "" : release.Element(ns + @"medium-list").Attribute("count").Value,
                                                 tracks = (release.Element(ns + @"medium-list") == null) ? "" : release.Element(ns + @"medium-list").Element(ns + @"track-count").Value,
                                                 year = (release.Element(ns + @"date") == null) ? "" : release.Element(ns + @"date").Value
                                             };

                // Candidates are kept in acceptance order; this order is what the selection form
                // shows and the index space its result refers to.
                List<MusicBrainzReleaseUI> candidates = new List<MusicBrainzReleaseUI>();

                foreach (var item in releasesLst)
                {
                    // An exception while building one candidate is swallowed, so that release is
                    // skipped and the loop goes on with the next.
                    try
                    {
                        bool useIt = false;

                        // First pass: a release qualifies only when the caller gave a positive
                        // track count and the release's track-count equals it. With TotalTracks 0
                        // this pass adds nothing. Example: input 12, a release with score 70 and
                        // 12 tracks is taken, one with 13 tracks is not.
                        if (inpData.TotalTracks > 0)
                        {
                            int mbTotalTracks = -1;
                            // TryParse writes 0 when it fails, replacing the -1 start value, so an
                            // empty tracks string could only match an input of 0, which the check
                            // above already rules out.
                            int.TryParse(item.tracks, out mbTotalTracks);

                            useIt = (mbTotalTracks == inpData.TotalTracks);
                        }

                        if (useIt)
                        {
                            // Candidates keep the reply's text values, so CDs, Tracks and Year
                            // reach the form unparsed; Year is the date as given, for example a
                            // full date such as 2004-05-17 or just a year.
                            MusicBrainzReleaseUI tempitem = new MusicBrainzReleaseUI();
                            tempitem.CDs = item.cds;
                            tempitem.Title = item.title;
                            tempitem.Tracks = item.tracks;
                            tempitem.Year = item.year;
                            tempitem.MBID = item.mbid;
                            tempitem.Artist = item.artist;
                            tempitem.ArtistID = item.artistID;
                            candidates.Add(tempitem);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // The query is enumerated again here, so the search document is re-projected; a
                // release the first pass already took is not offered again.
                foreach (var item in releasesLst)
                {
                    // Second pass: a score of exactly 100, compared as text, qualifies. When a
                    // track count was given it must still match, and such a release already passed
                    // the first pass; so when TotalTracks is 0 or less, this pass is the one that
                    // adds all score-100 releases.
                    bool useIt = item.score == "100";

                    if (useIt && inpData.TotalTracks > 0)
                    {
                        int mbTotalTracks = -1;
                        int.TryParse(item.tracks, out mbTotalTracks);

                        useIt = (mbTotalTracks == inpData.TotalTracks);
                    }

                    if (useIt && !candidates.Any(taken => taken.MBID == item.mbid))
                    {
                        MusicBrainzReleaseUI tempitem = new MusicBrainzReleaseUI();
                        tempitem.CDs = item.cds;
                        tempitem.Title = item.title;
                        tempitem.Tracks = item.tracks;
                        tempitem.Year = item.year;
                        tempitem.MBID = item.mbid;
                        tempitem.Artist = item.artist;
                        tempitem.ArtistID = item.artistID;
                        candidates.Add(tempitem);
                    }
                }

                // Fallback when the track count filtered everything out: every release scored 100
                // is offered whatever its track count. Example: input 12 tracks and a single
                // score-100 release with 11 tracks; both passes above reject it and it is taken
                // here.
                if (candidates.Count == 0)
                {
                    foreach (var item in releasesLst)
                    {
                        bool useIt = item.score == "100";

                        if (useIt)
                        {
                            MusicBrainzReleaseUI tempitem = new MusicBrainzReleaseUI();
                            tempitem.CDs = item.cds;
                            tempitem.Title = item.title;
                            tempitem.Tracks = item.tracks;
                            tempitem.Year = item.year;
                            tempitem.MBID = item.mbid;
                            tempitem.Artist = item.artist;
                            tempitem.ArtistID = item.artistID;
                            candidates.Add(tempitem);
                        }
                    }
                }

                // Zero candidates yields empty IDs, one is taken without asking, and two or more
                // open a modal dialog so the user picks the release; with noDialogs they count as
                // no match.
                switch (candidates.Count)
                {
                    case 0:
                        {
                            artistMBID = string.Empty;
                            mbRelID = string.Empty;
                            break;
                        }
                    case 1:
                        {
                            // With exactly one candidate no dialog is shown, even when noDialogs
                            // is false, and the user is never asked.
                            artistMBID = candidates[0].ArtistID;
                            mbRelID = candidates[0].MBID;
                            break;
                        }
                    default:
                        {
                            // -1 means no selection; it stays so when noDialogs is set or when the
                            // dialog is closed with any result other than OK.
                            int selectedIDX = -1;
                            if (!noDialogs)
                            {
                                // ShowDialog is modal and blocks the calling thread until the user
                                // closes the form.
                                SelectReleaseForm srf = new SelectReleaseForm();
                                srf.populate(candidates);

                                if (srf.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                {
                                    selectedIDX = srf.selectedIndex();
                                }
                            }

                            if (selectedIDX == -1)
                            {
                                artistMBID = string.Empty;
                                mbRelID = string.Empty;
                            }
                            else
                            {
                                // selectedIndex() must return a valid index into candidates, because
                                // the list shown by populate is the same list indexed here.
                                artistMBID = candidates[selectedIDX].ArtistID;
                                mbRelID = candidates[selectedIDX].MBID;
                            }
                            break;
                        }
                }

            }

            // Both IDs come from the same candidate, so the artist ID returned through the out
            // parameter belongs to the returned release.
            return mbRelID;
        }

        /// <summary>
        /// Fills the artist lookup URL with the MBID, unencoded, and leaves all reading of the
        /// reply to parseMBArtistResult.
        /// </summary>
        public ArtistInformation GetArtistInformationByMBID(string artistMBID)
        {
            string artistURL = string.Format(MB_ARTIST_BY_MBID_URL, artistMBID);

            return parseMBArtistResult(artistURL);
        }

        /// <summary>
        /// Loads one release and flattens it into an AlbumInformation holding the release ID, ASIN,
        /// Discogs link, title and one TrackInformation per track across all media.
        /// </summary>
        public AlbumInformation GetAlbumInformationByMBID(string releaseMBID)
        {
            string urlInput = string.Format(MB_RELEASE_BY_MBID_URL, releaseMBID);

            string theASIN = string.Empty;

            XNamespace ns = MB_NAMESPACE;

            var releaseDoc = XDocument.Load(urlInput);

            AlbumInformation albInfo = new AlbumInformation();
            // IsEmpty becomes false as soon as the reply has loaded, even when fields read below
            // stay at their defaults.
            albInfo.IsEmpty = false;

            // Precondition: the reply has a release element under metadata; only its id attribute
            // is treated as optional here.
            if (releaseDoc.Element(ns + "metadata").Element(ns + "release").Attribute("id") != null)
            {
                albInfo.MusicBrainzReleaseID = releaseDoc.Element(ns + "metadata").Element(ns + "release").Attribute("id").Value;
            }

            // A missing asin element yields an empty ASIN rather than null.
            if (releaseDoc.Element(ns + "metadata").Element(ns + "release").Element(ns + "asin") != null)
            {
                theASIN = releaseDoc.Element(ns + "metadata").Element(ns + "release").Element(ns + "asin").Value;
            }
            else
            {
                theASIN = string.Empty;
            }

            albInfo.ASIN = theASIN;

            /* get RelationList */
            var urlRelationLists = from relart in releaseDoc.Element(ns + @"metadata").Element(ns + @"release").Elements(ns + "relation-list")
                     where relart.Attribute("target-type").Value == "url"
                     select new
                                {
                                    urls = from rel in relart.Elements(ns + "relation")
                                           select new
                                                      {
                                                          urlsource = rel.Attribute("type").Value,
                                                          urltarget = rel.Element(ns + "target").Value
                                                      }
                                };

            // Starts empty, so a release with no Discogs relation reports an empty string rather
            // than null.
            albInfo.DiscogsURL = string.Empty;

            // The break leaves only the inner loop, so within each URL relation list the first
            // Discogs relation is taken, and a later list holding another one overwrites it.
            foreach (var it in urlRelationLists)
            {
                foreach (var urlRelation in it.urls)
                {
                    // Only the Discogs type is used for the album; other URL relation types are
                    // read and passed over.
                    if (this.GetUrlTypeByString(urlRelation.urlsource) == URLType.DISCOGS)
                    {
                        albInfo.DiscogsURL = urlRelation.urltarget;
                        break;
                    }
                }
            }

            /* get the track list */
            string albName = releaseDoc.Element(ns + "metadata").Element(ns + "release").Element(ns + "title").Value;
            // The count attribute of medium-list gives the number of discs; a non-numeric value
            // leaves nrCDs at 0 through TryParse.
            string nrCDsStr = releaseDoc.Element(ns + "metadata").Element(ns + "release").Element(ns + "medium-list").Attribute("count").Value;
            int nrCDs = 0;
            int.TryParse(nrCDsStr, out nrCDs);

            // Deferred query over media and their tracks in document order. Each track yields the
            // recording ID, title and length, plus the first name-credit's artist name, ID and
            // sort name, which become empty strings when the recording has no artist-credit.
            var media = from cd in releaseDoc.Element(ns + "metadata").Element(ns + "release").Element(ns + "medium-list").Elements(ns + "medium")
                                select new
                                           {
                                               currentCD = cd.Element(ns + "position").Value,
                                               totalTracksOnCurrentCD = cd.Element(ns + "track-list").Attribute("count").Value,
                                               trackList = from track in cd.Element(ns + "track-list").Elements(ns + "track")
                                                           select new
                                                                      {
                                                                          recordingid =
                                                                              track.Element(ns + "recording").Attribute(
                                                                                  "id").Value,
                                                                          title =
                                                                              track.Element(ns + "recording").Element(
                                                                                  ns + "title").Value,
                                                                          duration = track.Element(ns + "length").Value,
                                                                          artist =
                                                                              track.Element(ns + "recording").Element(
                                                                                  ns + "artist-credit") == null
                                                                                  ? ""
                                                                                  : track.Element(ns + "recording").Element
                                                                                        (ns + "artist-credit").Element(
                                                                                            ns + "name-credit").Element(
                                                                                                ns + "artist").Element(
                                                                                                    ns + "name").Value,

                                                                          artistid =
                                                                              track.Element(ns + "recording").Element(
                                                                                  ns + "artist-credit") == null
                                                                                  ? ""
                                                                                  : track.Element(ns + "recording").Element
                                                                                        (ns + "artist-credit").Element(
                                                                                            ns + "name-credit").Element(
                                                                                                ns + "artist").Attribute(
                                                                                                    "id").Value,

                                                                              artistsortname =
                                                                                track.Element(ns + "recording").Element(
                                                                                  ns + "artist-credit") == null
                                                                                  ? ""
                                                                                  : track.Element(ns + "recording").Element
                                                                                        (ns + "artist-credit").Element(
                                                                                            ns + "name-credit").Element(
                                                                                                ns + "artist").Element(
                                                                                                    ns + "sort-name").Value
                                                                      }
                               };

            // Title is the release title, repeated on each track as its Album field below.
            albInfo.IsEmpty = false;
            albInfo.Title = albName;

            // albTrack counts the tracks of each medium from 1, so on a two-disc release of 10 and
            // 12 tracks the second disc is numbered 1 to 12.
            int albTrack = 1;

            foreach (var cd in media)
            {
                albTrack = 1;
                foreach (var track in cd.trackList)
                {
                    TrackInformation trackInfo = new TrackInformation();

                    trackInfo.Album = albName;
                    trackInfo.CurrentTrack = albTrack;
                    // TotalTracks is the count for the current medium only, not the album, as
                    // CurrentTrack is.
                    trackInfo.TotalTracks = cd.trackList.Count().ToString();

                    int currentCD = 0;
                    // Disc number comes from the medium's position element; a non-numeric position
                    // leaves 0.
                    int.TryParse(cd.currentCD, out currentCD);

                    int duration = -1;
                    // Length is in milliseconds and integer division truncates to whole seconds:
                    // 215840 ms gives 215. A missing or non-numeric length makes TryParse store 0,
                    // so Duration is 0, not derived from the -1 start value.
                    int.TryParse(track.duration, out duration);
                    trackInfo.Duration = (duration / 1000);

                    trackInfo.Title = track.title;
                    trackInfo.Artist = track.artist;
                    trackInfo.SortArtist = track.artistsortname;
                    trackInfo.CurrentCD = currentCD;
                    // TotalCDs is the count attribute of medium-list, the same for every track,
                    // while CurrentCD varies per medium.
                    trackInfo.TotalCDs = nrCDs;
                    trackInfo.ArtistMBID = track.artistid;
                    trackInfo.RecordingMBID = track.recordingid;

                    // Tracks are appended in medium order and then track order, so position in
                    // TrackList follows disc and track.
                    albInfo.TrackList.Add(trackInfo);

                    albTrack++;
                }
            }

            return albInfo;
        }

        /// <summary>
        /// Returns the ID of the first recording listed for the PUID, or an empty string when the
        /// recording-list holds none.
        /// </summary>
        public string GetRecodingIDByPUID(string puid)
        {
            string ReqURL = string.Format(MB_PUID_URL, puid);

            XNamespace ns = MB_NAMESPACE;

            var puidDoc = XDocument.Load(ReqURL);

            var puidLst = from recording in puidDoc.Element(ns + "metadata").Element(ns + "puid").Element(ns + "recording-list").Elements(ns + "recording")
                          select new
                                     {
                                         id = recording.Attribute("id").Value,
                                         title = recording.Element(ns + "title").Value,
                                         duration = recording.Element(ns + "length").Value
                                     };

            string rec = string.Empty;
            // The loop ends after its first item, so the result is the first recording in document
            // order.
            foreach (var it in puidLst)
            {
                if (rec == string.Empty)
                {
                    rec = it.id;
                    break;
                }
            }

            return rec;
        }

        /// <summary>
        /// Browse by recording; the reply's artist-list is handled by the first branch of
        /// parseMBArtistResult, and only its first artist fills the scalar fields.
        /// </summary>
        public ArtistInformation GetArtistInformationByRecordingID(string recordingID)
        {
            string MB_GET_ARTIST_BY_RECORDING_URL = string.Format(MB_GET_ARTIST_BY_RECORDING, recordingID);

            return parseMBArtistResult(MB_GET_ARTIST_BY_RECORDING_URL);
        }

        /// <summary>
        /// Two requests in order: PUID to recording ID, then recording to artists. With no
        /// recording found, the second request is skipped and a newly constructed ArtistInformation
        /// is returned.
        /// </summary>
        public ArtistInformation GetArtistInformationByPUID(string puid)
        {
            ArtistInformation ai = new ArtistInformation();

            string rec = GetRecodingIDByPUID(puid);

            if (rec != string.Empty)
            {
                ai = GetArtistInformationByRecordingID(rec);
            }

            return ai;
        }

        /// <summary>
        /// Collects every release of every recording for the PUID into one flat list in document
        /// order. Nothing removes repeats, so a release linked to two recordings appears twice.
        /// </summary>
        public List<ReleaseMBID> GetReleasesListByPUID(string puid)
        {
            List<ReleaseMBID> theList = new List<ReleaseMBID>();

            string ReqURL = string.Format(MB_TRACK_BY_PUID, puid);

            XNamespace ns = MB_NAMESPACE;

            // Same request as GetTrackInfoByPUIDAsMBTrack; the included release-list of each
            // recording is what this method reads.
            var pidDoc = XDocument.Load(ReqURL);
            var RelationList = from track in pidDoc.Element(ns + "metadata").Element(ns + "puid").Element(ns + "recording-list").Elements(ns + "recording")
                               select new
                                          {
                                              trackid = track.Attribute("id").Value,
                                              title = track.Element(ns + "title").Value,
                                              relLst = track.Element(ns + "release-list").Elements(ns + "release")
                                          };

            foreach (var item in RelationList)
            {
                var relLst = item.relLst;

                var release = from relItem in relLst
                              select new
                                         {
                                             id = relItem.Attribute("id").Value,
                                             title = relItem.Element(ns + "title").Value,
                                             releaseType = relItem.Element(ns + "status").Value
                                         };

                foreach (var it in release)
                {
                    ReleaseMBID rmb = new ReleaseMBID();
                    // Each entry carries the release MBID and title, with TrackOffset set to -1.
                    rmb.MBID = it.id;
                    rmb.Name = it.title;
                    rmb.TrackOffset = -1;

                    theList.Add(rmb);
                }
            }

            return theList;
        }

        /// <summary>
        /// Fills an MBTrack from the first recording for the PUID: artist, sort name, title, album,
        /// artist ID, duration in seconds and a release year from its official releases. Without a
        /// recording-list, or with an empty one, only Artist and Title are set, both to empty
        /// strings.
        /// </summary>
        public MBTrack GetTrackInfoByPUIDAsMBTrack(string puid)
        {
            MBTrack mbTrack = new MBTrack();

            string ReqURL = string.Format(MB_TRACK_BY_PUID, puid);

            XNamespace ns = MB_NAMESPACE;

            var trackDoc = XDocument.Load(ReqURL);

            if (trackDoc.Element(ns + "metadata").Element(ns + "puid").Element(ns + "recording-list") != null)
            {
                // Deferred query: a missing length becomes an empty string, and artist and album
                // come from the first name-credit and the first release of each recording.
                var recordingsList = from track in trackDoc.Element(ns + "metadata").Element(ns + "puid").Element(ns + "recording-list").Elements(ns + "recording")

                                     select new
                                                {
                                                    trackid = track.Attribute("id").Value,
                                                    title = track.Element(ns + "title").Value,
                                                    duration = ((string)track.Element(ns + "length") ?? ""),
                                                    artistid = track.Element(ns + "artist-credit").Element(ns + "name-credit").Element(ns + "artist").Attribute("id").Value,
                                                    artist = track.Element(ns + "artist-credit").Element(ns + "name-credit").Element(ns + "artist").Element(ns + "name").Value,
                                                    artistSort = track.Element(ns + "artist-credit").Element(ns + "name-credit").Element(ns + "artist").Element(ns + "sort-name").Value,
                                                    releaseid = track.Element(ns + "release-list").Element(ns + "release").Attribute("id").Value,
                                                    release = track.Element(ns + "release-list").Element(ns + "release").Element(ns + "title").Value ?? ""
                                                };

                // Count() and First() each run the query again; only the first recording's values
                // are used.
                if (recordingsList.Count() > 0)
                {
                    var individualTrackInfo = recordingsList.First();

                    mbTrack.Artist = individualTrackInfo.artist;
                    mbTrack.SortArtist = individualTrackInfo.artistSort;
                    mbTrack.Title = individualTrackInfo.title;
                    // Album is the title of the first release of the first recording in document
                    // order, whatever its status.
                    mbTrack.Album = individualTrackInfo.release;
                    mbTrack.ArtistID = individualTrackInfo.artistid;

                    int albumLengthMS = 0;

                    // An empty length string fails to parse, so the duration stays 0 seconds.
                    if (!int.TryParse(individualTrackInfo.duration, out albumLengthMS))
                    {
                        albumLengthMS = 0;
                    }

                    // Milliseconds to whole seconds, truncating: 1999 ms gives 1, 240000 ms gives
                    // 240.
                    mbTrack.Duration = albumLengthMS / 1000;

                    // Releases of the first recording only; each needs a status element, while a
                    // missing date becomes null.
                    var releases = from release in trackDoc.Element(ns + "metadata").Element(ns + "puid").Element(ns + "recording-list").Elements(ns + "recording").First().Element(ns + "release-list").Elements(ns + "release")
                                   select new
                                              {
                                                  status =
                                                      release.Element(ns + "status").Value,
                                                  releaseYear =
                                                      release.Element(ns + "date") == null
                                                          ? null
                                                          : release.Element(ns + "date").Value
                                              };


                    // No break: every official release with a usable date overwrites ReleaseYear,
                    // so the year of the last such release in document order is kept; one without
                    // a usable date leaves the year found so far.
                    foreach (var item in releases)
                    {
                        // Status is compared case-insensitively, and releases of any other status
                        // leave ReleaseYear unchanged.
                        if (item.status.ToLower() == "official")
                        {
                            int releaseYear = -1;
                            // Dates can be full or partial, so only the first four characters are
                            // parsed when the text is longer. Example: 1997-03-10 becomes 1997,
                            // 1997 stays as is, and null stays null and fails to parse.
                            string yearText = (item.releaseYear != null && item.releaseYear.Length > 4) ? item.releaseYear.Substring(0, 4) : item.releaseYear;
                            if (int.TryParse(yearText, out releaseYear))
                            {
                                mbTrack.ReleaseYear = releaseYear;
                            }
                            else if (mbTrack.ReleaseYear <= 0)
                            {
                                // A zero or negative year is normalised to 0 here, while a
                                // positive year found earlier is kept.
                                mbTrack.ReleaseYear = 0;
                            }
                        }
                    }
                }
                else
                {
                    mbTrack.Artist = string.Empty;
                    mbTrack.Title = string.Empty;
                }
            }
            else
            {
                mbTrack.Artist = string.Empty;
                mbTrack.Title = string.Empty;
            }

            return mbTrack;
        }

        /// <summary>
        /// Same lookup as GetTrackInfoByPUIDAsMBTrack, copied into the shared TrackInformation
        /// type. ArtistID is not carried over, and fields not set in the initializer keep their
        /// defaults.
        /// </summary>
        public TrackInformation GetTrackInfoByPUID(string puid)
        {
            MBTrack mbt = GetTrackInfoByPUIDAsMBTrack(puid);

            TrackInformation tinfo = new TrackInformation
                                         {
                                             Album = mbt.Album, 
                                             Artist = mbt.Artist, 
                                             Duration = mbt.Duration, 
                                             ReleaseYear = mbt.ReleaseYear, 
                                             SortArtist = mbt.SortArtist, 
                                             Title = mbt.Title
                                         };
            return tinfo;
        }

        /// <summary>
        /// Runs the full PUID track lookup and keeps only the artist ID; when no recording is
        /// found, the lookup never assigns ArtistID.
        /// </summary>
        public string GetArtistMBIDByPUID(string puid)
        {
            MBTrack mbt = this.GetTrackInfoByPUIDAsMBTrack(puid);
            return mbt.ArtistID;
        }

        /// <summary>
        /// Looks up one recording by its ID and fills title, duration in seconds and, when an
        /// artist-credit exists, the first credited artist's ID, name and sort name; without
        /// artist-credit those three fields are left unset.
        /// </summary>
        public MBTrack GetTrackInfoByID(string id)
        {
            MBTrack mbTrack = new MBTrack();

            string ReqURL = string.Format(MB_GET_TRACK_DETAILS_BY_ID, id);

            XNamespace ns = MB_NAMESPACE;

            var trackDoc = XDocument.Load(ReqURL);

            XElement recording = trackDoc.Element(ns + "metadata").Element(ns + "recording");
            mbTrack.Title = recording.Element(ns + "title").Value;
            int trackLengthMS = 0;
            // Casting a missing element gives null, turned into an empty string that fails to
            // parse, so Duration becomes 0. Example: 240000 ms gives 240.
            int.TryParse((string)recording.Element(ns + "length") ?? "", out trackLengthMS);
            mbTrack.Duration = trackLengthMS / 1000;
            if (recording.Element(ns + "artist-credit") != null)
            {
                // Only the first name-credit is read, so on a joint credit just the first artist
                // is kept.
                XElement artist = recording.Element(ns + "artist-credit").Element(ns + "name-credit").Element(ns + "artist");
                mbTrack.ArtistID = artist.Attribute("id").Value;
                mbTrack.Artist = artist.Element(ns + "name").Value;
                mbTrack.SortArtist = artist.Element(ns + "sort-name").Value;
            }

            if (trackDoc.Element(ns + "metadata").Element(ns + "recording").Element(ns + "isrc-list") != null)
            {
                var recordingsList = from track in trackDoc.Element(ns + "metadata").Element(ns + "recording").Element(ns + "isrc-list").Elements(ns + "isrc")
                                     select new
                                     {
                                         trackid = track.Attribute("id").Value
                                     };

                if (recordingsList.Count() > 0)
                {
                    var individualTrackInfo = recordingsList.First();

                }
            }

            return mbTrack;
        }

        #region parseMBArtistResult

        /// <summary>
        /// Loads an artist reply and fills ArtistInformation from its first artist: name, sort
        /// name, ID, country name, group flag, formed and disbanded years, band-member relations
        /// and URL relations. It accepts both reply shapes, a browse reply with artists inside an
        /// artist-list and a direct lookup with one artist under metadata.
        /// </summary>
        private ArtistInformation parseMBArtistResult(string theUrl)
        {
            ArtistInformation artInfo = new ArtistInformation();

            XNamespace ns = MB_NAMESPACE;

            // Synchronous download and parse; errors from the request or the XML reach the caller.
            var artistDoc = XDocument.Load(theUrl);
            IEnumerable<XElement> artistIDsLst = null;
            XElement artistIDsElem = null;

            // artistIDsLst holds all artists and artistIDsElem the first; the scalar fields read
            // below come only from that first artist, which is also the first item of the list.
            if (artistDoc.Element(ns + @"metadata").Element(ns + @"artist-list") != null)
            {
                artistIDsLst = artistDoc.Element(ns + @"metadata").Element(ns + @"artist-list").Elements(ns + @"artist");
                artistIDsElem = artistDoc.Element(ns + @"metadata").Element(ns + @"artist-list").Element(ns + @"artist");
            }
            else
            {
                artistIDsLst = artistDoc.Element(ns + @"metadata").Elements(ns + @"artist");
                artistIDsElem = artistDoc.Element(ns + @"metadata").Element(ns + @"artist");
            }

            // Name and sort name are set only when present, otherwise ArtistInformation keeps its
            // own defaults.
            if (artistIDsElem.Element(ns + @"name") != null)
            {
                artInfo.Name = artistIDsElem.Element(ns + @"name").Value;
            }

            if (artistIDsElem.Element(ns + @"sort-name") != null)
            {
                artInfo.SortName = artistIDsElem.Element(ns + @"sort-name").Value;
            }

            // Deferred projection over all artists: a missing type attribute or country element
            // becomes an empty string, which later gives IsGroup false and an empty Country.
            var artistIDlst = from artist in artistIDsLst
                              select new
                                         {
                                             id = artist.Attribute("id").Value,
                                             bandtype = ((artist.Attribute("type") == null) ? "" : artist.Attribute("type").Value),
                                             country = ((string)artist.Element(ns + @"country") ?? "")
                                         };

            // Empty unless the first artist's life-span carries begin or end, which makes the
            // matching year 0 below.
            string beginDate = "";
            string endDate = "";

            if (artistIDsElem.Element(ns + @"life-span") != null)
            {
                if (artistIDsElem.Element(ns + @"life-span").Element(ns + @"begin") != null)
                {
                    beginDate = artistIDsElem.Element(ns + @"life-span").Element(ns + @"begin").Value;
                }

                if (artistIDsElem.Element(ns + @"life-span").Element(ns + @"end") != null)
                {
                    endDate = artistIDsElem.Element(ns + @"life-span").Element(ns + @"end").Value;
                }
            }

            artInfo.IsEmpty = false;

            // Each First() call runs the projection again and yields the values of the first
            // artist in the list.
            if (artistIDlst.First() != null)
            {
                artInfo.MusicBrainzArtistID = artistIDlst.First().id;
                string artistCountry = artistIDlst.First().country;

                // Known two-letter codes become names, so DE gives Germany; an unknown or empty
                // code is stored as it came.
                if (langDict.ContainsKey(artistCountry))
                {
                    artInfo.Country = langDict[artistCountry];
                }
                else
                {
                    artInfo.Country = artistIDlst.First().country;
                }

                // Only a type of group, in any letter case, sets IsGroup; other types or no type
                // give false.
                if (artistIDlst.First().bandtype.ToLower() == "group")
                {
                    artInfo.IsGroup = true;
                }
                else
                {
                    artInfo.IsGroup = false;
                }

                int yearVal = 0;
                // Life-span dates may be partial, so only the first four characters are parsed.
                // Example: 1968-09 gives 1968, while an empty or unparsable date gives 0, as does
                // a missing end date for a still active artist.
                int.TryParse(beginDate.Length > 4 ? beginDate.Substring(0, 4) : beginDate, out yearVal);
                artInfo.FormedYear = yearVal;

                yearVal = 0;
                int.TryParse(endDate.Length > 4 ? endDate.Substring(0, 4) : endDate, out yearVal);
                artInfo.DisbandedYear = yearVal;
            }

            //get the relations
            var artistRelationLists = from relart in artistIDsElem.Elements(ns + "relation-list") // pentru toate <relation-list> -uri
                     where relart.Attribute("target-type").Value == "artist" // unde target-type="artist"
                     select new
                                {
                                    relations = (from rel in relart.Elements(ns + "relation") // pentru fiecare <relation> din <relation-list>
                                                 select new
                                                            {
                                                                reltype = rel.Attribute("type").Value, // se selecteaza atributul type
                                                                artistname = rel.Element(ns + "artist").Element(ns + "name").Value
                                                                // <artist>:<name>
                                                            })
                                };

            // Only relations of type member of band are kept, as BAND_MEMBER with the related
            // artist's name; every other artist relation type maps to UNKNOWN and is dropped by
            // the check below.
            foreach (var item in artistRelationLists)
            {
                foreach (var relit in item.relations)
                {
                    RelationItem itmRel = new RelationItem();
                    itmRel.ArtistName = relit.artistname;

                    if (relit.reltype == "member of band")
                    {
                        itmRel.RelationType = RelationType.BAND_MEMBER;
                    }
                    else
                    {
                        itmRel.RelationType = RelationType.UNKNOWN;
                    }

                    if (itmRel.RelationType != RelationType.UNKNOWN)
                        artInfo.RelationList.Add(itmRel);
                }
            }

            //get the url list
            var urlRelationLists = from relart in artistIDsElem.Elements(ns + "relation-list") // pentru toate <relation-list> -uri
                     where relart.Attribute("target-type").Value == "url"
                     select new
                                {
                                    urls = from rel in relart.Elements(ns + "relation") // pentru fiecare <relation> din <relation-list>
                                           select new
                                                      {
                                                          urlsource = rel.Attribute("type").Value,
                                                          urltarget = rel.Element(ns + "target").Value
                                                      }
                                };

            // Every URL relation is added in document order, including types GetUrlTypeByString
            // does not know, which arrive as UNKNOWN.
            foreach (var item in urlRelationLists)
            {
                foreach (var urlit in item.urls)
                {
                    // The target element's text is the link itself, and the relation's type string
                    // chooses its URLType.
                    URLItem itmURL = new URLItem(urlit.urltarget, GetUrlTypeByString(urlit.urlsource));
                    artInfo.URLList.Add(itmURL);
                }
            }

            return artInfo;
        }

        #endregion

        #region helper methods

        /// <summary>
        /// Maps a relation type string to URLType after lowering its case, so Discogs and DISCOGS
        /// both give DISCOGS; any string not listed, such as official site, gives UNKNOWN.
        /// </summary>
        private URLType GetUrlTypeByString(string urlSource)
        {
            switch (urlSource.ToLower())
            {
                case "allmusic":
                    return URLType.ALLMUSIC;

                case "wikipedia":
                    return URLType.WIKIPEDIA;

                case "lyrics":
                    return URLType.LYRICS;

                case "musicmoz":
                    return URLType.MUSICMOZ;

                case "bbc music page":
                    return URLType.BBCMUSIC;

                case "discogs":
                    return URLType.DISCOGS;

                case "social network":
                    return URLType.SOCIAL_NETWORK;

                case "imdb":
                    return URLType.IMDB;

                case "fanpage":
                    return URLType.FANPAGE;

                case "official homepage":
                    return URLType.HOMEPAGE;

                case "myspace":
                    return URLType.MYSPACE;

                case "youtube":
                    return URLType.YOUTUBE;

                default:
                    return URLType.UNKNOWN;
            }
        }

        /// <summary>
        /// Fills langDict with code-to-name pairs. Dictionary.Add throws on a repeated key, so
        /// adding a code already present would make the constructor throw. Entry order does not
        /// affect lookups, and codes missing from this table pass through as raw text in
        /// parseMBArtistResult.
        /// </summary>
        private void populateLanguageDictionary()
        {
            langDict.Add(@"BD", @"Bangladesh");
            langDict.Add(@"BE", @"Belgium");
            langDict.Add(@"BF", @"Burkina Faso");
            langDict.Add(@"BG", @"Bulgaria");
            langDict.Add(@"BB", @"Barbados");
            langDict.Add(@"WF", @"Wallis and Futuna Islands");
            langDict.Add(@"BM", @"Bermuda");
            langDict.Add(@"BN", @"Brunei Darussalam");
            langDict.Add(@"BO", @"Bolivia");
            langDict.Add(@"BH", @"Bahrain");
            langDict.Add(@"BI", @"Burundi");
            langDict.Add(@"BJ", @"Benin");
            langDict.Add(@"BT", @"Bhutan");
            langDict.Add(@"JM", @"Jamaica");
            langDict.Add(@"BV", @"Bouvet Island");
            langDict.Add(@"BW", @"Botswana");
            langDict.Add(@"WS", @"Samoa");
            langDict.Add(@"BR", @"Brazil");
            langDict.Add(@"BS", @"Bahamas");
            langDict.Add(@"BY", @"Belarus");
            langDict.Add(@"BZ", @"Belize");
            langDict.Add(@"RU", @"Russian Federation");
            langDict.Add(@"RW", @"Rwanda");
            langDict.Add(@"RE", @"Reunion");
            langDict.Add(@"TM", @"Turkmenistan");
            langDict.Add(@"TJ", @"Tajikistan");
            langDict.Add(@"RO", @"Romania");
            langDict.Add(@"TK", @"Tokelau");
            langDict.Add(@"GW", @"Guinea-Bissau");
            langDict.Add(@"GU", @"Guam");
            langDict.Add(@"GT", @"Guatemala");
            langDict.Add(@"GR", @"Greece");
            langDict.Add(@"GQ", @"Equatorial Guinea");
            langDict.Add(@"GP", @"Guadeloupe");
            langDict.Add(@"JP", @"Japan");
            langDict.Add(@"GY", @"Guyana");
            langDict.Add(@"GF", @"French Guiana");
            langDict.Add(@"GE", @"Georgia");
            langDict.Add(@"GD", @"Grenada");
            langDict.Add(@"GB", @"United Kingdom");
            langDict.Add(@"GA", @"Gabon");
            langDict.Add(@"SV", @"El Salvador");
            langDict.Add(@"GN", @"Guinea");
            langDict.Add(@"GM", @"Gambia");
            langDict.Add(@"GL", @"Greenland");
            langDict.Add(@"GI", @"Gibraltar");
            langDict.Add(@"GH", @"Ghana");
            langDict.Add(@"OM", @"Oman");
            langDict.Add(@"TN", @"Tunisia");
            langDict.Add(@"JO", @"Jordan");
            langDict.Add(@"HT", @"Haiti");
            langDict.Add(@"HU", @"Hungary");
            langDict.Add(@"HK", @"Hong Kong");
            langDict.Add(@"HN", @"Honduras");
            langDict.Add(@"HM", @"Heard and Mc Donald Islands");
            langDict.Add(@"VE", @"Venezuela");
            langDict.Add(@"PR", @"Puerto Rico");
            langDict.Add(@"PW", @"Palau");
            langDict.Add(@"PT", @"Portugal");
            langDict.Add(@"SJ", @"Svalbard and Jan Mayen Islands");
            langDict.Add(@"PY", @"Paraguay");
            langDict.Add(@"IQ", @"Iraq");
            langDict.Add(@"PA", @"Panama");
            langDict.Add(@"PF", @"French Polynesia");
            langDict.Add(@"PG", @"Papua New Guinea");
            langDict.Add(@"PE", @"Peru");
            langDict.Add(@"PK", @"Pakistan");
            langDict.Add(@"PH", @"Philippines");
            langDict.Add(@"PN", @"Pitcairn");
            langDict.Add(@"PL", @"Poland");
            langDict.Add(@"PM", @"St. Pierre and Miquelon");
            langDict.Add(@"ZM", @"Zambia");
            langDict.Add(@"EH", @"Western Sahara");
            langDict.Add(@"EE", @"Estonia");
            langDict.Add(@"EG", @"Egypt");
            langDict.Add(@"ZA", @"South Africa");
            langDict.Add(@"EC", @"Ecuador");
            langDict.Add(@"IT", @"Italy");
            langDict.Add(@"VN", @"Viet Nam");
            langDict.Add(@"SB", @"Solomon Islands");
            langDict.Add(@"ET", @"Ethiopia");
            langDict.Add(@"SO", @"Somalia");
            langDict.Add(@"ZW", @"Zimbabwe");
            langDict.Add(@"SA", @"Saudi Arabia");
            langDict.Add(@"ES", @"Spain");
            langDict.Add(@"ER", @"Eritrea");
            langDict.Add(@"MD", @"Moldova, Republic of");
            langDict.Add(@"MG", @"Madagascar");
            langDict.Add(@"MA", @"Morocco");
            langDict.Add(@"MC", @"Monaco");
            langDict.Add(@"UZ", @"Uzbekistan");
            langDict.Add(@"MM", @"Myanmar");
            langDict.Add(@"ML", @"Mali");
            langDict.Add(@"MO", @"Macau");
            langDict.Add(@"MN", @"Mongolia");
            langDict.Add(@"MH", @"Marshall Islands");
            langDict.Add(@"MK", @"Macedonia, The Former Yugoslav Republic of");
            langDict.Add(@"MU", @"Mauritius");
            langDict.Add(@"MT", @"Malta");
            langDict.Add(@"MW", @"Malawi");
            langDict.Add(@"MV", @"Maldives");
            langDict.Add(@"MQ", @"Martinique");
            langDict.Add(@"MP", @"Northern Mariana Islands");
            langDict.Add(@"MS", @"Montserrat");
            langDict.Add(@"MR", @"Mauritania");
            langDict.Add(@"UG", @"Uganda");
            langDict.Add(@"MY", @"Malaysia");
            langDict.Add(@"MX", @"Mexico");
            langDict.Add(@"IL", @"Israel");
            langDict.Add(@"FR", @"France");
            langDict.Add(@"IO", @"British Indian Ocean Territory");
            langDict.Add(@"SH", @"St. Helena");
            langDict.Add(@"FI", @"Finland");
            langDict.Add(@"FJ", @"Fiji");
            langDict.Add(@"FK", @"Falkland Islands (Malvinas)");
            langDict.Add(@"FM", @"Micronesia, Federated States of");
            langDict.Add(@"FO", @"Faroe Islands");
            langDict.Add(@"NI", @"Nicaragua");
            langDict.Add(@"NL", @"Netherlands");
            langDict.Add(@"NO", @"Norway");
            langDict.Add(@"NA", @"Namibia");
            langDict.Add(@"VU", @"Vanuatu");
            langDict.Add(@"NC", @"New Caledonia");
            langDict.Add(@"NE", @"Niger");
            langDict.Add(@"NF", @"Norfolk Island");
            langDict.Add(@"NG", @"Nigeria");
            langDict.Add(@"NZ", @"New Zealand");
            langDict.Add(@"ZR", @"Zaire");
            langDict.Add(@"NP", @"Nepal");
            langDict.Add(@"NR", @"Nauru");
            langDict.Add(@"NU", @"Niue");
            langDict.Add(@"CK", @"Cook Islands");
            langDict.Add(@"CI", @"Cote d'Ivoire");
            langDict.Add(@"CH", @"Switzerland");
            langDict.Add(@"CO", @"Colombia");
            langDict.Add(@"CN", @"China");
            langDict.Add(@"CM", @"Cameroon");
            langDict.Add(@"CL", @"Chile");
            langDict.Add(@"CC", @"Cocos (Keeling) Islands");
            langDict.Add(@"CA", @"Canada");
            langDict.Add(@"CG", @"Congo");
            langDict.Add(@"CF", @"Central African Republic");
            langDict.Add(@"CZ", @"Czech Republic");
            langDict.Add(@"CY", @"Cyprus");
            langDict.Add(@"CX", @"Christmas Island");
            langDict.Add(@"CR", @"Costa Rica");
            langDict.Add(@"CV", @"Cape Verde");
            langDict.Add(@"CU", @"Cuba");
            langDict.Add(@"SZ", @"Swaziland");
            langDict.Add(@"SY", @"Syrian Arab Republic");
            langDict.Add(@"KG", @"Kyrgyzstan");
            langDict.Add(@"KE", @"Kenya");
            langDict.Add(@"SR", @"Suriname");
            langDict.Add(@"KI", @"Kiribati");
            langDict.Add(@"KH", @"Cambodia");
            langDict.Add(@"KN", @"Saint Kitts and Nevis");
            langDict.Add(@"KM", @"Comoros");
            langDict.Add(@"ST", @"Sao Tome and Principe");
            langDict.Add(@"SI", @"Slovenia");
            langDict.Add(@"KW", @"Kuwait");
            langDict.Add(@"SN", @"Senegal");
            langDict.Add(@"SM", @"San Marino");
            langDict.Add(@"SL", @"Sierra Leone");
            langDict.Add(@"SC", @"Seychelles");
            langDict.Add(@"KZ", @"Kazakhstan");
            langDict.Add(@"KY", @"Cayman Islands");
            langDict.Add(@"SG", @"Singapore");
            langDict.Add(@"SE", @"Sweden");
            langDict.Add(@"SD", @"Sudan");
            langDict.Add(@"DO", @"Dominican Republic");
            langDict.Add(@"DM", @"Dominica");
            langDict.Add(@"DJ", @"Djibouti");
            langDict.Add(@"DK", @"Denmark");
            langDict.Add(@"VG", @"Virgin Islands (British)");
            langDict.Add(@"DE", @"Germany");
            langDict.Add(@"YE", @"Yemen");
            langDict.Add(@"DZ", @"Algeria");
            langDict.Add(@"US", @"United States");
            langDict.Add(@"UY", @"Uruguay");
            langDict.Add(@"YT", @"Mayotte");
            langDict.Add(@"UM", @"United States Minor Outlying Islands");
            langDict.Add(@"LB", @"Lebanon");
            langDict.Add(@"LC", @"Saint Lucia");
            langDict.Add(@"LA", @"Lao People's Democratic Republic");
            langDict.Add(@"TV", @"Tuvalu");
            langDict.Add(@"TW", @"Taiwan");
            langDict.Add(@"TT", @"Trinidad and Tobago");
            langDict.Add(@"TR", @"Turkey");
            langDict.Add(@"LK", @"Sri Lanka");
            langDict.Add(@"LI", @"Liechtenstein");
            langDict.Add(@"LV", @"Latvia");
            langDict.Add(@"TO", @"Tonga");
            langDict.Add(@"LT", @"Lithuania");
            langDict.Add(@"LU", @"Luxembourg");
            langDict.Add(@"LR", @"Liberia");
            langDict.Add(@"LS", @"Lesotho");
            langDict.Add(@"TH", @"Thailand");
            langDict.Add(@"TF", @"French Southern Territories");
            langDict.Add(@"TG", @"Togo");
            langDict.Add(@"TD", @"Chad");
            langDict.Add(@"TC", @"Turks and Caicos Islands");
            langDict.Add(@"LY", @"Libyan Arab Jamahiriya");
            langDict.Add(@"VA", @"Vatican City State (Holy See)");
            langDict.Add(@"VC", @"Saint Vincent and The Grenadines");
            langDict.Add(@"AE", @"United Arab Emirates");
            langDict.Add(@"AD", @"Andorra");
            langDict.Add(@"AG", @"Antigua and Barbuda");
            langDict.Add(@"AF", @"Afghanistan");
            langDict.Add(@"AI", @"Anguilla");
            langDict.Add(@"VI", @"Virgin Islands (U.S.)");
            langDict.Add(@"IS", @"Iceland");
            langDict.Add(@"IR", @"Iran (Islamic Republic of)");
            langDict.Add(@"AM", @"Armenia");
            langDict.Add(@"AL", @"Albania");
            langDict.Add(@"AO", @"Angola");
            langDict.Add(@"AN", @"Netherlands Antilles");
            langDict.Add(@"AQ", @"Antarctica");
            langDict.Add(@"AS", @"American Samoa");
            langDict.Add(@"AR", @"Argentina");
            langDict.Add(@"AU", @"Australia");
            langDict.Add(@"AT", @"Austria");
            langDict.Add(@"AW", @"Aruba");
            langDict.Add(@"IN", @"India");
            langDict.Add(@"TZ", @"Tanzania, United Republic of");
            langDict.Add(@"AZ", @"Azerbaijan");
            langDict.Add(@"IE", @"Ireland");
            langDict.Add(@"ID", @"Indonesia");
            langDict.Add(@"UA", @"Ukraine");
            langDict.Add(@"QA", @"Qatar");
            langDict.Add(@"MZ", @"Mozambique");
            langDict.Add(@"BA", @"Bosnia and Herzegovina");
            langDict.Add(@"CD", @"Congo, The Democratic Republic of the");
            langDict.Add(@"CS", @"Serbia and Montenegro");
            langDict.Add(@"HR", @"Croatia");
            langDict.Add(@"KP", @"Korea (North), Democratic People's Republic of");
            langDict.Add(@"KR", @"Korea (South), Republic of");
            langDict.Add(@"SK", @"Slovakia");
            // Entries from here on also cover codes that are not current countries, such as former
            // states, Europe, worldwide and unknown, so those codes get readable names too.
            langDict.Add(@"SU", @"Soviet Union (historical, 1922-1991)");
            langDict.Add(@"TL", @"East Timor");
            langDict.Add(@"XC", @"Czechoslovakia (historical, 1918-1992)");
            langDict.Add(@"XE", @"Europe");
            langDict.Add(@"XG", @"East Germany (historical, 1949-1990)");
            langDict.Add(@"XU", @"[Unknown Country]");
            langDict.Add(@"XW", @"[Worldwide]");
            langDict.Add(@"YU", @"Yugoslavia (historical, 1918-1992)");
        }

        #endregion
    }
}
