/*
 * Supplies small building blocks that the result classes share. These are a CDATA wrapper for long
 * text, the involved-person pair used by AlbumResult, image-match records, a picture folder under
 * the temp path, and fixed XML replies for when no data was found. The image-match struct fills
 * itself field by field from an ImageInformation or from its class counterpart.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using Lornevik.APIs.APIBase.Image;

namespace RenbeZo
{
    public class InvolvedPersonItem
    {
        private string role;
        private string name;

        public InvolvedPersonItem()
        {
        }

        public InvolvedPersonItem(string roleArg, string nameArg)
        {
            this.role = roleArg;
            this.name = nameArg;
        }

        public string Role
        {
            get { return this.role; }
            set { this.role = value; }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }
    }

    /// <summary>
    /// Implements IXmlSerializable so XmlSerializer hands it the writer directly. Text is emitted
    /// as a CDATA section, so characters such as &lt; and &amp; appear unescaped inside it.
    /// </summary>
    public class CDATA : IXmlSerializable
    {
        private string text;

        public CDATA()
        {
        }

        public CDATA(string text)
        {
            this.text = text;
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            // Reads the element's text content back into Text and moves past its end tag.
            this.text = reader.ReadElementContentAsString();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteCData(text);
        }

        #endregion
    }
    
    public static class PluginHelperClass
    {
        /// <summary>
        /// Checks two fixed folder names under the temp path in turn and returns the first that
        /// exists; if neither exists, it creates the first name and returns it. Each path ends with
        /// a backslash, so a file name can be appended directly.
        /// </summary>
        public static String GetPictureTempPath()
        {
            string path = Path.GetTempPath() + "Helium 10\\";
            if (Directory.Exists(path))
            {
                return path;
            }
            else
            {
                path = Path.GetTempPath() + "Helium 9\\";
                if (Directory.Exists(path))
                {
                    return path;
                }
                else
                {
                    path = Path.GetTempPath() + "Helium 10\\";
                    Directory.CreateDirectory(path);
                    return path;
                }
            }
        }
    }

    public struct BradevexImageMatchInfo
    {
        public string ThumbnailFile 
        {
            get;set;
        }

        public string FullSizeURL
        {
            get;
            set;
        }

        public string SourceURL
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public int Width
        {
            get;
            set;
        }

        public int Height
        {
            get;
            set;
        }

        public byte ImageType
        {
            get;
            set;
        }

        public string Source
        {
            get;
            set;
        }

       

        /// <summary>
        /// The thumbnail comes from pictureFile rather than the source, and the other seven fields
        /// are copied across. Because this is a struct, calling it on a copy, such as one read out
        /// of a list, fills only that copy.
        /// </summary>
        public void PopulateFromImageInformation(ImageInformation source, string pictureFile)
        {
            this.ThumbnailFile = pictureFile;
            this.FullSizeURL = source.FullSizeURL;
            this.SourceURL = source.SourceURL;
            this.Description = source.Description;
            this.Width = source.Width;
            this.Height = source.Height;
            this.ImageType = source.ImageType;
            this.Source = source.Source;
        }



        /// <summary>
        /// Same mapping from the class form; its URI150 has no struct counterpart and is dropped,
        /// and its ThumbnailFile is replaced by pictureFile.
        /// </summary>
        public void Populate(BradevexImageMatchInfoClass source, string pictureFile)
        {
            this.ThumbnailFile = pictureFile;
            this.FullSizeURL = source.FullSizeURL;
            this.SourceURL = source.SourceURL;
            this.Description = source.Description;
            this.Width = source.Width;
            this.Height = source.Height;
            this.ImageType = source.ImageType;
            this.Source = source.Source;
        }
          
    }



    public class BradevexImageMatchInfoClass
    {
        public string ThumbnailFile
        {
            get;
            set;
        }

        public string FullSizeURL
        {
            get;
            set;
        }

        public string SourceURL
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public int Width
        {
            get;
            set;
        }

        public int Height
        {
            get;
            set;
        }

        public byte ImageType
        {
            get;
            set;
        }

        public string Source
        {
            get;
            set;
        }

        public string URI150
        {
            get;
            set;
        }
    }





    /// <summary>
    /// Fixed replies for a call that produced nothing: &lt;empty&gt; normally, or &lt;cancelled&gt;
    /// when constructed with true. Both carry framework version 2, like the serialized results.
    /// </summary>
    public class BradevexEmptyPluginResult
    {
        bool cancelled;

        public BradevexEmptyPluginResult()
        {
            this.cancelled = false;
        }

        public BradevexEmptyPluginResult(Boolean cancelledArg)
        {
            this.cancelled = cancelledArg;

        }

        public String toXML()
        {
            if (!this.cancelled)
            {
                return "<empty><framework-version>2</framework-version>No data found</empty>";
            }
            else
            {
                return "<cancelled><framework-version>2</framework-version>No data found</cancelled>";
            }
        }
    }
    
}
