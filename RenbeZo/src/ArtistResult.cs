/*
 * Holds an artist's metadata for output as an <artist> element and combines it with data from
 * another source. Both merge methods branch on IsEmpty. While this object is still empty, every
 * field is taken from the source and IsEmpty is copied from it. After that, only null, empty or
 * non-positive fields are filled, and relations and URLs are appended when not yet present.
 * MergeWithArtistInformation converts from ArtistInformation, turning its bool group flag into
 * "true" or an empty string and its URL items into plain strings; MergeWith takes another
 * ArtistResult.
 */
using RenbeZo;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Lornevik.APIs.APIBase.Audio;
using Lornevik.APIs.APIBase.Audio.Relations;
using Lornevik.APIs.APIBase.URL;

namespace RenbeZo
{
    [XmlRoot("artist")]
    public class ArtistResult
    {
        private CDATA biography;
        private List<String> urlList;
        private List<RelationItem> relationList;
        /// <summary>
        /// Chooses which branch the merges take and whether toXML writes this artist; it starts
        /// true.
        /// </summary>
        private bool isEmpty = true;

        public bool IsEmpty
        {
            get { return isEmpty; }
            set { isEmpty = value; }
        }

        public ArtistResult()
        {
            this.biography = new CDATA();
            this.urlList = new List<string>();
            this.relationList = new List<RelationItem>();
        }

        [XmlElement("framework-version")]
        public int PluginFrameworkVersion { get; set; }
        
        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("sort-name")]
        public string SortName { get; set; }

        [XmlElement("born-name")]
        public string BornName { get; set; }

        [XmlElement("picture")]
        public string PictureFile { get; set; }

        [XmlElement("formed-year")]
        public int FormedYear { get; set; }

        [XmlElement("formed-date")]
        public string FormedDate { get; set; }        

        [XmlElement("disbanded-year")]
        public int DisbandedYear { get; set; }

        [XmlElement("disbanded-date")]
        public string DisbandedDate { get; set; }

        [XmlElement("country")]
        public string Country { get; set; }

        /// <summary>
        /// A string rather than a bool: "true" for a group, otherwise empty, or whatever MergeWith
        /// copied from another result.
        /// </summary>
        [XmlElement("is-group")]
        public string IsGroup { get; set; }

        [XmlElement("mb-artist-id")]
        public string MusicBrainzArtistID { get; set; }

        [XmlElement("biography", Type = typeof(CDATA))]
        public CDATA Biography
        {
            get { return biography; }
            set { biography = value; }
        }

        [XmlArray("urls")]
        [XmlArrayItem("url", typeof(string))]
        public List<String> URLList
        {
            get { return urlList; }
            set { urlList = value; }
        }


        [XmlArray("relations")]
        [XmlArrayItem("relation", typeof(RelationItem))]
        public List<RelationItem> RelationList
        {
            get { return relationList; }
            set { relationList = value; }
        }

