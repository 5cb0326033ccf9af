/*
 * Builds Last.fm web-service request URLs from constant templates, downloads the XML reply, checks
 * the status attribute on the root lfm element, and maps the elements into ArtistInformation,
 * AlbumInformation, TrackInformation, TrackResult, RelationItem and DiscographyArtistItem objects.
 * Artist lookups go through DownloadArtistInformationByUrl into GetArtistInformationFromXDoc, and
 * that step makes a second similar-artists request by name through GetSimilarArtistsByUrl. Several
 * methods choose an image the same way: they sort the image elements by their size attribute and
 * take the largest non-empty one, and the album and artist lookups download that image into the
 * temp folder. Scrobbling and now-playing reports go through the Lastfm library, using a session
 * built from the API key, the secret and a session key the caller supplies. The class has only
 * constants and no instance state, so its methods can be called in any order.
 */
using Lornevik.APIs.APIBase;
using Lornevik.APIs.APIBase.Audio;
using Lornevik.APIs.APIBase.Audio.Relations;
using Lornevik.APIs.LastFM.Model;
using WebUtils = RenbeZo;
using WebDownload = RenbeZo.WebDownload;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Xml.Linq;
using System.Web;
using System.Text;
using Lastfm;
namespace Lornevik.APIs.LastFM
{
    /// <summary>
    /// Every method builds its own request and parsing objects, so nothing is shared between calls
    /// apart from the constants below.
    /// </summary>
    public class LastFMClient
    {
        #region 'API Configuration ****************************************
        /// <summary>
        /// The key is joined at compile time into most of the URL templates below, so changing it
        /// changes every request made from them. API_SECRET is read only when ReportTrack or
        /// ReportNowPlaying builds a Lastfm.Session.
        /// </summary>
        public const string API_KEY = "YOUR_LASTFM_API_KEY";
        public const string API_SECRET = "YOUR_LASTFM_API_SECRET";
        #region 'Services
        /// <summary>
        /// string.Format fills each template's {0}. Name-based callers URL-encode the name first,
        /// so "Foo Bar" becomes "Foo+Bar". Of the mbid-based callers, only GetSimilarArtistsByMBID
        /// encodes its id.
        /// </summary>
        private const string LFM_GET_ARTIST_INFO_BY_NAME_URL = "http://ws.audioscrobbler.com/2.0/?method=artist.getInfo&artist={0}&api_key=" + API_KEY;
        private const string LFM_GET_SIMILAR_ARTISTS_BY_NAME_URL = "http://ws.audioscrobbler.com/2.0/?method=artist.getSimilar&artist={0}&api_key=" + API_KEY;

        private const string LFM_GET_ARTIST_INFO_BY_MBID_URL = "http://ws.audioscrobbler.com/2.0/?method=artist.getInfo&mbid={0}&api_key=" + API_KEY;
        private const string LFM_GET_SIMILAR_ARTISTS_BY_MBID_URL = "http://ws.audioscrobbler.com/2.0/?method=artist.getSimilar&mbid={0}&api_key=" + API_KEY;
        private const string LFM_GET_SIMILAR_ARTISTS_BY_MBID_EX_URL = "http://ws.audioscrobbler.com/2.0/?method=artist.getSimilar&mbid={0}&api_key=" + API_KEY;

        private const string LFM_FM_GET_ALBUM_INFO_BY_MBID = "http://ws.audioscrobbler.com/2.0/?method=album.getInfo&mbid={0}&api_key=" + API_KEY;
        private const string LFM_FM_GET_TRACK_INFO_BY_MBID = "http://ws.audioscrobbler.com/2.0/?method=track.getinfo&mbid={0}&api_key=" + API_KEY;

        /// <summary>
        /// These two templates take the key as {1} and a page number as {2}, rather than having the
        /// key joined in, so any caller must supply all three format arguments.
        /// </summary>
        private const string LFM_SEARCH_ALBUM_BY_NAME_URL = "http://ws.audioscrobbler.com/2.0/?method=album.search&album={0}&api_key={1}&page={2}";
        private const string LFM_SEARCH_ARTIST_BY_NAME_URL = "http://ws.audioscrobbler.com/2.0/?method=artist.search&artist={0}&api_key={1}&page={2}";

