/*
 * Holds search hits serialized as a <track-search-result> element with a <results> list, each hit
 * a <result> with title, details, id and data strings. BradevexPluginResult writes this only when
 * ResultList has at least one item, and the constructor creates the list so that count can be read
 * at once.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenbeZo
{
    [XmlRoot("result")]
    public class SearchResultItem
    {
        private CDATA data;

        public SearchResultItem()
        {
        }

        [XmlElement("title")]
        public string Title
        {
            get;
            set;
        }

        [XmlElement("details")]
        public string Details
        {
            get;
            set;
        }

        [XmlElement("id")]
        public string ID
        {
            get;
            set;
        }

        /// <summary>
        /// A plain string element, so its text is escaped on output rather than wrapped in CDATA.
        /// </summary>
        [XmlElement("data")]
        public string Data
        {
            get;
            set;
        }
    }

    [XmlRoot("track-search-result")]
    public class SearchResult
    {
        private List<SearchResultItem> resultList;

        public SearchResult()
        {
            this.ResultList = new List<SearchResultItem>();
        }

        [XmlArray("results")]
        [XmlArrayItem("result", typeof(SearchResultItem))]
        public List<SearchResultItem> ResultList
        {
            get { return this.resultList; }
            set { this.resultList = value; }
        }

    }

    

}
