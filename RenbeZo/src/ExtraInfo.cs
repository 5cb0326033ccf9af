/*
 * Reads an XML text into ExtraTrackInfoItem records, one per child element of the document's
 * second top-level node. Each record takes its duration from the length attribute, its PUID from
 * puid and its file name from the element's first child node.
 */
using System.Collections.Generic;
using System.Xml;

namespace RenbeZo
{
    public class ExtraTrackInfoItem
    {
        public string filename;
        public int duration;
        public string PUID;

        public ExtraTrackInfoItem()
        {
        }
    }

    public static class ExtraInfo
    {
        public static void ParseExtraInfo(string xmlExtraInfo, out List<ExtraTrackInfoItem> resultList)
        {
            resultList = new List<ExtraTrackInfoItem>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xmlExtraInfo);

            // Expects a leading node such as an XML declaration before the root; the walk then
            // goes into the root's children.
            XmlNode node = doc.FirstChild;
            node = node.NextSibling;
            node = node.FirstChild;

            while (node != null)
            {
                ExtraTrackInfoItem item = new ExtraTrackInfoItem();
                item.duration = int.Parse(node.Attributes.GetNamedItem("length").Value);
                item.PUID = node.Attributes.GetNamedItem("puid").Value;
                item.filename = node.FirstChild.Value;
                resultList.Add(item);

                node = node.NextSibling;
            }
        }
    }
}