        /// <summary>
        /// This template is public. GetAlbumInformationByName fills it with the URL-encoded artist
        /// as {0} and the URL-encoded album as {1}.
        /// </summary>
        public const string LFM_ALBUM_GET_INFO = "http://ws.audioscrobbler.com/2.0/?method=album.getinfo&artist={0}&album={1}&api_key=" + API_KEY;
        /// <summary>
        /// track.getsimilar needs both the artist {0} and the track title {1}. GetSimilarTracks
        /// URL-encodes each one separately.
        /// </summary>
        private const string LFM_GET_SIMILAR_BY_ARTIST_AND_TITLE = "http://ws.audioscrobbler.com/2.0/?method=track.getsimilar&artist={0}&track={1}&api_key=" + API_KEY;
        #endregion 'Services
        #region 'Client configuration
        /// <summary>
        /// This value is passed with CLIENT_VERSION to every Lastfm.Scrobbling.Connection that the
        /// reporting methods create.
        /// </summary>
        private const string CLIENT_NAME = "hmm";
        private const string CLIENT_VERSION = "0.1";
        #endregion 'Client configuration
        #endregion 'API Configuration *************************************
        #region 'Publics
        /// <summary>
        /// Returns the TrackInformation exactly as constructed when the download or parse throws,
        /// when the status is not "ok", or when the reply has no track element. Otherwise the
        /// title, artist and artist mbid come from the track element, and the album title, album
        /// mbid and position are filled only when an album child is present.
        /// </summary>
        public TrackInformation GetTrackInformationByMBID(string trackMBID)
        {
            TrackInformation result = new TrackInformation();
            string Url = string.Format(LFM_FM_GET_TRACK_INFO_BY_MBID, trackMBID);

            XDocument xmlDoc;
            string xmlData;

            try
            {
                // Any exception from this download or from the XML parse is caught, and the blank
                // result is returned.
                xmlData = new WebDownload(15000).DownloadString(Url);
                xmlDoc = XDocument.Parse(xmlData);

            }

            catch (Exception ex)
            {
                return result;
            }

            //First check if the service has been able to perform the operation
            if (xmlDoc.Element("lfm").Attribute("status").Value != "ok")
            {
                return result;
            }

            if (xmlDoc.Element("lfm").Element("track") != null)
            {
                // Once a track element exists, it must have name, artist/name and artist/mbid
                // children, because .Value is read from each without a null check.
                result.Title = xmlDoc.Element("lfm").Element("track").Element("name").Value;
                result.Artist = xmlDoc.Element("lfm").Element("track").Element("artist").Element("name").Value;
                result.ArtistMBID = xmlDoc.Element("lfm").Element("track").Element("artist").Element("mbid").Value;

                if (xmlDoc.Element("lfm").Element("track").Element("album") != null)
                {
                    // The album element must carry a position attribute. Its text goes through
                    // int.TryParse below, so text such as "3a" or "" leaves CurrentTrack at 0
                    // instead of throwing.
                    string position = xmlDoc.Element("lfm").Element("track").Element("album").Attribute("position").Value;
                    int currentTrack = 0;

                    int.TryParse(position, out currentTrack);

                    result.CurrentTrack = currentTrack;
                    result.Album = xmlDoc.Element("lfm").Element("track").Element("album").Element("title").Value;
                    result.AlbumMBID = xmlDoc.Element("lfm").Element("track").Element("album").Element("mbid").Value;
                }
            }

            return result;
        }

        /// <summary>
        /// The optional language argument is appended after the api_key parameter; index 2, for
        /// example, adds "&amp;lang=es". The lookup then goes to DownloadArtistInformationByUrl,
        /// which also makes the similar-artists request.
        /// </summary>
        public ArtistInformation GetArtistInformationByMBID(string artistMBID, int languageIndex)
        {
            string url = string.Format(LFM_GET_ARTIST_INFO_BY_MBID_URL, artistMBID);
            url += getLanguageArg(languageIndex);

            return DownloadArtistInformationByUrl(url);
        }

        /// <summary>
        /// Works like the MBID variant, but the name is URL-encoded first, so spaces and reserved
        /// characters in it cannot break the query string.
        /// </summary>
        public ArtistInformation GetArtistInformationByName(string artistName, int languageIndex)
        {
            string url = string.Format(LFM_GET_ARTIST_INFO_BY_NAME_URL, HttpUtility.UrlEncode(artistName));
            url += getLanguageArg(languageIndex);

            return DownloadArtistInformationByUrl(url);
        }

        /// <summary>
        /// Returns the reply re-serialized by XDocument.ToString when its status is "ok", and an
        /// empty string otherwise. resUrl receives the exact URL that was requested. The download
        /// is not wrapped in a try, so a network or parse error reaches the caller, and in that
        /// case resUrl is never assigned.
        /// </summary>
        public string GetRawArtistInformationByName(string artistName, int languageIndex, out string resUrl)
        {
            string url = string.Format(LFM_GET_ARTIST_INFO_BY_NAME_URL, HttpUtility.UrlEncode(artistName));
            url += getLanguageArg(languageIndex);

            string result = DownloadArtistInformationByUrlAsRawData(url);
            resUrl = url;
            return result;
        }