        /// <summary>
        /// Relations match on artist name and relation type with exact, case-sensitive comparison,
        /// unlike the case-insensitive person check in AlbumResult.
        /// </summary>
        private Boolean itemExistsInRelationList(RelationItem sourceItem)
        {
            foreach (RelationItem ri in relationList)
            {
                if (ri.ArtistName == sourceItem.ArtistName && 
                    ri.RelationType == sourceItem.RelationType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses exact string Equals, so URLs that differ only in case or a trailing slash are kept
        /// as separate entries.
        /// </summary>
        private Boolean itemExistsInURLList(string theUrl)
        {
            foreach (String url in urlList)
            {
                if (url.Equals(theUrl))
                {
                    return true;
                }
            }
            return false;
        }

        public void MergeWithArtistInformation(ArtistInformation res)
        {
            // First merge: every field is overwritten from res and res's IsEmpty is taken over. If
            // res is itself empty, this stays empty and the next call copies everything again.
            if (isEmpty)
            {
                
                this.isEmpty = res.IsEmpty;
                this.biography.Text = res.Biography.Text;
                this.BornName = res.BornName;
                this.Country = res.Country;
                this.DisbandedDate = res.DisbandedDate;
                this.DisbandedYear = res.DisbandedYear;
                this.FormedDate = res.FormedDate;
                this.FormedYear = res.FormedYear;
                // Once IsGroup is "true" it stays so; otherwise it follows res and becomes "true"
                // or an empty string.
                if (this.IsGroup != "true")
                {
                    if (res.IsGroup)
                    {
                        this.IsGroup = "true";
                    }
                    else
                    {
                        this.IsGroup = "";
                    }  
                }
              
                this.Name = res.Name;
                this.MusicBrainzArtistID = res.MusicBrainzArtistID;
                this.PictureFile = res.PictureFile;
                foreach (RelationItem ri in res.RelationList)
                {
                    // No duplicate check runs in this branch, so every relation in res is added,
                    // repeats included.
                    RelationItem newRI = new RelationItem(ri);

                    this.relationList.Add(newRI);
                }
                this.SortName = res.SortName;
                foreach (URLItem urlItem in res.URLList)
                {
                    // Only each item's URL string is kept.
                    this.URLList.Add(urlItem.URL);
                }
            }
            else
            {
                // Later merges only fill gaps, and set values win. Example: FormedYear 1990 stays
                // even if res says 1991, while FormedYear 0 becomes 1991.
                if (string.IsNullOrEmpty(this.biography.Text))
                {
                    this.biography.Text = res.Biography.Text;
                }

                if (string.IsNullOrEmpty(this.BornName))
                {
                    this.BornName = res.BornName;
                }

                if (string.IsNullOrEmpty(this.Country))
                {
                    this.Country = res.Country;
                }

                if (string.IsNullOrEmpty(this.DisbandedDate))
                {
                    this.DisbandedDate = res.DisbandedDate;
                }

                if (this.DisbandedYear <= 0)
                {
                    this.DisbandedYear = res.DisbandedYear;
                }

                if (string.IsNullOrEmpty(this.FormedDate))
                {
                    this.FormedDate = res.FormedDate;
                }

                if (this.FormedYear <= 0)
                {
                    this.FormedYear = res.FormedYear;
                }

                // IsGroup can only move from empty to "true"; a false res leaves it as it is.
                if (string.IsNullOrEmpty(this.IsGroup) && res.IsGroup)
                {
                    this.IsGroup = "true";
                }

                if (string.IsNullOrEmpty(this.Name))
                {
                    this.Name = res.Name;
                }

                if (string.IsNullOrEmpty(this.PictureFile))
                {
                    this.PictureFile = res.PictureFile;
                }

                // Each relation is checked against the growing list, so repeats inside res are
                // dropped as well as ones already present.
                foreach (RelationItem ri in res.RelationList)
                {
                    if (!itemExistsInRelationList(ri))
                    {
                        RelationItem newRI = new RelationItem(ri);

                        this.relationList.Add(newRI);
                    }
                }

                if (string.IsNullOrEmpty(this.MusicBrainzArtistID))
                {
                    this.MusicBrainzArtistID = res.MusicBrainzArtistID;
                }

                if (string.IsNullOrEmpty(this.SortName))
                {
                    this.SortName = res.SortName;
                }

                // URLs follow the same rule: a URL is appended only when no equal string is
                // already in the list.
                foreach (URLItem urlItem in res.URLList)
                {
                    if (!itemExistsInURLList(urlItem.URL))
                    {
                        this.urlList.Add(urlItem.URL);
                    }
                }
            }

        }
        
        /// <summary>
        /// Applies the same branch-on-IsEmpty rules with another ArtistResult as the source. In the
        /// empty branch, res's biography, relation list and URL list are assigned by reference, so
        /// both objects then share those instances and later additions through one appear in the
        /// other.
        /// </summary>
        public void MergeWith(ArtistResult res)
        {
            if (isEmpty)
            {
                this.isEmpty = res.IsEmpty;
                this.biography = res.biography;
                this.BornName = res.BornName;
                this.Country = res.Country;
                this.DisbandedDate = res.DisbandedDate;
                this.DisbandedYear = res.DisbandedYear;
                this.FormedDate = res.FormedDate;
                this.FormedYear = res.FormedYear;
                // Copied as it is, so here an existing "true" can be replaced by any value from
                // res.
                this.IsGroup = res.IsGroup;
                this.Name = res.Name;
                this.PictureFile = res.PictureFile;
                this.RelationList = res.RelationList;
                this.SortName = res.SortName;
                this.URLList = res.URLList;
                this.MusicBrainzArtistID = res.MusicBrainzArtistID;
            }
            else
            {
                if (string.IsNullOrEmpty(this.biography.Text))
                {
                    this.biography.Text = res.biography.Text;
                }

                if (string.IsNullOrEmpty(this.BornName))
                {
                    this.BornName = res.BornName;
                }

                if (string.IsNullOrEmpty(this.Country))
                {
                    this.Country = res.Country;
                }

                if (string.IsNullOrEmpty(this.DisbandedDate))
                {
                    this.DisbandedDate = res.DisbandedDate;
                }

                if (this.DisbandedYear <= 0)
                {
                    this.DisbandedYear = res.DisbandedYear;
                }

                if (string.IsNullOrEmpty(this.FormedDate))
                {
                    this.FormedDate = res.FormedDate;
                }

                if (this.FormedYear <= 0)
                {
                    this.FormedYear = res.FormedYear;
                }

                // Unlike the ArtistInformation merge, any non-empty value from res fills an empty
                // IsGroup, not just "true".
                if (string.IsNullOrEmpty(this.IsGroup))
                {
                    this.IsGroup = res.IsGroup;
                }

                if (string.IsNullOrEmpty(this.Name))
                {
                    this.Name = res.Name;
                }

                if (string.IsNullOrEmpty(this.MusicBrainzArtistID))
                {
                    this.MusicBrainzArtistID = res.MusicBrainzArtistID;
                }

                if (string.IsNullOrEmpty(this.PictureFile))
                {
                    this.PictureFile = res.PictureFile;
                }

                foreach (RelationItem ri in res.relationList)
                {
                    if (!itemExistsInRelationList(ri))
                    {
                        // Built from ArtistName and RelationType only, whereas
                        // MergeWithArtistInformation passes the whole source item to the
                        // constructor.
                        RelationItem newRI = new RelationItem(ri.ArtistName, ri.RelationType);
                        this.relationList.Add(newRI);
                    }
                }


              

                if (string.IsNullOrEmpty(this.SortName))
                {
                    this.SortName = res.SortName;
                }

                foreach (string url in res.urlList)
                {
                    if (!itemExistsInURLList(url))
                    {
                        this.urlList.Add(url);
                    }
                }
            }
        }
    }
}
