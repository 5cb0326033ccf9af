/*
 * Sends one form-encoded POST with a duration and a fingerprint to the AcoustID v2 lookup service
 * and returns the raw XML response body as a string. GetAcoustid is the public entry point and
 * only forwards to the private request method. The class keeps no state, so each call builds and
 * sends its own request.
 */
using System.IO;
using System.Net;
using System.Text;

namespace Lornevik.APIs.AcoustID
{
    public class Acoustid
    {
        private string AcoustidWebRequestCall(string duration, string fingerprint, bool liteInformation) //method to fetch data
        {
            var request = WebRequest.Create("http://api.acoustid.org/v2/lookup");
            request.Method = "POST";

            // The full request asks for XML with recordings and releases in compressed form.
            // Duration and fingerprint go into the body without URL encoding, so they must already
            // be valid form text.
            var strPost = string.Format("client=YOUR_ACOUSTID_CLIENT_KEY&format=xml&meta=recordings+releases+compress&duration={0}&fingerprint={1}", duration, fingerprint);

            if (liteInformation)
            {
                // The lite request drops releases and returns recordings only.
                strPost = string.Format("client=YOUR_ACOUSTID_CLIENT_KEY&format=xml&meta=recordings+compress&duration={0}&fingerprint={1}", duration, fingerprint);
            }

            var bytes = Encoding.UTF8.GetBytes(strPost);

            request.ContentType = "application/x-www-form-urlencoded";
            // ContentLength is the UTF-8 byte count, and it must equal the number of bytes written
            // to the request stream below.
            request.ContentLength = bytes.Length;

            Stream os = request.GetRequestStream();
            os.Write(bytes, 0, bytes.Length);	//Push it out there
            os.Close();

            // With WebRequest over HTTP, an error status throws a WebException here instead of
            // returning a body.
            var resPost = request.GetResponse();

            os = resPost.GetResponseStream();

            var dataStream = new StreamReader(os);

            string result = dataStream.ReadToEnd();

            dataStream.Close();
            os.Close();
            resPost.Close();

            return result;

        }

        /// <summary>
        /// Public method to fetch the acoustid data
        /// </summary>
        /// <param name="duration"></param>
        /// <param name="fingerprint"></param>
        /// <param name="liteInformation"></param>
        /// <returns>string XML response</returns>
        public string GetAcoustid(string duration, string fingerprint, bool liteInformation)
        {
            // Passes the arguments through unchanged; any exception from the request reaches the
            // caller.
            return AcoustidWebRequestCall(duration, fingerprint, liteInformation);
        }
    }

}