        /// <summary>
        /// The relations come from GetSimilarArtistsByUrl. That method throws HttpException when
        /// the download or parse fails, instead of returning an empty list.
        /// </summary>
        public List<RelationItem> GetSimilarArtistsByName(string artistName)
        {
            return GetSimilarArtistsByUrl(string.Format(LFM_GET_SIMILAR_ARTISTS_BY_NAME_URL,
                                                        HttpUtility.UrlEncode(artistName)));
        }

        /// <summary>
        /// Unlike the other mbid lookups, this one URL-encodes the id before formatting it into the
        /// template.
        /// </summary>
        public List<RelationItem> GetSimilarArtistsByMBID(string artistMBID)
        {
            return GetSimilarArtistsByUrl(string.Format(LFM_GET_SIMILAR_ARTISTS_BY_MBID_URL,
                                                        HttpUtility.UrlEncode(artistMBID)));
        }

        /// <summary>
        /// Returns an empty list on any download or parse error, or when the status is not "ok".
        /// Otherwise it holds one TrackResult per track element under similartracks, in document
        /// order, with Score holding the match text as the service sent it.
        /// </summary>
        public List<TrackResult> GetSimilarTracks(string artist, string title)
        {
            List<TrackResult> results = new List<TrackResult>();

            string xmlUrl = string.Format(LFM_GET_SIMILAR_BY_ARTIST_AND_TITLE,
                                               HttpUtility.UrlEncode(artist),
                                               HttpUtility.UrlEncode(title));

            XDocument xmlDoc;
            string xmlData;

            try
            {
                xmlData = new WebDownload(15000).DownloadString(xmlUrl);
                xmlDoc = XDocument.Parse(xmlData);

            }

            catch (Exception ex)
            {
                return results;
            }

            //First check if the service has been able to perform the operation
            if (xmlDoc.Element("lfm").Attribute("status").Value != "ok")
            {
                return results;
            }

            // A track without an mbid gets an empty one.
            var similartracks =
                    from lnqtrack in xmlDoc.Element("lfm").Element("similartracks").Elements("track")
                    select new
                    {
                        // Each track must have name, artist/name and match children. The query is
                        // deferred, so these reads actually run inside the foreach below, not
                        // here.
                        title = lnqtrack.Element("name").Value,
                        artist = lnqtrack.Element("artist").Element("name").Value,
                        mbid = ParseString(lnqtrack.Element("mbid")),
                        score = lnqtrack.Element("match").Value,

                    };


            foreach (var track in similartracks)
            {
                results.Add(new TrackResult()
                      {
                          Artist = track.artist,
                          Title = track.title,
                          Mbid = track.mbid,
                          Score = track.score
                      });
            }

            return results;
        }

