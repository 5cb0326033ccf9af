using System;
using System.Net;
using System.IO;

namespace RenbeZo
{
    /// <summary>
    /// Custom WebClient class to allow for timeouts.
    /// </summary>
    public class WebDownload : WebClient
    {
        /// <summary>
        /// Value is applied to each request created by this client, in milliseconds.
        /// </summary>
        private int _timeout;

        /// <summary>
        /// Timeout in milliseconds, default = 60,000 msec
        /// </summary>
        public int Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        public WebDownload()
        {
            _timeout = 60000;
        }

        /// <summary>
        /// Defines custom timeout.
        /// </summary>
        /// <param name="timeout">Timeout in milliseconds</param>
        public WebDownload(int timeout)
        {
            _timeout = timeout;
        }

        /// <summary>
        /// Every WebClient call goes through here, so the timeout covers OpenRead as well as the
        /// other download methods.
        /// </summary>
        protected override WebRequest GetWebRequest(Uri address)
        {
            var result = base.GetWebRequest(address);
            result.Timeout = _timeout;
            return result;
        }
    }

    public class WebUtils
    {
        /// <summary>
        /// Uses the 60-second default timeout. The caller owns the returned stream and must dispose
        /// it.
        /// </summary>
        public static Stream GetStreamFromUrlEx(string url)
        {
            WebDownload webClient = new WebDownload();
            Stream urlStream = webClient.OpenRead(url);
            return urlStream;
        }

        public static string GetHtmlEx(string url)
        {
            using (var sr = new StreamReader(GetStreamFromUrlEx(url)))
            {
                return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// A plain WebClient with the framework's default request timeout.
        /// </summary>
        public static Stream GetStreamFromUrl(string url)
        {
            WebClient webClient = new WebClient();
            Stream urlStream = webClient.OpenRead(url);
            return urlStream;
        }

        public static string GetHtml(string url)
        {
            using (var sr = new StreamReader(GetStreamFromUrl(url)))
            {
                return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// The response is copied into memory, which the image keeps as its open stream.
        /// </summary>
        private static System.Drawing.Image ImageFromResponse(WebRequest request)
        {
            using (WebResponse response = request.GetResponse())
            {
                var data = new MemoryStream();
                response.GetResponseStream().CopyTo(data);
                data.Position = 0;
                return System.Drawing.Image.FromStream(data);
            }
        }

        /// <summary>
        /// Retrieve an image from the specified url, and save it to a local file. This routine
        /// errors silently, and will return true if successful.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="resultingFilename"></param>
        /// <returns></returns>
        public static Boolean GetImageFromURL(string url, ref string resultingFilename)
        {
            // A null url does not return here. It reaches WebRequest.Create, and the exception
            // that follows is not one of those caught below.
            if (url == String.Empty) return false;

            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.UserAgent = "HelumMusicManager/0.1 +http://www.musicmanager.example";
                request.Method = "GET";

                System.Drawing.Image image;
                // The image is disposed once it is saved.
                image = ImageFromResponse(request);
                try
                {
                    // set the file extension based on the image type
                    if (image.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.Bmp.Guid)
                    {
                        resultingFilename = Path.ChangeExtension(resultingFilename, ".bmp");
                    }
                    else if (image.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.Gif.Guid)
                    {
                        resultingFilename = Path.ChangeExtension(resultingFilename, ".gif");
                    }
                    else if (image.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.Jpeg.Guid)
                    {
                        resultingFilename = Path.ChangeExtension(resultingFilename, ".jpg");
                    }
                    else if (image.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.Png.Guid)
                    {
                        resultingFilename = Path.ChangeExtension(resultingFilename, ".png");
                    }

                    // save the image
                    image.Save(resultingFilename);
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    image.Dispose();
                }
                return true;
            }
            catch (System.Net.WebException)
            {
                return false;
            }
            catch (System.ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Retrieve an image from the specified URL, download it and save it to the local machine.
        /// This routine will return true if successful.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="resultingFilename"></param>
        /// <returns></returns>
        public static bool GetImageFromURL(string url, string resultingFilename, out int Width, out int Height)
        {
            try
            {
                var request = WebRequest.Create(url);

                System.Drawing.Image image;
                image = ImageFromResponse(request);
                Width = image.Width;
                Height = image.Height;

                image.Save(resultingFilename);
                image.Dispose();

                return true;
            }
            catch (System.Net.WebException)
            {
                Width = 0;
                Height = 0;

                return false;
            }
            catch (System.ArgumentException)
            {
                Width = 0;
                Height = 0;

                return false;
            }
        }

        /// <summary>
        /// Download an image and return it as an Image object 
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static System.Drawing.Image GetImageFromURL(string url)
        {
            try
            {
                var request = WebRequest.Create(url);
                System.Drawing.Image image;
                image = ImageFromResponse(request);
                return image;
            }
            catch (System.Net.WebException ex)
            {
                throw new System.Net.WebException(String.Format("Failed to download the image at '{0}'", url), ex);
            }
            catch (System.ArgumentException ex)
            {
                throw new System.Net.WebException(String.Format("Failed to retrieve the image at '{0}'", url), ex);
            }
        }
    }
}
