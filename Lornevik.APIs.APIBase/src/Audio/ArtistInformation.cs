/*
 * Holds one artist's details in settable properties. The constructor gives an empty biography and
 * empty relation and address lists, so code filling the artist adds to them without a null check.
 */
using System.Collections.Generic;
using Lornevik.APIs.APIBase.Audio.Relations;
using Lornevik.APIs.APIBase.URL;

namespace Lornevik.APIs.APIBase.Audio
{
    /// <summary>
    /// One artist as a client read it; IsEmpty stays true until a lookup filled it.
    /// </summary>
    public class ArtistInformation
    {
        public ArtistInformation()
        {
            IsEmpty = true;
            Biography = new CDATA();
            RelationList = new List<RelationItem>();
            URLList = new List<URLItem>();
        }

        public bool IsEmpty { get; set; }
        public string Name { get; set; }
        public string SortName { get; set; }
        public string BornName { get; set; }
        public CDATA Biography { get; set; }
        public string Country { get; set; }
        /// <summary>
        /// The year fields are plain ints that stay 0 until set, while the matching Date fields
        /// keep text.
        /// </summary>
        public int FormedYear { get; set; }
        public string FormedDate { get; set; }
        public int DisbandedYear { get; set; }
        public string DisbandedDate { get; set; }
        public bool IsGroup { get; set; }
        public string MusicBrainzArtistID { get; set; }
        public string PictureFile { get; set; }
        public List<RelationItem> RelationList { get; set; }
        public List<URLItem> URLList { get; set; }
    }
}