        /// <summary>
        /// The first argument is treated as an mbid when isMbId is true and as an artist name
        /// otherwise, and only a name is URL-encoded. Artists with empty mbid text are left out, so
        /// the list can be shorter than the reply.
        /// </summary>
        public List<DiscographyArtistItem> GetSuggestedArtistList(string mbid, bool isMbId)
        {
            List<DiscographyArtistItem> Result = new List<DiscographyArtistItem>();

            string url = string.Format(LFM_GET_SIMILAR_ARTISTS_BY_MBID_URL, mbid);

            if (isMbId == false)
            {
                url = string.Format(LFM_GET_SIMILAR_ARTISTS_BY_NAME_URL, HttpUtility.UrlEncode(mbid));
            }

            XDocument doc;


            // XDocument.Load is outside any try block, so download and parse errors reach the
            // caller of GetSuggestedArtistList.
            doc = XDocument.Load(url);

            string picSmall, picMedium, picLarge, picExtralarge, picMega;
            string selectedPic;

            var artists =

                    from lnqartist in doc.Element("lfm").Element("similarartists").Elements("artist")
                    select new
                               {
                                   // Each artist must have name, mbid and match children, and
                                   // image elements are optional.
                                   name = lnqartist.Element("name").Value,
                                   mbid = lnqartist.Element("mbid").Value,
                                   match = lnqartist.Element("match").Value,
                                   pictures = lnqartist.Elements("image")
                               };

            foreach (var artist in artists)
            {
                // These five variables are reset for each artist, so a picture found for the
                // previous artist never carries over.
                picSmall = string.Empty;
                picMedium = string.Empty;
                picLarge = string.Empty;
                picExtralarge = string.Empty;
                picMega = string.Empty;

                // When two images share a size, the later one overwrites the earlier. Sizes other
                // than the five listed are ignored, but every image must have a size attribute.
                foreach (var picture in artist.pictures)
                {
                    if (picture.Attribute("size").Value == "mega")
                    {
                        picMega = picture.Value;
                    }
                    else if (picture.Attribute("size").Value == "extralarge")
                    {
                        picExtralarge = picture.Value;
                    }
                    else if (picture.Attribute("size").Value == "large")
                    {
                        picLarge = picture.Value;
                    }
                    else if (picture.Attribute("size").Value == "medium")
                    {
                        picMedium = picture.Value;
                    }
                    else if (picture.Attribute("size").Value == "small")
                    {
                        picSmall = picture.Value;
                    }
                }

                // Picks the largest size present, in the order mega, extralarge, large, medium,
                // small. For example, an artist with only medium and small images gets the medium
                // URL, and one with no images gets an empty string.
                selectedPic = string.Empty;
                if (picMega != string.Empty)
                    selectedPic = picMega;
                else if (picExtralarge != string.Empty)
                    selectedPic = picExtralarge;
                else if (picLarge != string.Empty)
                    selectedPic = picLarge;
                else if (picMedium != string.Empty)
                    selectedPic = picMedium;
                else if (picSmall != string.Empty)
                    selectedPic = picSmall;

                // Artists whose mbid text is empty are skipped entirely.
                if (!string.IsNullOrEmpty(artist.mbid))
                {
                    DiscographyArtistItem item = new DiscographyArtistItem();
                    item.Artist = artist.name;
                    item.MBID = artist.mbid;

                    // PictureFilename receives the remote image URL, not a downloaded file. Both
                    // branches together leave it as either that URL or an empty string.
                    if (string.IsNullOrEmpty(selectedPic) == false)
                    {
                        item.PictureFilename = selectedPic;
                    }
                    else
                    {
                        item.PictureFilename = string.Empty;
                    }

                    Result.Add(item);
                }
            }

            return Result;
        }

        /// <summary>
        /// Returns the blank AlbumInformation on a download or parse failure or a non-"ok" status.
        /// Otherwise it fills in the album artist, an optional cover downloaded into the temp
        /// folder (controlled by foundPictureSize), and the track list.
        /// </summary>
        public AlbumInformation GetAlbumInformationByMBID(string albumID, int foundPictureSize)
        {
            AlbumInformation result = new AlbumInformation();

            string xmlUrl = string.Format(LFM_FM_GET_ALBUM_INFO_BY_MBID, albumID);

            XDocument xmlDoc;
            string xmlData;

            try
            {
                xmlData = new WebDownload(15000).DownloadString(xmlUrl);
                xmlDoc = XDocument.Parse(xmlData);

            }

            catch (Exception ex)
            {
                return result;
            }


            //First check if the service has found an answer from their lookup
            if (xmlDoc.Element("lfm").Attribute("status").Value != "ok")
            {
                return result;
            }

            // IsEmpty is cleared only here. Every failure path returns the object as constructed,
            // which lets callers tell a real answer from the default.
            result.IsEmpty = false;

            // The album element itself must exist once the status is "ok"; only its artist child
            // is optional.
            if (xmlDoc.Element("lfm").Element("album").Element("artist") != null)
                result.AlbumArtist = xmlDoc.Element("lfm").Element("album").Element("artist").Value;

            string picSmall, picMedium, picLarge, picExtralarge, picMega;
            picSmall = string.Empty;
            picMedium = string.Empty;
            picLarge = string.Empty;
            picExtralarge = string.Empty;
            picMega = string.Empty;

            var pictures =

                from images in xmlDoc.Element("lfm").Element("album").Elements("image")
                select new
                        {
                            size = images.Attribute("size").Value,
                            url = images.Value
                        };

            // When two images share a size, the last one wins, and unknown sizes are ignored.
            foreach (var picture in pictures)
            {
                if (picture.size == "mega")
                {
                    picMega = picture.url;
                }
                else if (picture.size == "extralarge")
                {
                    picExtralarge = picture.url;
                }
                else if (picture.size == "large")
                {
                    picLarge = picture.url;
                }
                else if (picture.size == "medium")
                {
                    picMedium = picture.url;
                }
                else if (picture.size == "small")
                {
                    picSmall = picture.url;
                }
            }

            // Only the largest size present is considered, and foundPictureSize must be below that
            // size's threshold: 3 for mega, extralarge or large, 2 for medium, 1 for small. There
            // is no fallback to a smaller image. For example, with only medium and small present,
            // foundPictureSize 1 selects medium, while 2 selects nothing even though a small image
            // exists.
            string selectedPic = string.Empty;
            if (picMega != string.Empty)
            {
                if (foundPictureSize < 3)
                {
                    selectedPic = picMega;
                }
            }
            else if (picExtralarge != string.Empty)
            {
                if (foundPictureSize < 3)
                {
                    selectedPic = picExtralarge;
                }
            }
            else if (picLarge != string.Empty)
            {
                if (foundPictureSize < 3)
                {
                    selectedPic = picLarge;
                }
            }
            else if (picMedium != string.Empty)
            {
                if (foundPictureSize < 2)
                {
                    selectedPic = picMedium;
                }
            }
            else if ((picSmall != string.Empty) && (foundPictureSize < 1))
            {
                selectedPic = picSmall;
            }

            if (selectedPic != string.Empty)
            {
                // The target path is the temp folder plus the last segment of the image URL, so
                // ".../x/cover.png" becomes cover.png in the temp folder. picaFile is passed by
                // ref, and PictureFile is set to its value after the call, only when
                // GetImageFromURL returns true.
                string picaFile = Path.GetTempPath() + Path.GetFileName(selectedPic);
                if (WebUtils.WebUtils.GetImageFromURL(selectedPic, ref picaFile))
                {
                    result.PictureFile = picaFile;
                }
            }
            
            // The tracks element is optional, but each track inside it needs name and artist/name
            // children. Only Artist and Title are filled on each TrackInformation.
            if (xmlDoc.Element("lfm").Element("album").Element("tracks") != null)
            {
                var tracks = from track in xmlDoc.Element("lfm").Element("album").Element("tracks").Elements("track")
                              select new
                              {
                                  name = track.Element("name").Value,
                                  artist = track.Element("artist").Element("name").Value
                              };

                foreach (var track in tracks)
                {
                    TrackInformation trackInfo = new TrackInformation();
    
                    trackInfo.Artist =track.artist;
                    trackInfo.Title = track.name;

                    result.TrackList.Add(trackInfo);
                }

            }


            return result;
        }        

