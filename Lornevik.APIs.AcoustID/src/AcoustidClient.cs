/*
 * Turns AcoustID fingerprint lookups into an AcoustID id, a majority artist MBID, filtered
 * MusicBrainz releases or one recording per fingerprint. Each public method sends input
 * fingerprints through Acoustid in list order and reads the XML reply through ParseXml, which
 * prohibits DTDs. The artist and release methods stop at the first fingerprint whose reply has
 * usable results. The recording method answers every fingerprint. Artists are chosen by counting
 * how many recordings inside a duration window name each artist id and taking the highest count.
 * The artist id is then looked up on MusicBrainz, and releases can be checked against Last.fm.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Lornevik.APIs.APIBase.Helpers;

namespace Lornevik.APIs.AcoustID
{
    public class AcoustIDClient
    {

        /// <summary>
        /// Half-width of the duration window in GetArtistMBIDFromFingerprint. For a duration of
        /// 240, recordings from 235 to 245 inclusive count. GetMBReleasesFromFingerprint uses 2
        /// instead.
        /// </summary>
        private const int THRESHOLD_VALUE = 5;
        /// <summary>
        /// MusicBrainz web service replies qualify their element names with this namespace, so
        /// verifyArtistId must combine it with each name or Element finds nothing.
        /// </summary>
        private const string MB_NAMESPACE = @"http://musicbrainz.org/ns/mmd-2.0#";

        /// <summary>
        /// Shared by both loaders: DtdProcessing.Prohibit makes the reader throw on a DOCTYPE
        /// declaration, and IgnoreWhitespace skips whitespace-only nodes.
        /// </summary>
        private static XmlReaderSettings CreateSafeReaderSettings()
        {
            return new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, IgnoreWhitespace = true };
        }

        /// <summary>
        /// The document is fully loaded before the reader is disposed. An empty or malformed string
        /// throws an XmlException, which callers treat as a failed lookup.
        /// </summary>
        private static XDocument ParseXml(string xml)
        {
            using (var reader = XmlReader.Create(new StringReader(xml), CreateSafeReaderSettings()))
            {
                return XDocument.Load(reader);
            }
        }

        /// <summary>
        /// Fetches and parses the URI through XmlReader, so network, HTTP and XML failures all
        /// surface as exceptions from this method.
        /// </summary>
        private static XDocument LoadXml(string uri)
        {
            using (var reader = XmlReader.Create(uri, CreateSafeReaderSettings()))
            {
                return XDocument.Load(reader);
            }
        }

        /// <summary>
        /// Uses only the first fingerprint and returns the id of the first result in the reply. It
        /// returns an empty string if the request throws (including when the first fingerprint
        /// cannot be indexed), if the reply does not parse, or if it has no result.
        /// </summary>
        public string GetAcoustIDFromFingerprint(MusicBrainzInputClass inputData)
        {
            string result;
            var acoustid = new Acoustid();
            try
            {
                result = acoustid.GetAcoustid(inputData.FingerPrints[0].Duration.ToString(), inputData.FingerPrints[0].Fingerprint, false);
            }
            catch (Exception)
            {
                return string.Empty;
            }
            // xdoc stays null when parsing fails, so the isError flag lets the check below
            // short-circuit before xdoc is dereferenced.
            XDocument xdoc = null;
            var isError = false;
            try
            {
                xdoc = ParseXml(result);
            }
            catch (Exception)
            {
                isError = true;
            }

            if (isError || xdoc.Element("response").Element("results").Element("result") == null) return string.Empty;

            return xdoc.Element("response").Element("results").Element("result").Element("id").Value;
        }

        /// <summary>
        /// Tries fingerprints in order until one yields an artist id, then confirms that id through
        /// verifyArtistId. Unlike GetAcoustIDFromFingerprint, an exception from the request is not
        /// caught here and reaches the caller.
        /// </summary>
        public string GetArtistMBIDFromFingerprint(MusicBrainzInputClass inputData)
        {
            string result = string.Empty;
            var acoustid = new Acoustid();

            // The loop ends as soon as result is non-empty. i is advanced by hand on every path,
            // and a path without i++ would repeat the same fingerprint forever.
            for (int i = 0; i < (inputData.FingerPrints.Count) && result == string.Empty; )
            {
                string acoustidData = acoustid.GetAcoustid(inputData.FingerPrints[i].Duration.ToString(), inputData.FingerPrints[i].Fingerprint, false);

                // Counts are kept per fingerprint, so votes from one reply never mix with another.
                var artistIds = new Dictionary<string, int>();

                var durationMin = inputData.FingerPrints[i].Duration - THRESHOLD_VALUE;
                var durationMax = inputData.FingerPrints[i].Duration + THRESHOLD_VALUE;

                XDocument xdoc = null;
                var isError = false;
                try
                {
                    xdoc = ParseXml(acoustidData);
                }
                catch (Exception)
                {
                    isError = true;
                }

                // A reply that fails to parse or has no result moves on to the next fingerprint.
                if (isError || xdoc.Element("response").Element("results").Element("result") == null)
                {
                    i++;
                    continue;
                }

                string result_id = xdoc.Element("response").Element("results").Element("result").Element("id").Value;

                // A result without a recordings element also moves on to the next fingerprint.
                if (xdoc.Element("response").Element("results").Element("result").Element("recordings") == null)
                {
                    i++;
                    continue;
                }

                // A recording known by its id alone, with no title or artists, is skipped.
                var recordings = from recording in xdoc.Element("response").Element("results").Element("result").Element("recordings").Elements("recording")
                                 where recording.Element("title") != null && recording.Element("artists") != null
                                 select new
                                 {
                                     // Only the first artist of each recording is read. A missing
                                     // duration becomes "0", which falls inside the window only
                                     // when the fingerprint duration is at most THRESHOLD_VALUE.
                                     title = recording.Element("title").Value,
                                     artist = recording.Element("artists").Element("artist").Element("name").Value,
                                     artistID = recording.Element("artists").Element("artist").Element("id").Value,
                                     releases = recording.Elements("releases").Elements("release"),
                                     duration = recording.Element("duration") == null ? "0" : recording.Element("duration").Value
                                 };
                // Each in-window recording adds one vote for its artist. For recordings by A, A
                // and B all inside the window, the counts become A=2 and B=1.
                foreach (var rec in recordings)
                {
                    int duration = 0;
                    // TryParse leaves 0 on failure, so a duration such as "12.5" is treated as 0.
                    int.TryParse(rec.duration, out duration);
                    if (duration >= durationMin && duration <= durationMax)
                    {
                        if (artistIds.ContainsKey(rec.artistID))
                            artistIds[rec.artistID] = artistIds[rec.artistID] + 1; //increment
                        else
                            artistIds.Add(rec.artistID, 1); //add new entry
                    }
                }

                // max_count starts below any possible count. With no votes, both loops do nothing,
                // result stays empty and the next fingerprint is tried.
                var max_count = -1;

                foreach (var arid in artistIds.Keys)
                {
                    if (artistIds[arid] > max_count) max_count = artistIds[arid];

                }

                // On a tie, the first key the dictionary enumerates wins; with A=2 and B=2, only
                // one of them is returned.
                foreach (var arid in artistIds.Keys)
                {
                    if (artistIds[arid] == max_count)
                    {
                        result = arid;
                        break;
                    }
                }
                i++;
            }
            // Runs even when no fingerprint produced an id; in that case verifyArtistId returns an
            // empty string without making a request.
            result = verifyArtistId(result);
            return result;
        }

        /// <summary>
        /// Finds the first fingerprint whose reply has results with recordings and picks the
        /// majority artist within ±2 of its duration. It then collects releases of that artist's
        /// recordings that pass the album-name, disc, track and year filters from inputData.
        /// MBArtistID receives the chosen artist id, or an empty string when no fingerprint had
        /// recordings.
        /// </summary>
        public List<AcoustIDRelease> GetMBReleasesFromFingerprint(MusicBrainzInputClass inputData, bool verifyLastFm, out string MBArtistID)
        {
            var index = 0;
            string data_id = string.Empty;
            string result = string.Empty;
            var acoustid = new Acoustid();
            string acoustidData = string.Empty;

            var artistIds = new Dictionary<string, int>();
            var releases = new List<AcoustIDRelease>();

            XDocument xdoc;
            bool isError=false;
            //Try till we get a result
            while (index < (inputData.FingerPrints.Count) && data_id == string.Empty)
            {
                acoustidData = acoustid.GetAcoustid(inputData.FingerPrints[index].Duration.ToString(), inputData.FingerPrints[index].Fingerprint, false);
                xdoc = null;
                isError = false;
                try
                {
                    xdoc = ParseXml(acoustidData);
                }
                catch (Exception)
                {
                    isError = true;
                }
                
                // The order of the conditions matters: isError is tested first, so a null xdoc is
                // never dereferenced.
                if (!isError && xdoc.Element("response").Element("results").Element("result") != null && xdoc.Element("response").Element("results").Element("result").Element("recordings") != null)
                {
                    data_id = "FOUND";
                }

                if (data_id == string.Empty) index++;
            }
            // No fingerprint produced recordings. The out parameter must be assigned before
            // returning the empty list.
            if (data_id == string.Empty)
            {
                MBArtistID = string.Empty;
                return releases;
            }
            data_id = string.Empty;

            // This window is narrower than THRESHOLD_VALUE; for a duration of 240, only recordings
            // from 238 to 242 vote.
            var durationMin = inputData.FingerPrints[index].Duration - 2;
            var durationMax = inputData.FingerPrints[index].Duration + 2;

            // Re-parses the reply of the successful fingerprint, since the search loop exits right
            // after storing it.
            var xDocument = ParseXml(acoustidData);

            var result_id = xDocument.Element("response").Element("results").Element("result").Element("id").Value;

            // A recording without a duration, title or artists is skipped; Convert.ToInt32 still
            // throws on a duration that is not a number.
            var recordings = from recording in xDocument.Element("response").Element("results").Element("result").Element("recordings").Elements("recording")
                             where recording.Element("duration") != null && recording.Element("title") != null && recording.Element("artists") != null
                             select new
                             {
                                 duration = Convert.ToInt32(recording.Element("duration").Value),
                                 title = recording.Element("title").Value,
                                 artist = recording.Element("artists").Element("artist").Element("name").Value,
                                 artistID = recording.Element("artists").Element("artist").Element("id").Value,
                                 releases = recording.Elements("releases").Elements("release")
                             };

            bool intendedItem;
            // recordings is a deferred query and is evaluated again at each later use
            // (FirstOrDefault, First and the release loop).
            foreach (var recording in recordings)
            {
                intendedItem = recording.duration >= durationMin && recording.duration <= durationMax;
                if (intendedItem)
                {
                    if (artistIds.ContainsKey(recording.artistID))
                        artistIds[recording.artistID] = artistIds[recording.artistID] + 1; //increment
                    else
                        artistIds.Add(recording.artistID, 1); //add new entry
                }
            }

            // Same majority pick as in GetArtistMBIDFromFingerprint; on a tie, the first key the
            // dictionary enumerates wins.
            var max_count = -1;

            foreach (var arid in artistIds.Keys)
            {
                if (artistIds[arid] > max_count) max_count = artistIds[arid];

            }

            foreach (var arid in artistIds.Keys)
            {
                if(artistIds[arid] == max_count)
                {
                    result = arid;
                    break;
                }
            }

            //if no artistId was found. just assume that the artist from the first recording is the right one.
            if (result.Trim() == string.Empty && recordings.FirstOrDefault() != null)
            {
                result = recordings.First().artistID;
            }

            // Set before release filtering, so the artist id is returned even when no release
            // passes the filters.
            MBArtistID = result;

            // Every recording by the chosen artist contributes releases, including recordings
            // whose duration lay outside the window.
            foreach (var recording in recordings)
            {
                if (recording.artistID == result)
                {
                    // All values stay strings. A release without a date gets an empty year, so any
                    // positive inputData.Year excludes it.
                    var recordingReleases = from relitem in recording.releases
                                   select new
                                   {
                                       title = relitem.Element("title").Value,
                                       id = relitem.Element("id").Value,
                                       cdCount = relitem.Element("medium_count").Value,
                                       trackCount = relitem.Element("track_count").Value,
                                       year = relitem.Element("date") == null ? "" : relitem.Element("date").Element("year").Value
                                   };
                    var releasesFound = false;
                    AcoustIDRelease newRelease;

                    // The album-name result is AND-ed with each filter whose input is positive;
                    // zero skips that filter. For example, with no album name, CDs=1,
                    // TotalTracks=0 and Year=2001, a release needs medium_count "1" and year
                    // "2001", and its track count is ignored.
                    bool soundexIsOk;

                    foreach (var release in recordingReleases)
                    {
                        soundexIsOk = false;
                        if (string.IsNullOrEmpty(inputData.AlbumName))
                        {
                            soundexIsOk = true;
                        }
                        else
                        {
                            // IsEqual accepts when at least three of the four Soundex code
                            // positions match, so titles with the same first letter and similar
                            // leading consonants pass.
                            soundexIsOk = Soundex.IsEqual(release.title, inputData.AlbumName);
                        }

                        if (inputData.CDs > 0)
                        {
                            // The comparison is textual: CDs=2 matches "2" but not "02".
                            soundexIsOk = soundexIsOk && (release.cdCount == inputData.CDs.ToString());
                        }

                        if (inputData.TotalTracks > 0)
                        {
                            soundexIsOk = soundexIsOk && (release.trackCount == inputData.TotalTracks.ToString());
                        }

                        if (inputData.Year > 0)
                        {
                            soundexIsOk = soundexIsOk && (release.year == inputData.Year.ToString());
                        }

                        if (soundexIsOk)
                        {
                            newRelease = new AcoustIDRelease();
                            newRelease.CDs = release.cdCount;
                            newRelease.MBID = release.id;
                            newRelease.Title = release.title;
                            newRelease.Tracks = release.trackCount;
                            newRelease.Year = release.year;

                            bool addItem = true;

                            // In this mode a release is kept only if the Last.fm album.getInfo URL
                            // for its MBID loads as XML without an exception. The loaded document
                            // is not inspected, and the duplicate check is not applied.
                            if (verifyLastFm)
                            {
                                try
                                {
                                    var releases_lfm = LoadXml(String.Format(@"http://ws.audioscrobbler.com/2.0/?method=album.getInfo&mbid={0}&api_key=YOUR_LASTFM_API_KEY", newRelease.MBID));
                                    addItem = true;
                                    // releasesFound is declared per recording, so after one
                                    // accepted release the loop moves on to the next recording.
                                    // Each recording then adds at most one release.
                                    releasesFound = true;
                                }
                                catch (Exception)
                                {
                                    addItem = false;
                                }

                            }
                            else
                            {
                                // Without Last.fm, a release whose disc count, title, track count
                                // and year are already in the list is skipped.
                                addItem = !ItemExistsInList(newRelease, releases);
                            }

                            if(addItem)
                            {
                                releases.Add(newRelease);
                            }

                            // The break leaves only this recording's release loop; other
                            // recordings by the same artist are still scanned.
                            if (releasesFound)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return releases;
        }

        /// <summary>
        /// A linear scan with exact, case-sensitive string equality on four fields. MBID is not
        /// compared, so two releases with different MBIDs but equal fields count as duplicates, and
        /// the first one is kept.
        /// </summary>
        private bool ItemExistsInList(AcoustIDRelease newItem, List<AcoustIDRelease> releases)
        {
            foreach (AcoustIDRelease release in releases)
            {
                if(newItem.CDs == release.CDs
                    && newItem.Title == release.Title
                    && newItem.Tracks == release.Tracks
                    && newItem.Year == release.Year)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Asks MusicBrainz for the artist and returns the id attribute of metadata/artist, or the
        /// input id when that element is absent. Null or empty input returns an empty string
        /// without a request. LoadXml exceptions are not caught here.
        /// </summary>
        private string verifyArtistId(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return string.Empty;
            }

            XNamespace mb = MB_NAMESPACE;

            var artist_url = string.Format(@"http://musicbrainz.org/ws/2/artist/{0}", id);

            var artist_xml = LoadXml(artist_url);
            if (artist_xml.Element(mb + "metadata").Element(mb + "artist") != null)
            {
                string result = artist_xml.Element(mb + "metadata").Element(mb + "artist").Attribute("id").Value;
                return result;
            }
            else
            {
                return id;
            }
        }

        /// <summary>
        /// Inclusive range: value2 within value plus or minus threshold.
        /// </summary>
        private bool isInRange(int value, int value2, int threshold)
        {
            // For value=240 and threshold=2, the range is 238 to 242: value2=242 returns true and
            // 243 returns false.
            var min = value - threshold;
            var max = value + threshold;

            if (value2 >= min && value2 <= max)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns exactly one entry per fingerprint, in input order, so positions line up with
        /// inputData.FingerPrints. A failed request, an unparsable reply or a reply with no result
        /// adds an empty AcoustIDRecording.
        /// </summary>
        public List<AcoustIDRecording> GetRecordingFromFingerprint(MusicBrainzInputClass inputData) {
            var acoustdatas = new List<AcoustIDRecording>();
            
            foreach (var fingerprint in inputData.FingerPrints) {
                bool isError =false;
                string acoustidData = string.Empty;
                var acoustid = new Acoustid();
                try {
                    // true requests recordings without releases.
                    acoustidData= acoustid.GetAcoustid(fingerprint.Duration.ToString(), fingerprint.Fingerprint, true);
                }
                catch (Exception) {
                    isError = true;
                }
                if (!isError) {
                    XDocument xdoc = null;
                    try {
                        xdoc = ParseXml(acoustidData);
                    }
                    catch(Exception) {
                        isError = true;
                    }
                    // Turns a missing result into the same error path, so the empty entry is added
                    // below.
                    if (isError || xdoc.Element("response").Element("results").Element("result") == null) { isError = true; }
                    if (!isError) {
                        // Added even when the result has no recordings element; all its properties
                        // then stay null.
                        var acoustData = new AcoustIDRecording();
                        if (xdoc.Element("response").Element("results").Element("result").Element("recordings") != null) {
                            // Every field defaults to "" when missing, so unlike the other queries
                            // no recording is filtered out. Only the first artist is read.
                            var recordings = from recording in xdoc.Element("response").Element("results").Element("result").Element("recordings").Elements("recording")
                                                select new {
                                                    duration = recording.Element("duration") == null ? "" : recording.Element("duration").Value,
                                                    title = recording.Element("title")== null ? "" : recording.Element("title").Value,
                                                    id = recording.Element("id") == null ? "" : recording.Element("id").Value,
                                                    artist =recording.Element("artists")==null? "" : recording.Element("artists").Element("artist").Element("name").Value,
                                                    artistid=recording.Element("artists")==null?"" : recording.Element("artists").Element("artist").Element("id").Value
                                                    };

                            // Passes run in order and overwrite each other. Here a recording must
                            // match the fingerprint duration exactly as text.
                            foreach(var recording in recordings) {
                                if (recording.duration == fingerprint.Duration.ToString()) {
                                    acoustData.Artist = recording.artist;
                                    acoustData.ArtistMBID = recording.artistid;
                                    acoustData.RecordingMBID = recording.id;
                                    acoustData.Title = recording.title;
                                }
                            }

                            // Any recording within ±2 overwrites all four fields, so the last
                            // in-range recording in document order wins. For a fingerprint of 240
                            // and recordings at 241, 240 and 239, the values come from the 239
                            // one.
                            foreach (var recording in recordings) {
                                var duration = 0;
                                if (int.TryParse(recording.duration, out duration) && isInRange(fingerprint.Duration, duration, 2)) {
                                    acoustData.Artist = recording.artist;
                                    acoustData.ArtistMBID = recording.artistid;
                                    acoustData.RecordingMBID = recording.id;
                                    acoustData.Title = recording.title;
                                }
                            }

                            // If the winner had no title, exact-duration recordings fill only the
                            // fields that are still empty. The first non-empty value found for
                            // each field stays.
                            if (string.IsNullOrEmpty(acoustData.Title)) {
                                foreach (var recording in recordings) {
                                    if (recording.duration == fingerprint.Duration.ToString()) {
                                        if (string.IsNullOrEmpty(acoustData.Artist)) { acoustData.Artist = recording.artist; }
                                        if (string.IsNullOrEmpty(acoustData.ArtistMBID)) { acoustData.ArtistMBID = recording.artistid; }
                                        if (string.IsNullOrEmpty(acoustData.RecordingMBID)) { acoustData.RecordingMBID = recording.id; }
                                        if (string.IsNullOrEmpty(acoustData.Title)) { acoustData.Title = recording.title; }
                                    }
                                }
                            }
                        }
                        acoustdatas.Add(acoustData);
                    }
                }
                // isError covers the request, parsing and missing-result failures, so each failed
                // fingerprint still takes its slot.
                if (isError) {
                    acoustdatas.Add(new AcoustIDRecording());
                }
            }
            return acoustdatas;
        }
    }
}
