/*
 * Queries the Discogs web API over HTTP and maps its JSON onto the shared audio types.
 * GetTrackSearchInformation turns an artist and a title into release API addresses. Any one of
 * those, passed to GetTrackInformationResult, becomes an AlbumInformation with its tracks and
 * credits, plus a local picture file when the cover downloads. Both calls go through Download,
 * which decodes UTF-8 and sends the fixed user agent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using Lornevik.APIs.APIBase.Audio;
using Lornevik.APIs.APIBase.Audio.Relations;
using Newtonsoft.Json.Linq;
using WebDownload = RenbeZo.WebDownload;
using WebUtils = RenbeZo.WebUtils;

namespace Lornevik.APIs.Discogs
{
    /// <summary>
    /// Reads releases from the Discogs API, which answers JSON.
    /// </summary>
    public class DiscogsClient
    {
        /// <summary>
        /// Takes the encoded artist, the encoded title and the page, in that order.
        /// </summary>
        private const string DISCOGS_SEARCH_RELEASE_URL = "http://api.discogs.com/database/search?type=release&artist={0}&release_title={1}&page={2}";
        private const string USER_AGENT = "HelumMusicManager/0.1 +http://www.musicmanager.example";

        /// <summary>
        /// Loads one release, given its API address, as album information; data is not used.
        /// </summary>
        public AlbumInformation GetTrackInformationResult(string releaseUrl, string data)
        {
            JObject release = JObject.Parse(Download(releaseUrl));
            AlbumInformation result = new AlbumInformation();
            result.IsEmpty = false;

            result.Title = (string)release["title"];
            // Several credited artists become one string, e.g. A and B give "A, B".
            result.Artist = JoinArtists(release["artists"]);
            result.AlbumArtist = result.Artist;
            result.ReleaseYear = (int?)release["year"] ?? 0;
            result.ReleaseDate = (string)release["released"];
            result.DiscogsURL = (string)release["uri"];

            // Only the first label counts; a release without labels leaves Publisher and
            // CatalogNumber null.
            JToken label = release["labels"]?.FirstOrDefault();
            if (label != null)
            {
                result.Publisher = (string)label["name"];
                result.CatalogNumber = (string)label["catno"];
            }

            result.InvolvedPersons.AddRange(Credits(release));

            // Headings and index entries carry no position; only real tracks are listed.
            List<JToken> tracks = (release["tracklist"] ?? new JArray()).Where(t => (string)t["type_"] != "heading" && (string)t["type_"] != "index").ToList();
            // Numbers run 1, 2, 3 over the kept entries and ignore the positions Discogs gives, so
            // a heading between sides uses no number.
            int number = 1;
            foreach (JToken track in tracks)
            {
                TrackInformation trackInfo = new TrackInformation();
                trackInfo.Album = result.Title;
                trackInfo.AlbumArtist = result.Artist;
                trackInfo.Title = (string)track["title"];
                // A track without its own artists takes the album's joined string.
                trackInfo.Artist = track["artists"] != null ? JoinArtists(track["artists"]) : result.Artist;
                trackInfo.CurrentTrack = number++;
                // Every track gets the same total: the count after headings and index entries were
                // dropped.
                trackInfo.TotalTracks = tracks.Count.ToString();
                trackInfo.Duration = ParseDuration((string)track["duration"]);
                trackInfo.ReleaseYear = result.ReleaseYear;
                trackInfo.InvolvedPersons.AddRange(Credits(track));
                result.TrackList.Add(trackInfo);
            }

            JToken images = release["images"] ?? new JArray();
            // Prefers the image typed primary, else the first image; with no images, PictureFile
            // stays null.
            JToken picture = images.FirstOrDefault(i => (string)i["type"] == "primary") ?? images.FirstOrDefault();
            if (picture != null)
            {
                string pictureUrl = (string)picture["uri"];
                // The temp folder plus the address's file name, e.g. a path ending in cover.jpg
                // becomes cover.jpg in that folder.
                string pictureFile = Path.GetTempPath() + Path.GetFileName(new Uri(pictureUrl).AbsolutePath);
                // PictureFile is taken from the path the call leaves in the ref argument, and only
                // when the call reports success.
                if (WebUtils.GetImageFromURL(pictureUrl, ref pictureFile))
                {
                    result.PictureFile = pictureFile;
                }
            }

            return result;
        }

        /// <summary>
        /// Searches releases by artist and title; each hit's ID is the release's API address.
        /// Pages count from 1, and a lower page asks for the first.
        /// </summary>
        public List<SearchInformation> GetTrackSearchInformation(string artist, string album, int page)
        {
            // UrlEncode keeps spaces and ampersands in names from splitting the query.
            string url = string.Format(DISCOGS_SEARCH_RELEASE_URL, HttpUtility.UrlEncode(artist), HttpUtility.UrlEncode(album), Math.Max(page, 1));
            JObject answer = JObject.Parse(Download(url));

            return (answer["results"] ?? new JArray())
                .Select(hit => new SearchInformation { ID = (string)hit["resource_url"] })
                .ToList();
        }

        private static string Download(string url)
        {
            using (WebDownload client = new WebDownload(15000))
            {
                client.Encoding = System.Text.Encoding.UTF8;
                client.Headers[System.Net.HttpRequestHeader.UserAgent] = USER_AGENT;
                return client.DownloadString(url);
            }
        }

        private static IEnumerable<InvolvedPersonItem> Credits(JToken item)
        {
            // Works for a release or a track; it is lazy, so the items are built when AddRange
            // reads them.
            return (item["extraartists"] ?? new JArray()).Select(credit => new InvolvedPersonItem { Role = (string)credit["role"], Name = (string)credit["name"] });
        }

        private static string JoinArtists(JToken artists)
        {
            return string.Join(", ", (artists ?? new JArray()).Select(a => (string)a["name"]));
        }

        /// <summary>
        /// Reads "m:ss" or "h:mm:ss" as seconds; anything else gives 0.
        /// </summary>
        private static int ParseDuration(string text)
        {
            // Folds each colon-separated part in base 60: "4:05" gives 245 and "1:02:03" gives
            // 3723. A null or empty text gives 0 because "" does not parse, and so does any
            // non-numeric part.
            int seconds = 0;
            foreach (string part in (text ?? string.Empty).Split(':'))
            {
                int value;
                if (!int.TryParse(part, out value)) return 0;
                seconds = seconds * 60 + value;
            }
            return seconds;
        }
    }
}
