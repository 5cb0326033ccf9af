/*
 * Gathers the artist, album, lyrics, album review and search results for one plugin call and
 * writes them out as XML text. Every part is created in the constructors so toXML can read them
 * without null checks; the three-flag constructor presets which of the first three count as empty.
 * toXML returns a fixed error element when ErrorFetchingResult is set. Otherwise it serializes
 * each non-empty part in a fixed order, stamping the framework version on all but the search
 * results.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Security.Cryptography;
using Lornevik.APIs.APIBase.Audio;
using Lornevik.APIs.APIBase.Audio.Relations;

namespace RenbeZo
{
    public class BradevexPluginResult
    {

        /// <summary>
        /// Written into each serialized part's framework-version element; BradevexEmptyPluginResult
        /// writes the same number as a literal.
        /// </summary>
        private const int FRAMEWORK_VERSION = 2;
       
        private const string ERROR_XML = "<error>error</error>";

        public BradevexPluginResult()
        {
            artist = new ArtistResult();
            album = new AlbumResult();
            lyrics = new LyricsResult();
            searchResults = new SearchResult();
            albumReviewResult = new AlbumReviewResult();
        }

        /// <summary>
        /// Each flag becomes the matching part's IsEmpty, so passing false makes toXML write that
        /// part even if nothing was filled in; the album review keeps its default of empty.
        /// </summary>
        public BradevexPluginResult(Boolean emptyArtistResult, Boolean emptyAlbumResult, Boolean emptyLyricsResult)
        {
            artist = new ArtistResult();
            artist.IsEmpty = emptyArtistResult;
            album = new AlbumResult();
            album.IsEmpty = emptyAlbumResult;
            lyrics = new LyricsResult();
            lyrics.IsEmpty = emptyLyricsResult;
            searchResults = new SearchResult();
            albumReviewResult = new AlbumReviewResult();

        }

        public Boolean ErrorFetchingResult { get; set; }

        private ArtistResult artist;
        private AlbumResult album;
        private LyricsResult lyrics;
        private SearchResult searchResults;
        private AlbumReviewResult albumReviewResult;

        public ArtistResult Artist
        {
            get { return artist; }
            set { artist = value; }
        }

        public AlbumResult Album
        {
            get { return album; }
            set { album = value; }
        }

        public LyricsResult Lyrics
        {
            get { return lyrics; }
            set { lyrics = value; }
        }
 
        public SearchResult SearchResults
        {
            get { return searchResults; }
            set { searchResults = value; }
        }

        public AlbumReviewResult AlbumReviewResult
        {
            get { return albumReviewResult; }
            set { albumReviewResult = value; }
        }

        /// <summary>
        /// All parts are written one after another into the same StringWriter, each Serialize call
        /// adding its own XML declaration and root element. Example: a filled artist and filled
        /// lyrics give an &lt;artist&gt; element followed by a &lt;lyrics&gt; element.
        /// </summary>
        public String toXML()
        {
            StringWriter sw = new StringWriter();

            // Checked before any part is written, so an error suppresses every part.
            if (this.ErrorFetchingResult)
            {
                return ERROR_XML;
            }

            if (!this.artist.IsEmpty)
            {
                artist.PluginFrameworkVersion = FRAMEWORK_VERSION;
                XmlSerializer xs = new XmlSerializer(typeof(ArtistResult));
                xs.Serialize(sw, this.artist);
            }

            if (!this.album.IsEmpty)
            {
                album.PluginFrameworkVersion = FRAMEWORK_VERSION;
                XmlSerializer xs = new XmlSerializer(typeof(AlbumResult));
                xs.Serialize(sw, this.album);
            }

            if (!this.lyrics.IsEmpty)
            {
                this.lyrics.PluginFrameworkVersion = FRAMEWORK_VERSION;
                XmlSerializer xs = new XmlSerializer(typeof(LyricsResult));
                xs.Serialize(sw, this.lyrics);
            }

            if (!this.albumReviewResult.IsEmpty)
            {
                this.albumReviewResult.PluginFrameworkVersion = FRAMEWORK_VERSION;
                XmlSerializer xs = new XmlSerializer(typeof(AlbumReviewResult));
                xs.Serialize(sw, this.albumReviewResult);
            }

            // Search results have no IsEmpty flag; an empty ResultList is the test instead.
            if (searchResults.ResultList.Count > 0)
            {
                XmlSerializer xs = new XmlSerializer(typeof(SearchResult));
                xs.Serialize(sw, this.searchResults);
            }

            return sw.ToString();

        }
    }
}
