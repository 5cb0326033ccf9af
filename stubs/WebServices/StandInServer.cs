// Stand-in for the web services the clients call (MusicBrainz ws/2, AcoustID v2, Last.fm 2.0,
// Discogs and the picture addresses of the catalogue), which no machine here reaches. It takes
// requests in proxy form on 127.0.0.1 and computes each answer from catalogue.json.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace WebServices
{
    /// <summary>
    /// One accepted track.scrobble or track.updateNowPlaying call.
    /// </summary>
    public class Scrobble
    {
        public string Method;
        public string Artist;
        public string Track;
        public string Album;
        public long Timestamp;
    }

    public class StandInServer
    {
        private static readonly XNamespace MB = "http://musicbrainz.org/ns/mmd-2.0#";
        private static readonly XNamespace EXT = "http://musicbrainz.org/ns/ext#-2.0";

        private readonly JObject catalogue;
        private readonly TcpListener listener;
        private readonly byte[] placeholderPng;

        public readonly List<Scrobble> Scrobbles = new List<Scrobble>();

        public StandInServer(string catalogueFile, int port)
        {
            catalogue = JObject.Parse(File.ReadAllText(catalogueFile));
            listener = new TcpListener(IPAddress.Loopback, port);
            using (var bitmap = new Bitmap(8, 8))
            using (var stream = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bitmap)) g.Clear(Color.White);
                bitmap.Save(stream, ImageFormat.Png);
                placeholderPng = stream.ToArray();
            }
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = listener.AcceptTcpClient(); }
                    catch (SocketException) { return; }
                    catch (ObjectDisposedException) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Serve(client));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        #region HTTP

        private class Answer
        {
            public int Status = 200;
            public string ContentType = "text/xml; charset=utf-8";
            public byte[] Body;

            public static Answer Xml(XElement root, int status = 200)
            {
                return new Answer { Status = status, Body = Encoding.UTF8.GetBytes(new XDocument(new XDeclaration("1.0", "UTF-8", null), root).Declaration + root.ToString()) };
            }

            public static Answer Json(JToken json, int status = 200)
            {
                return new Answer { Status = status, ContentType = "application/json", Body = Encoding.UTF8.GetBytes(json.ToString()) };
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    string[] requestLine = ReadLine(stream).Split(' ');
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (string line = ReadLine(stream); line != string.Empty; line = ReadLine(stream))
                    {
                        int colon = line.IndexOf(':');
                        if (colon > 0) headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    }

                    string body = string.Empty;
                    string length;
                    if (headers.TryGetValue("Content-Length", out length) && int.Parse(length) > 0)
                    {
                        string expect;
                        if (headers.TryGetValue("Expect", out expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                        {
                            byte[] go = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                            stream.Write(go, 0, go.Length);
                        }
                        byte[] data = new byte[int.Parse(length)];
                        for (int read = 0; read < data.Length; )
                        {
                            int n = stream.Read(data, read, data.Length - read);
                            if (n == 0) break;
                            read += n;
                        }
                        body = Encoding.UTF8.GetString(data);
                    }

                    Uri uri = requestLine[1].StartsWith("/") ? new Uri("http://" + headers["Host"] + requestLine[1]) : new Uri(requestLine[1]);
                    Answer answer;
                    try
                    {
                        answer = Route(requestLine[0], uri, HttpUtility.ParseQueryString(requestLine[0] == "POST" ? body : uri.Query));
                    }
                    catch (Exception ex)
                    {
                        answer = new Answer { Status = 500, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes(ex.ToString()) };
                    }

                    string head = string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\nConnection: close\r\n\r\n",
                                                answer.Status, answer.Status == 200 ? "OK" : "Error", answer.ContentType, answer.Body.Length);
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    stream.Write(answer.Body, 0, answer.Body.Length);
                }
                catch (IOException)
                {
                }
            }
        }

        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            for (int b = stream.ReadByte(); b != -1 && b != '\n'; b = stream.ReadByte())
            {
                if (b != '\r') line.Append((char)b);
            }
            return line.ToString();
        }

        private Answer Route(string method, Uri uri, NameValueCollection query)
        {
            string host = uri.Host.ToLowerInvariant();
            string[] path = uri.AbsolutePath.Trim('/').Split('/');

            // Every picture address named in the catalogue gets the same 8×8 white PNG, whatever
            // picture the address names.
            if (Pictures().Contains(uri.GetLeftPart(UriPartial.Path)))
            {
                return new Answer { ContentType = "image/png", Body = placeholderPng };
            }
            if ((host == "musicbrainz.org" || host == "www.musicbrainz.org") && path.Length >= 3 && path[0] == "ws" && path[1] == "2")
            {
                return MusicBrainz(path[2], path.Length > 3 ? path[3] : string.Empty, query);
            }
            // Only POST reaches the AcoustID lookup here; AcoustID also takes GET, which this stub
            // answers with 404.
            if (host == "api.acoustid.org" && uri.AbsolutePath == "/v2/lookup" && method == "POST")
            {
                return AcoustID(query);
            }
            if (host == "ws.audioscrobbler.com" && uri.AbsolutePath.TrimEnd('/') == "/2.0")
            {
                return LastFM(query);
            }
            if (host == "api.discogs.com")
            {
                return Discogs(path, query);
            }
            return new Answer { Status = 404, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes("Not Found") };
        }

        private IEnumerable<string> Pictures()
        {
            return catalogue["artists"].Concat(catalogue["releases"]).Select(item => (string)item["picture"])
                .Concat(catalogue["discogs"].SelectMany(release => release["images"]).Select(image => (string)image["uri"]))
                .Where(url => !string.IsNullOrEmpty(url));
        }

        #endregion

        #region Catalogue

        private JToken Artist(string id)
        {
            return catalogue["artists"].FirstOrDefault(a => (string)a["id"] == id);
        }

        private JToken Recording(string id)
        {
            return catalogue["recordings"].FirstOrDefault(r => (string)r["id"] == id);
        }

        private JToken Release(string id)
        {
            return catalogue["releases"].FirstOrDefault(r => (string)r["id"] == id);
        }

        private IEnumerable<JToken> ReleasesOf(string recordingID)
        {
            return catalogue["releases"].Where(r => r["media"].Any(m => m.Any(t => (string)t == recordingID)));
        }

        private static bool SameText(string a, string b)
        {
            return string.Equals((a ?? string.Empty).Trim(), (b ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Share of the query's words found in the text, from 0 to 100.
        /// </summary>
        private static int Score(string query, string text)
        {
            char[] separators = " \t.,:;!?()[]\"'-".ToCharArray();
            string[] wanted = query.ToLowerInvariant().Split(separators, StringSplitOptions.RemoveEmptyEntries);
            var words = new HashSet<string>(text.ToLowerInvariant().Split(separators, StringSplitOptions.RemoveEmptyEntries));
            return wanted.Length == 0 ? 0 : 100 * wanted.Count(words.Contains) / wanted.Length;
        }

        #endregion

        #region MusicBrainz

        /// <summary>
        /// inc counts here only for artist relations, ISRCs and puid artist credits. Release
        /// lookups always carry artist credit, tracks and the Discogs link, and recording lookups
        /// always carry artist credit, where MusicBrainz adds each only when inc asks for it.
        /// </summary>
        private Answer MusicBrainz(string entity, string id, NameValueCollection query)
        {
            string inc = query["inc"] ?? string.Empty;
            XElement found = null;
            switch (entity)
            {
                case "release":
                    if (id == string.Empty && query["query"] != null)
                    {
                        return Answer.Xml(ReleaseSearch(query["query"]));
                    }
                    JToken release = Release(id);
                    if (release != null) found = MBRelease(release, true);
                    break;
                case "artist":
                    if (id == string.Empty && query["recording"] != null)
                    {
                        JToken recording = Recording(query["recording"]);
                        if (recording == null) break;
                        return Answer.Xml(new XElement(MB + "metadata",
                            new XElement(MB + "artist-list", new XAttribute("count", 1), MBArtist(Artist((string)recording["artist"]), inc))));
                    }
                    JToken artist = Artist(id);
                    if (artist != null) found = MBArtist(artist, inc);
                    break;
                case "recording":
                    JToken track = Recording(id);
                    if (track != null) found = MBRecording(track, true, false, inc.Contains("isrcs"));
                    break;
                case "puid":
                    var recordings = catalogue["recordings"].Where(r => r["puids"].Any(p => (string)p == id)).ToList();
                    if (recordings.Count > 0)
                    {
                        bool full = inc.Contains("artists");
                        found = new XElement(MB + "puid", new XAttribute("id", id),
                            new XElement(MB + "recording-list", new XAttribute("count", recordings.Count),
                                recordings.Select(r => MBRecording(r, full, full, false))));
                    }
                    break;
            }
            if (found == null)
            {
                return Answer.Xml(new XElement("error", new XElement("text", "Not Found")), 404);
            }
            return Answer.Xml(new XElement(MB + "metadata", found));
        }

        /// <summary>
        /// Scores by the share of query words found in the title, after stripping a leading
        /// release: and quotes, and always answers offset 0 with every hit. MusicBrainz parses full
        /// Lucene syntax and honours limit and offset.
        /// </summary>
        private XElement ReleaseSearch(string text)
        {
            if (text.StartsWith("release:")) text = text.Substring("release:".Length);
            text = text.Trim('"', ' ');
            var hits = catalogue["releases"]
                .Select(r => new { release = r, score = Score(text, (string)r["title"]) })
                .Where(h => h.score > 0)
                .OrderByDescending(h => h.score)
                .ToList();
            return new XElement(MB + "metadata", new XAttribute(XNamespace.Xmlns + "ext", EXT),
                new XElement(MB + "release-list", new XAttribute("count", hits.Count), new XAttribute("offset", 0),
                    hits.Select(h =>
                    {
                        XElement release = MBRelease(h.release, false);
                        release.SetAttributeValue(EXT + "score", h.score);
                        return release;
                    })));
        }

        private XElement MBArtistCredit(string artistID)
        {
            JToken artist = Artist(artistID);
            return new XElement(MB + "artist-credit", new XElement(MB + "name-credit",
                new XElement(MB + "artist", new XAttribute("id", artistID),
                    new XElement(MB + "name", (string)artist["name"]),
                    new XElement(MB + "sort-name", (string)artist["sort"]))));
        }

        /// <summary>
        /// A release as a lookup gives it (with tracks) or as a search lists it (counts only).
        /// </summary>
        private XElement MBRelease(JToken release, bool lookup)
        {
            var media = release["media"].Select(m => m.Select(t => (string)t).ToList()).ToList();
            var element = new XElement(MB + "release", new XAttribute("id", (string)release["id"]),
                new XElement(MB + "title", (string)release["title"]),
                new XElement(MB + "status", (string)release["status"]),
                new XElement(MB + "date", (string)release["date"]),
                MBArtistCredit((string)release["artist"]));
            if (!string.IsNullOrEmpty((string)release["asin"])) element.Add(new XElement(MB + "asin", (string)release["asin"]));

            if (!lookup)
            {
                element.Add(new XElement(MB + "medium-list", new XAttribute("count", media.Count),
                    new XElement(MB + "track-count", media.Sum(m => m.Count))));
                return element;
            }

            if (!string.IsNullOrEmpty((string)release["discogs"]))
            {
                element.Add(new XElement(MB + "relation-list", new XAttribute("target-type", "url"),
                    new XElement(MB + "relation", new XAttribute("type", "discogs"), new XElement(MB + "target", (string)release["discogs"]))));
            }
            element.Add(new XElement(MB + "medium-list", new XAttribute("count", media.Count),
                media.Select((tracks, disc) => new XElement(MB + "medium",
                    new XElement(MB + "position", disc + 1),
                    new XElement(MB + "track-list", new XAttribute("count", tracks.Count),
                        tracks.Select((id, number) => new XElement(MB + "track",
                            new XElement(MB + "position", number + 1),
                            new XElement(MB + "length", (int)Recording(id)["length"]),
                            MBRecording(Recording(id), true, false, false))))))));
            return element;
        }

        private XElement MBRecording(JToken recording, bool artists, bool releases, bool isrcs)
        {
            var element = new XElement(MB + "recording", new XAttribute("id", (string)recording["id"]),
                new XElement(MB + "title", (string)recording["title"]),
                new XElement(MB + "length", (int)recording["length"]));
            if (artists) element.Add(MBArtistCredit((string)recording["artist"]));
            if (releases)
            {
                var list = ReleasesOf((string)recording["id"]).ToList();
                element.Add(new XElement(MB + "release-list", new XAttribute("count", list.Count),
                    list.Select(r => new XElement(MB + "release", new XAttribute("id", (string)r["id"]),
                        new XElement(MB + "title", (string)r["title"]),
                        new XElement(MB + "status", (string)r["status"]),
                        new XElement(MB + "date", (string)r["date"])))));
            }
            if (isrcs)
            {
                element.Add(new XElement(MB + "isrc-list", new XAttribute("count", recording["isrcs"].Count()),
                    recording["isrcs"].Select(i => new XElement(MB + "isrc", new XAttribute("id", (string)i)))));
            }
            return element;
        }

        private XElement MBArtist(JToken artist, string inc)
        {
            var element = new XElement(MB + "artist", new XAttribute("id", (string)artist["id"]), new XAttribute("type", (string)artist["type"]),
                new XElement(MB + "name", (string)artist["name"]),
                new XElement(MB + "sort-name", (string)artist["sort"]),
                new XElement(MB + "country", (string)artist["country"]),
                new XElement(MB + "life-span",
                    new XElement(MB + "begin", (string)artist["begin"]),
                    string.IsNullOrEmpty((string)artist["end"]) ? null : new XElement(MB + "end", (string)artist["end"])));

            if (inc.Contains("artist-rels"))
            {
                // A group lists its members; a member lists the groups that name it.
                var related = artist["members"].Select(m => Artist((string)m))
                    .Concat(catalogue["artists"].Where(a => a["members"].Any(m => (string)m == (string)artist["id"]))).ToList();
                element.Add(new XElement(MB + "relation-list", new XAttribute("target-type", "artist"),
                    related.Select(a => new XElement(MB + "relation", new XAttribute("type", "member of band"),
                        new XElement(MB + "target", (string)a["id"]),
                        new XElement(MB + "artist", new XAttribute("id", (string)a["id"]),
                            new XElement(MB + "name", (string)a["name"]),
                            new XElement(MB + "sort-name", (string)a["sort"]))))));
            }
            if (inc.Contains("url-rels"))
            {
                element.Add(new XElement(MB + "relation-list", new XAttribute("target-type", "url"),
                    artist["urls"].Select(u => new XElement(MB + "relation", new XAttribute("type", (string)u["type"]),
                        new XElement(MB + "target", (string)u["target"])))));
            }
            return element;
        }

        #endregion

        #region AcoustID

        /// <summary>
        /// Each AcoustID whose fingerprint is the one sent, on a recording within 7 seconds of the
        /// duration sent, with all its recordings; meta "releases" adds their releases. Recordings
        /// linked to it that MusicBrainz does not hold follow, by their id alone.
        /// </summary>
        private Answer AcoustID(NameValueCollection form)
        {
            // AcoustID answers JSON unless format=xml is sent, checks that the client key is
            // registered and compares fingerprints by similarity. This stub always answers XML,
            // accepts any non-empty client, needs the exact fingerprint text and scores every hit
            // 1.0. It also lists recordings without meta=recordings, which AcoustID needs before
            // it includes them.
            if (string.IsNullOrEmpty(form["client"]) || string.IsNullOrEmpty(form["fingerprint"]))
            {
                return Answer.Xml(new XElement("response", new XElement("status", "error"),
                    new XElement("error", new XElement("message", "missing required parameter"))), 400);
            }
            int duration;
            int.TryParse(form["duration"], out duration);
            bool withReleases = (form["meta"] ?? string.Empty).Split(' ', '+').Contains("releases");

            var ids = catalogue["recordings"]
                .Where(r => (string)r["fingerprint"] == form["fingerprint"] && Math.Abs((int)r["length"] / 1000 - duration) <= 7)
                .Select(r => (string)r["acoustid"]).Distinct();

            var results = ids.Select(id => new XElement("result",
                new XElement("id", id),
                new XElement("score", "1.0"),
                new XElement("recordings", catalogue["recordings"].Where(r => (string)r["acoustid"] == id).Select(r =>
                {
                    JToken artist = Artist((string)r["artist"]);
                    var recording = new XElement("recording",
                        new XElement("id", (string)r["id"]),
                        new XElement("title", (string)r["title"]),
                        new XElement("duration", (int)r["length"] / 1000),
                        new XElement("artists", new XElement("artist",
                            new XElement("id", (string)artist["id"]), new XElement("name", (string)artist["name"]))));
                    if (withReleases)
                    {
                        recording.Add(new XElement("releases", ReleasesOf((string)r["id"]).Select(release =>
                        {
                            string[] date = ((string)release["date"]).Split('-');
                            return new XElement("release",
                                new XElement("id", (string)release["id"]),
                                new XElement("title", (string)release["title"]),
                                new XElement("medium_count", release["media"].Count()),
                                new XElement("track_count", release["media"].Sum(m => m.Count())),
                                new XElement("date", new XElement("year", date[0])));
                        })));
                    }
                    return recording;
                }).Concat((catalogue["acoustid_unlinked"][id] ?? new JArray()).Select(r => new XElement("recording", new XElement("id", (string)r)))))));

            return Answer.Xml(new XElement("response", new XElement("status", "ok"), new XElement("results", results)));
        }

        #endregion

        #region Last.fm

        private static Answer LastFMFailed(int code, string message)
        {
            return Answer.Xml(new XElement("lfm", new XAttribute("status", "failed"), new XElement("error", new XAttribute("code", code), message)), 400);
        }

        private static XElement LastFMOk(params object[] content)
        {
            return new XElement("lfm", new XAttribute("status", "ok"), content);
        }

        private static IEnumerable<XElement> LastFMImages(string url)
        {
            if (string.IsNullOrEmpty(url)) yield break;
            // Only small and large sizes are given, where Last.fm also lists medium, extralarge
            // and mega.
            yield return new XElement("image", new XAttribute("size", "small"), url.Replace("/252/", "/34/").Replace("/300x300/", "/34s/"));
            yield return new XElement("image", new XAttribute("size", "large"), url);
        }

        private JToken LastFMArtist(NameValueCollection query)
        {
            return query["mbid"] != null
                ? Artist(query["mbid"])
                : catalogue["artists"].FirstOrDefault(a => SameText((string)a["name"], query["artist"]));
        }

        private Answer LastFM(NameValueCollection query)
        {
            string method = (query["method"] ?? string.Empty).ToLowerInvariant();
            if (!catalogue["lastfm_secrets"].Children<JProperty>().Any(p => p.Name == query["api_key"]))
            {
                return LastFMFailed(10, "Invalid API key - You must be granted a valid key by last.fm");
            }

            switch (method)
            {
                // Finds the track by mbid only, where Last.fm also accepts artist and track names.
                case "track.getinfo":
                {
                    JToken track = Recording(query["mbid"]);
                    if (track == null) return LastFMFailed(6, "Track not found");
                    JToken artist = Artist((string)track["artist"]);
                    JToken release = ReleasesOf((string)track["id"]).FirstOrDefault();
                    return Answer.Xml(LastFMOk(new XElement("track",
                        new XElement("name", (string)track["title"]),
                        new XElement("mbid", (string)track["id"]),
                        new XElement("duration", (int)track["length"]),
                        new XElement("artist", new XElement("name", (string)artist["name"]), new XElement("mbid", (string)artist["id"])),
                        release == null ? null : new XElement("album",
                            new XAttribute("position", release["media"].SelectMany(m => m).Select(t => (string)t).ToList().IndexOf((string)track["id"]) + 1),
                            new XElement("artist", (string)artist["name"]),
                            new XElement("title", (string)release["title"]),
                            new XElement("mbid", (string)release["id"])))));
                }
                case "artist.getinfo":
                {
                    JToken artist = LastFMArtist(query);
                    if (artist == null) return LastFMFailed(6, "The artist you supplied could not be found");
                    return Answer.Xml(LastFMOk(new XElement("artist",
                        new XElement("name", (string)artist["name"]),
                        new XElement("mbid", (string)artist["id"]),
                        LastFMImages((string)artist["picture"]),
                        new XElement("bio",
                            string.IsNullOrEmpty((string)artist["placeformed"]) ? null : new XElement("placeformed", (string)artist["placeformed"]),
                            string.IsNullOrEmpty((string)artist["yearformed"]) ? null : new XElement("yearformed", (string)artist["yearformed"]),
                            new XElement("summary", (string)artist["bio"]),
                            new XElement("content", (string)artist["bio"])))));
                }
                case "artist.getsimilar":
                {
                    JToken artist = LastFMArtist(query);
                    if (artist == null) return LastFMFailed(6, "The artist you supplied could not be found");
                    return Answer.Xml(LastFMOk(new XElement("similarartists", new XAttribute("artist", (string)artist["name"]),
                        artist["similar"].Select(s =>
                        {
                            JToken other = Artist((string)s["id"]);
                            return new XElement("artist",
                                new XElement("name", (string)other["name"]),
                                new XElement("mbid", (string)other["id"]),
                                new XElement("match", (string)s["match"]),
                                LastFMImages((string)other["picture"]));
                        }))));
                }
                // Finds the track by names only, where Last.fm also accepts an mbid.
                case "track.getsimilar":
                {
                    JToken track = catalogue["recordings"].FirstOrDefault(r => SameText((string)r["title"], query["track"])
                                                                             && SameText((string)Artist((string)r["artist"])["name"], query["artist"]));
                    if (track == null) return LastFMFailed(6, "Track not found");
                    // A similar track that MusicBrainz does not hold is named in the catalogue, with no mbid.
                    return Answer.Xml(LastFMOk(new XElement("similartracks", track["similar"].Select(s =>
                    {
                        JToken other = s["id"] != null ? Recording((string)s["id"]) : s;
                        JToken artist = Artist((string)other["artist"]);
                        return new XElement("track",
                            new XElement("name", (string)other["title"]),
                            other["id"] == null ? null : new XElement("mbid", (string)other["id"]),
                            new XElement("match", (string)s["match"]),
                            new XElement("artist", new XElement("name", (string)artist["name"]), new XElement("mbid", (string)artist["id"])));
                    }))));
                }
                case "album.getinfo":
                {
                    JToken release = query["mbid"] != null
                        ? Release(query["mbid"])
                        : catalogue["releases"].FirstOrDefault(r => SameText((string)r["title"], query["album"])
                                                                 && SameText((string)Artist((string)r["artist"])["name"], query["artist"]));
                    if (release == null) return LastFMFailed(6, "Album not found");
                    JToken artist = Artist((string)release["artist"]);
                    return Answer.Xml(LastFMOk(new XElement("album",
                        new XElement("name", (string)release["title"]),
                        new XElement("artist", (string)artist["name"]),
                        new XElement("mbid", (string)release["id"]),
                        LastFMImages((string)release["picture"]),
                        new XElement("tracks", release["media"].SelectMany(m => m).Select((t, i) => new XElement("track",
                            new XAttribute("rank", i + 1),
                            new XElement("name", (string)Recording((string)t)["title"]),
                            new XElement("duration", (int)Recording((string)t)["length"] / 1000),
                            new XElement("artist", new XElement("name", (string)artist["name"]), new XElement("mbid", (string)artist["id"]))))))));
                }
                case "track.scrobble":
                case "track.updatenowplaying":
                    return LastFMReport(method, query);
            }
            return LastFMFailed(3, "Invalid Method - No method with that name in this package");
        }

        /// <summary>
        /// Checks the signature, the session key and, for a scrobble, that the start time is not in
        /// the future; records and prints each accepted call.
        /// </summary>
        private Answer LastFMReport(string method, NameValueCollection form)
        {
            string secret = (string)catalogue["lastfm_secrets"][form["api_key"]];
            var signed = new StringBuilder();
            foreach (string name in form.AllKeys.Where(k => k != "api_sig" && k != "format").OrderBy(k => k, StringComparer.Ordinal))
            {
                signed.Append(name).Append(form[name]);
            }
            signed.Append(secret);
            string signature;
            using (MD5 md5 = MD5.Create())
            {
                signature = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(signed.ToString())).Select(b => b.ToString("x2")));
            }
            if (signature != form["api_sig"]) return LastFMFailed(13, "Invalid method signature supplied");
            // Any non-empty sk passes here, where Last.fm checks that it names a live session for
            // that key.
            if (string.IsNullOrEmpty(form["sk"])) return LastFMFailed(9, "Invalid session key - Please re-authenticate");
            // Batched scrobbles sent as artist[0], track[0] and so on fail here as missing
            // parameters, where Last.fm's track.scrobble accepts up to 50 per call.
            if (string.IsNullOrEmpty(form["artist"]) || string.IsNullOrEmpty(form["track"])) return LastFMFailed(6, "Invalid parameters");

            var scrobble = new Scrobble { Method = method, Artist = form["artist"], Track = form["track"], Album = form["album"] };
            if (method == "track.scrobble")
            {
                long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                if (!long.TryParse(form["timestamp"], out scrobble.Timestamp)) return LastFMFailed(6, "Invalid parameters - timestamp");
                if (scrobble.Timestamp > now) return LastFMFailed(6, "Invalid parameters - timestamp is in the future");
            }
            lock (Scrobbles) Scrobbles.Add(scrobble);
            Console.WriteLine("{0}: {1} - {2} [{3}] {4}", method, scrobble.Artist, scrobble.Track, scrobble.Album, scrobble.Timestamp);

            var track = new XElement(method == "track.scrobble" ? "scrobble" : "nowplaying",
                new XElement("track", scrobble.Track), new XElement("artist", scrobble.Artist), new XElement("album", scrobble.Album),
                method == "track.scrobble" ? new XElement("timestamp", scrobble.Timestamp) : null);
            return Answer.Xml(method == "track.scrobble"
                ? LastFMOk(new XElement("scrobbles", new XAttribute("accepted", 1), new XAttribute("ignored", 0), track))
                : LastFMOk(track));
        }

        #endregion

        #region Discogs

        private Answer Discogs(string[] path, NameValueCollection query)
        {
            if (path.Length == 2 && path[0] == "releases")
            {
                JToken release = catalogue["discogs"].FirstOrDefault(r => (string)r["id"] == path[1]);
                if (release == null) return Answer.Json(new JObject { { "message", "Release not found." } }, 404);
                JObject answer = (JObject)release.DeepClone();
                answer["uri"] = "http://www.discogs.com/release/" + path[1];
                answer["resource_url"] = "http://api.discogs.com/releases/" + path[1];
                return Answer.Json(answer);
            }
            if (path.Length == 2 && path[0] == "database" && path[1] == "search")
            {
                const int perPage = 50;
                int page;
                // per_page is ignored and pages hold 50 hits; Discogs honours per_page up to 100
                // and requires authentication for database search, which this stub does not ask
                // for.
                if (!int.TryParse(query["page"], out page) || page < 1) page = 1;
                var hits = catalogue["discogs"].Where(r =>
                        (query["type"] == null || query["type"] == "release")
                        && (string.IsNullOrEmpty(query["artist"]) || r["artists"].Any(a => Score(query["artist"], (string)a["name"]) == 100))
                        && (string.IsNullOrEmpty(query["release_title"]) || Score(query["release_title"], (string)r["title"]) == 100))
                    .ToList();
                return Answer.Json(new JObject
                {
                    { "pagination", new JObject { { "page", page }, { "pages", Math.Max(1, (hits.Count + perPage - 1) / perPage) }, { "items", hits.Count } } },
                    { "results", new JArray(hits.Skip((page - 1) * perPage).Take(perPage).Select(r => new JObject
                        {
                            { "id", r["id"] },
                            { "type", "release" },
                            { "title", string.Join(", ", r["artists"].Select(a => (string)a["name"])) + " - " + (string)r["title"] },
                            { "year", r["year"] },
                            { "resource_url", "http://api.discogs.com/releases/" + (string)r["id"] }
                        })) }
                });
            }
            return Answer.Json(new JObject { { "message", "The requested resource was not found." } }, 404);
        }

        #endregion
    }
}