        /// <summary>
        /// Works like GetAlbumInformationByMBID, but it is keyed by the URL-encoded artist and
        /// album names and loads with XDocument.Load instead of WebDownload. Failures still return
        /// the blank result.
        /// </summary>
        public AlbumInformation GetAlbumInformationByName(string albumName, string albumArtist, int foundPictureSize)
        {
            AlbumInformation result = new AlbumInformation();

            string xmlUrl = string.Format(LFM_ALBUM_GET_INFO, 
                                        HttpUtility.UrlEncode(albumArtist),
                                        HttpUtility.UrlEncode(albumName));

            XDocument xmlDoc;

            try
            {
                xmlDoc = XDocument.Load(xmlUrl);
            }

            catch (Exception ex)
            {
                return result;
            }


            //First check if the service has found an answer from their lookup
            if (xmlDoc.Element("lfm").Attribute("status").Value != "ok")
            {
                return result;
            }

            // As in the MBID lookup, IsEmpty is cleared only once the reply reports "ok".
            result.IsEmpty = false;

            if (xmlDoc.Element("lfm").Element("album").Element("artist") != null)
                result.AlbumArtist = xmlDoc.Element("lfm").Element("album").Element("artist").Value;

            string picSmall, picMedium, picLarge, picExtralarge, picMega;
            picSmall = string.Empty;
            picMedium = string.Empty;
            picLarge = string.Empty;
            picExtralarge = string.Empty;
            picMega = string.Empty;

            var pictures =

                from images in xmlDoc.Element("lfm").Element("album").Elements("image")
                select new
                        {
                            size = images.Attribute("size").Value,
                            url = images.Value
                        };

            foreach (var picture in pictures)
            {
                if (picture.size == "mega")
                {
                    picMega = picture.url;
                }
                else if (picture.size == "extralarge")
                {
                    picExtralarge = picture.url;
                }
                else if (picture.size == "large")
                {
                    picLarge = picture.url;
                }
                else if (picture.size == "medium")
                {
                    picMedium = picture.url;
                }
                else if (picture.size == "small")
                {
                    picSmall = picture.url;
                }
            }

            // Uses the same gating as the MBID lookup. The largest size present decides, and it is
            // taken only when foundPictureSize is below 3, 2 or 1 for the large sizes, medium and
            // small respectively.
            string selectedPic = string.Empty;
            if (picMega != string.Empty)
            {
                if (foundPictureSize < 3)
                {
                    selectedPic = picMega;
                }
            }
            else if (picExtralarge != string.Empty)
            {
                if (foundPictureSize < 3)
                {
                    selectedPic = picExtralarge;
                }
            }
            else if (picLarge != string.Empty)
            {
                if (foundPictureSize < 3)
                {
                    selectedPic = picLarge;
                }
            }
            else if (picMedium != string.Empty)
            {
                if (foundPictureSize < 2)
                {
                    selectedPic = picMedium;
                }
            }
            else if ((picSmall != string.Empty) && (foundPictureSize < 1))
            {
                selectedPic = picSmall;
            }

            if (selectedPic != string.Empty)
            {
                // Uses the same temp-folder naming as the MBID lookup. If two albums share a cover
                // file name, they map to the same temp path.
                string picaFile = Path.GetTempPath() + Path.GetFileName(selectedPic);
                if (WebUtils.WebUtils.GetImageFromURL(selectedPic, ref picaFile))
                {
                    result.PictureFile = picaFile;
                }
            }
            
            // The track list is built only when the reply has a tracks element, and each track
            // must have name and artist/name.
            if (xmlDoc.Element("lfm").Element("album").Element("tracks") != null)
            {
                var tracks = from track in xmlDoc.Element("lfm").Element("album").Element("tracks").Elements("track")
                              select new
                              {
                                  name = track.Element("name").Value,
                                  artist = track.Element("artist").Element("name").Value
                              };

                foreach (var track in tracks)
                {
                    TrackInformation trackInfo = new TrackInformation();
    
                    trackInfo.Artist =track.artist;
                    trackInfo.Title = track.name;

                    result.TrackList.Add(trackInfo);
                }

            }

            return result;
        }
        

