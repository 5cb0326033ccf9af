/*
 * Wraps song lyrics as a <lyrics> element whose text sits in a CDATA-written <data> child. IsEmpty
 * starts true, so toXML skips lyrics until they are flagged filled.
 */
using RenbeZo;
using System;
using System.Xml.Serialization;

namespace RenbeZo
{
    [XmlRoot("lyrics")]
    public class LyricsResult
    {
        private CDATA lyrics;
        private bool isEmpty = true;

        public bool IsEmpty
        {
            get { return isEmpty; }
            set { isEmpty = value; }
        }

        public LyricsResult()
        {
            this.lyrics = new CDATA();
        }

        [XmlElement("framework-version")]
        public int PluginFrameworkVersion { get; set; }

        [XmlElement("data", Type = typeof(CDATA))]
        public CDATA Lyrics
        {
            get { return this.lyrics; }
            set { this.lyrics = value; }
        }
    }
}
