// Stand-in for the scrobbling library that LastFMClient calls and no package registry serves:
// only the members LastFMClient uses, written from those calls. Each report is a signed call to
// the Last.fm 2.0 web service (track.scrobble, track.updateNowPlaying).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Xml.Linq;

namespace Lastfm
{
    /// <summary>
    /// An authenticated Last.fm session: the application's key and secret and the user's session
    /// key.
    /// </summary>
    public class Session
    {
        public Session(string apiKey, string apiSecret, string sessionKey)
        {
            APIKey = apiKey;
            APISecret = apiSecret;
            SessionKey = sessionKey;
        }

        public string APIKey { get; private set; }
        public string APISecret { get; private set; }
        public string SessionKey { get; private set; }
    }
}

namespace Lastfm.Scrobbling
{
    public enum PlaybackSource { User }

    public enum ScrobbleMode { Played }

    /// <summary>
    /// A played track; TimeStarted is when playback began.
    /// </summary>
    public class Entry
    {
        public Entry(string artist, string title, DateTime timeStarted, PlaybackSource source, TimeSpan duration, ScrobbleMode mode)
        {
            Artist = artist;
            Title = title;
            TimeStarted = timeStarted;
            Duration = duration;
        }

        public string Artist { get; private set; }
        public string Title { get; private set; }
        public DateTime TimeStarted { get; set; }
        public TimeSpan Duration { get; private set; }
        public string Album { get; set; }
    }

    public class NowplayingTrack
    {
        public NowplayingTrack(string artist, string title)
        {
            Artist = artist;
            Title = title;
        }

        public string Artist { get; private set; }
        public string Title { get; private set; }
        public TimeSpan Duration { get; set; }
        public string Album { get; set; }
    }

    public class Connection
    {
        private const string SERVICE_URL = "http://ws.audioscrobbler.com/2.0/";
        private readonly Session session;

        public Connection(string clientName, string clientVersion, string userName, Session session)
        {
            this.session = session;
        }

        public void Scrobble(Entry entry)
        {
            long timestamp = (long)(entry.TimeStarted.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            Call("track.scrobble", entry.Artist, entry.Title, entry.Album, entry.Duration,
                 new KeyValuePair<string, string>("timestamp", timestamp.ToString()));
        }

        public void ReportNowplaying(NowplayingTrack track)
        {
            Call("track.updateNowPlaying", track.Artist, track.Title, track.Album, track.Duration);
        }

        /// <summary>
        /// Posts one signed call; throws when the service refuses it.
        /// </summary>
        private void Call(string method, string artist, string title, string album, TimeSpan duration, params KeyValuePair<string, string>[] extra)
        {
            var parameters = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                { "method", method },
                { "artist", artist },
                { "track", title },
                { "api_key", session.APIKey },
                { "sk", session.SessionKey }
            };
            if (!string.IsNullOrEmpty(album)) parameters["album"] = album;
            if (duration > TimeSpan.Zero) parameters["duration"] = ((int)duration.TotalSeconds).ToString();
            foreach (var pair in extra) parameters[pair.Key] = pair.Value;
            parameters["api_sig"] = Sign(parameters, session.APISecret);

            byte[] body = Encoding.UTF8.GetBytes(string.Join("&", parameters.Select(p => p.Key + "=" + HttpUtility.UrlEncode(p.Value))));
            var request = WebRequest.Create(SERVICE_URL);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }

            string answer;
            try
            {
                using (WebResponse response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    answer = reader.ReadToEnd();
                }
            }
            catch (WebException ex) when (ex.Response != null)
            {
                using (var reader = new StreamReader(ex.Response.GetResponseStream()))
                {
                    answer = reader.ReadToEnd();
                }
            }

            XElement lfm = XDocument.Parse(answer).Root;
            if ((string)lfm.Attribute("status") != "ok")
            {
                throw new InvalidOperationException("Last.fm refused " + method + ": " + (string)lfm.Element("error"));
            }
        }

        /// <summary>
        /// The MD5 of every parameter name followed by its value, sorted by name, then the secret.
        /// </summary>
        private static string Sign(IEnumerable<KeyValuePair<string, string>> parameters, string secret)
        {
            var text = new StringBuilder();
            foreach (var pair in parameters.OrderBy(p => p.Key, StringComparer.Ordinal))
            {
                text.Append(pair.Key).Append(pair.Value);
            }
            text.Append(secret);
            using (MD5 md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text.ToString())).Select(b => b.ToString("x2")));
            }
        }
    }
}