        /// <summary>
        /// Does nothing when sessionKey is null or empty. The start time is postDate when
        /// isValidDate is true, and an estimate otherwise. Scrobble exceptions are swallowed, so
        /// the caller gets no failure signal.
        /// </summary>
        public void ReportTrack(string artist, string title, string album, int duration, DateTime postDate, bool isValidDate, 
                                     string sessionKey, string userName)
        {
            if (string.IsNullOrEmpty(sessionKey) == false)
            {
                Lastfm.Session session = new Lastfm.Session(API_KEY, API_SECRET, sessionKey);
                Lastfm.Scrobbling.Connection conn = new Lastfm.Scrobbling.Connection(CLIENT_NAME, CLIENT_VERSION, userName, session);
                // The start time of five minutes ago given here is always replaced by one of the
                // branches below. duration is read as seconds.
                Lastfm.Scrobbling.Entry scrobEntry = new Lastfm.Scrobbling.Entry(artist, title, DateTime.Now.AddMinutes(-5), Lastfm.Scrobbling.PlaybackSource.User, TimeSpan.FromSeconds(duration), Lastfm.Scrobbling.ScrobbleMode.Played);
                if (isValidDate == true)
                {
                    // A valid postDate is used exactly as given, regardless of duration.
                    scrobEntry.TimeStarted = postDate;
                }
                else
                {
                    if (duration > 240)
                    {
                        // Simulate scrobbling by the client if the start date is invalid (more than 240 seconds)
                        scrobEntry.TimeStarted = DateTime.Now.AddSeconds(-240);
                    }
                    else
                    {
                        // Without a valid start time, a track of 240 seconds or less is taken to
                        // have started half its duration ago; for a 200-second track that is 100
                        // seconds in the past.
                        scrobEntry.TimeStarted = DateTime.Now.AddSeconds(-duration / 2);
                    }
                }

                // The album is set after construction because this Entry constructor takes no
                // album argument.
                scrobEntry.Album = album;

                try
                {
                    // Any exception from the scrobble call is caught and dropped, so a failed
                    // scrobble has no effect on the caller.
                    conn.Scrobble(scrobEntry);
                }
                catch (Exception ex)
                {
                }
            }

        }

