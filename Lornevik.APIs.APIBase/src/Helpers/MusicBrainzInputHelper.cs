/*
 * Reads the host's XML input string into a MusicBrainzInputClass. Text fields are trimmed, numbers
 * go through ReadNumber so bad text becomes 0, and each fingerprint element becomes a
 * FingerPrintItem in document order.
 */
using System.Xml.Linq;

namespace Lornevik.APIs.APIBase.Helpers
{
    public static class MusicBrainzInputHelper
    {
        /// <summary>
        /// Reads the input the host passes to every plug-in call, an XML document such as
        /// &lt;mb-input&gt;&lt;album&gt;…&lt;/album&gt;&lt;artist&gt;…&lt;/artist&gt;&lt;mb-release-id&gt;…&lt;/mb-release-id&gt;
        /// &lt;total-tracks&gt;12&lt;/total-tracks&gt;&lt;cds&gt;1&lt;/cds&gt;&lt;year&gt;1997&lt;/year&gt;
        /// &lt;fingerprints&gt;&lt;fingerprint duration="245"&gt;AQAD…&lt;/fingerprint&gt;&lt;/fingerprints&gt;&lt;/mb-input&gt;.
        /// Every element may be left out; text that is not a number reads as 0.
        /// </summary>
        public static MusicBrainzInputClass ParseMBInput(string input)
        {
            // Malformed XML makes XDocument.Parse throw; the root's name is not checked.
            XElement root = XDocument.Parse(input).Root;
            MusicBrainzInputClass result = new MusicBrainzInputClass();

            result.AlbumName = APIHelper.GetStringValue(root, "album").Trim();
            result.Artist = APIHelper.GetStringValue(root, "artist").Trim();
            result.MBReleaseID = APIHelper.GetStringValue(root, "mb-release-id").Trim();
            // int.TryParse allows white space around the digits, so " 12 " gives 12 without
            // trimming, while "twelve" gives 0.
            result.TotalTracks = ReadNumber(APIHelper.GetStringValue(root, "total-tracks"));
            result.CDs = ReadNumber(APIHelper.GetStringValue(root, "cds"));
            result.Year = ReadNumber(APIHelper.GetStringValue(root, "year"));

            // Without a fingerprints element the list stays empty.
            XElement fingerprints = root.Element("fingerprints");
            if (fingerprints != null)
            {
                foreach (XElement fingerprint in fingerprints.Elements("fingerprint"))
                {
                    // The duration attribute, e.g. "245", becomes 245 seconds.
                    result.FingerPrints.Add(new FingerPrintItem
                    {
                        Duration = ReadNumber(APIHelper.GetStringValue(fingerprint.Attribute("duration"))),
                        Fingerprint = fingerprint.Value.Trim()
                    });
                }
            }
            return result;
        }

        private static int ReadNumber(string text)
        {
            int value;
            // A null text, or one beyond int's range such as "99999999999", also fails TryParse
            // and gives 0.
            return int.TryParse(text, out value) ? value : 0;
        }
    }
}
