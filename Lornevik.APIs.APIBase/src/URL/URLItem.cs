namespace Lornevik.APIs.APIBase.URL
{
    public enum URLType
    {
        ALLMUSIC,
        WIKIPEDIA,
        LYRICS,
        MUSICMOZ,
        BBCMUSIC,
        DISCOGS,
        SOCIAL_NETWORK,
        IMDB,
        FANPAGE,
        HOMEPAGE,
        MYSPACE,
        YOUTUBE,
        UNKNOWN
    }

    /// <summary>
    /// An address linked to an artist, with the kind of page it is.
    /// </summary>
    public class URLItem
    {
        public URLItem(string url, URLType type)
        {
            this.URL = url;
            this.Type = type;
        }

        public string URL { get; set; }
        public URLType Type { get; set; }
    }
}