        /// <summary>
        /// Does nothing when sessionKey is null or empty. duration is in seconds, so 185 becomes a
        /// TimeSpan of 3:05. Errors from the report are swallowed, just as in ReportTrack.
        /// </summary>
        public void ReportNowPlaying(string artist, string title, string album, int duration, string sessionKey, string userName)
        {

            if (string.IsNullOrEmpty(sessionKey) == false)
            {
                Lastfm.Session session = new Lastfm.Session(API_KEY, API_SECRET, sessionKey);
                Lastfm.Scrobbling.Connection conn = new Lastfm.Scrobbling.Connection(CLIENT_NAME, CLIENT_VERSION, userName, session);
                Lastfm.Scrobbling.NowplayingTrack scrobTrack = new Lastfm.Scrobbling.NowplayingTrack(artist, title);
                scrobTrack.Duration = new TimeSpan(0, 0, 0, duration);
                scrobTrack.Album = album;

                try
                {
                    conn.ReportNowplaying(scrobTrack);
                }
                catch (Exception ex)
                {
                }
            }
        }
        #endregion 'Publics
        #region 'Private
        /// <summary>
        /// There is no error handling here, so load and parse failures propagate. The status
        /// attribute is read from the root element, which must therefore exist.
        /// </summary>
        private string DownloadArtistInformationByUrlAsRawData(string url)
        {
            ArtistInformation result = new ArtistInformation();

            XDocument xdoc = XDocument.Load(url);
            bool bOk = xdoc.Root.Attribute("status").Value == "ok";
            if (bOk)
            {
                return xdoc.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Any exception from the download or parse yields an ArtistInformation exactly as
        /// constructed. A reply with status "ok" is handed to GetArtistInformationFromXDoc.
        /// </summary>
        private ArtistInformation DownloadArtistInformationByUrl(string url)
        {
            ArtistInformation result = new ArtistInformation();

            bool downloadOk = true;
            XDocument xdoc = null;
            try
            {
                using (WebClient wc = new WebClient())
                {
                    // UTF-8 is set as the WebClient encoding used by DownloadString for the reply
                    // text.
                    wc.Encoding = System.Text.Encoding.UTF8;
                    string xmlDoc = wc.DownloadString(url);
                    xdoc = XDocument.Parse(xmlDoc);
                }
            }
            catch (Exception ex)
            {
                downloadOk = false;
            }

            // The downloadOk flag guards the access to xdoc, which is still null after a failed
            // download.
            if (downloadOk)
            {
                //First check if the service has found an answer from their lookup
                downloadOk = xdoc.Root.Attribute("status").Value == "ok";
                if (downloadOk) result = GetArtistInformationFromXDoc(xdoc);
            }
            return result;
        }

        /// <summary>
        /// Unlike the other download helpers, this one reports a failure as an HttpException that
        /// carries the URL and the original message. Artists are kept when their parsed match is
        /// above 0.2, sorted descending by the match text, and capped at 50.
        /// </summary>
        private List<RelationItem> GetSimilarArtistsByUrl(string url)
        {
            XDocument xdoc = null;

            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = System.Text.Encoding.UTF8;
                    string xmlDoc = wc.DownloadString(url);
                    xdoc = XDocument.Parse(xmlDoc);
                }
            }
            catch (Exception ex)
            {
                throw new HttpException(string.Format("Error downloading from URL: {0}\r\nDetailed message: {1}", url, ex.Message));
            }
            List<RelationItem> result = new List<RelationItem>();

            // A fixed "." decimal separator makes "0.35" parse the same way on cultures that use a
            // comma. For example, 0.25 passes the filter and 0.2 does not.
            System.Globalization.NumberFormatInfo ni = new System.Globalization.NumberFormatInfo();
            ni.NumberDecimalSeparator = ".";
            // Descendants finds artist elements at any depth in the reply. Each one needs name and
            // match children, while mbid may be missing.
            var items = xdoc.Descendants("artist")
                                     .Where(artists => float.Parse(artists.Element("match").Value, ni) > .2)
                                     .Select(artists => new
                                     {
                                         name = artists.Element("name").Value,
                                         match = artists.Element("match").Value,
                                         pics = artists.Elements("image").Select(img => new
                                         {
                                             size = img.Attribute("size").Value,
                                             url = img.Value
                                         }),
                                         mbid = ParseString(artists.Element("mbid"))
                                     })
                                   .OrderByDescending(z => z.match)
                                   .Take(50);

            foreach (var theItem in items)
            {
                // Only the name and mbid go into each RelationItem, and every item is typed
                // RelationType.Similar.
                result.Add(new RelationItem() { ArtistName = theItem.name, RelationType = RelationType.Similar, MBID = theItem.mbid });
            }


            return result;
        }

        /// <summary>
        /// A missing element becomes an empty string, which lets optional children such as mbid be
        /// read without a null check.
        /// </summary>
        private string ParseString(XElement element)
        {
            if (element == null)
            {
                return string.Empty;
            }
            return element.Value;
        }

