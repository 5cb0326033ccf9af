/*
 * Wraps an album review as an <album-review> element whose text sits in a CDATA-written <data>
 * child. IsEmpty starts true so toXML skips the review until it is flagged filled, and the CDATA
 * is created up front so Review.Text can be set directly.
 */
using RenbeZo;
using System;
using System.Xml.Serialization;

namespace RenbeZo
{
    [XmlRoot("album-review")]
    public class AlbumReviewResult
    {
        private CDATA review;
        private bool isEmpty = true;

        public bool IsEmpty
        {
            get { return isEmpty; }
            set { isEmpty = value; }
        }

        public AlbumReviewResult()
        {
            this.review = new CDATA();
        }

        [XmlElement("framework-version")]
        public int PluginFrameworkVersion { get; set; }

        [XmlElement("data", Type = typeof(CDATA))]
        public CDATA Review
        {
            get { return review; }
            set { review = value; }
        }
    }
}