        /// <summary>
        /// Expects an artist element with name, image and bio children, and a bio/content child.
        /// The mbid, placeformed and yearformed children are optional, and they default to "", ""
        /// and 0 when absent.
        /// </summary>
        private ArtistInformation GetArtistInformationFromXDoc(XDocument xdoc)
        {
            ArtistInformation Result = new ArtistInformation();

            Result.IsEmpty = false;
            Result.Name = xdoc.Element("lfm").Element("artist").Element("name").Value;
            string mbid = xdoc.Element("lfm").Element("artist").Element("mbid") != null ? xdoc.Element("lfm").Element("artist").Element("mbid").Value : string.Empty;
            Result.MusicBrainzArtistID = mbid;
            var info_pictures =

                    from imgs in xdoc.Element("lfm").Element("artist").Elements("image")
                    select new
                               {
                                   size = imgs.Attribute("size").Value,
                                   url = imgs.Value
                               };

            string picSmall, picMedium, picLarge, picExtralarge, picMega;
            picSmall = string.Empty;
            picMedium = string.Empty;
            picLarge = string.Empty;
            picExtralarge = string.Empty;
            picMega = string.Empty;
            foreach (var picture in info_pictures)
            {
                if (picture.size == "mega")
                {
                    picMega = picture.url;
                }
                else if (picture.size == "extralarge")
                {
                    picExtralarge = picture.url;
                }
                else if (picture.size == "large")
                {
                    picLarge = picture.url;
                }
                else if (picture.size == "medium")
                {
                    picMedium = picture.url;
                }
                else if (picture.size == "small")
                {
                    picSmall = picture.url;
                }
            }

            // Takes the largest size present, as in GetSuggestedArtistList. There is no
            // foundPictureSize gate here.
            string selectedPic = string.Empty;
            if (picMega != string.Empty)
                selectedPic = picMega;
            else if (picExtralarge != string.Empty)
                selectedPic = picExtralarge;
            else if (picLarge != string.Empty)
                selectedPic = picLarge;
            else if (picMedium != string.Empty)
                selectedPic = picMedium;
            else if (picSmall != string.Empty)
                selectedPic = picSmall;

            // Uses the same temp-folder naming as the album lookups. PictureFile is set only when
            // GetImageFromURL returns true.
            string picaFile = Path.GetTempPath() + Path.GetFileName(selectedPic);
            if (WebUtils.WebUtils.GetImageFromURL(selectedPic, ref picaFile))
            {
                Result.PictureFile = picaFile;
            }

            if (xdoc.Element("lfm").Element("artist").Element("bio").Element("placeformed") != null)
                Result.Country = xdoc.Element("lfm").Element("artist").Element("bio").Element("placeformed").Value;
            else
                Result.Country = string.Empty;

            string tmpResult = string.Empty;
            // Year text that is not a number, such as "1990s", leaves FormedYear at 0 through
            // TryParse.
            if (xdoc.Element("lfm").Element("artist").Element("bio").Element("yearformed") != null)
            {
                tmpResult = xdoc.Element("lfm").Element("artist").Element("bio").Element("yearformed").Value;
                int theResult = 0;
                int.TryParse(tmpResult, out theResult);
                Result.FormedYear = theResult;
            }
            else
            {
                Result.FormedYear = 0;
            }
            // Each artist lookup makes a second web request for similar artists by name. When that
            // request fails the artist is still returned, with no relations.
            try
            {
                // This goes through GetSimilarArtistsByName, which issues the by-name
                // similar-artists request even when the lookup itself was made by mbid.
                Result.RelationList = GetSimilarArtistsByName(Result.Name);
            }
            catch (HttpException)
            {
            }

            // The biography is read from bio/content and stored wrapped in a CDATA object.
            string lastFmBiography = xdoc.Element("lfm").Element("artist").Element("bio").Element("content").Value;
            CDATA uBio = new CDATA(lastFmBiography);
            Result.Biography = uBio;
            return Result;
        }

        #region 'Get url for selected language
        /// <summary>
        /// Public method that maps a language index to a lang suffix for the info URLs. Index 0,
        /// and any index outside 1 to 9, add nothing. For example, 3 gives "&amp;lang=fr", while -1
        /// and 10 give an empty string.
        /// </summary>
        public string getLanguageArg(int languageIndex)
        {
            switch (languageIndex)
            {
                case 0: // English
                    return string.Empty;
                case 1: // German
                    return "&lang=de";
                case 2: // Spanish
                    return "&lang=es";
                case 3: // French
                    return "&lang=fr";
                case 4: // Italian
                    return "&lang=it";
                case 5: // Japanese
                    return "&lang=jp";
                case 6: // Polish
                    return "&lang=pl";
                case 7: // Portuguese
                    return "&lang=pt";
                case 8: // Russian
                    return "&lang=ru";
                case 9: // Chinese
                    return "&lang=zh";
            }
            return string.Empty;
        }

        #endregion 'Get url for selected language

        private const string OPENSEARCH_NS = "http://a9.com/-/spec/opensearch/1.1/";
        #endregion 'Privates
    }

}
