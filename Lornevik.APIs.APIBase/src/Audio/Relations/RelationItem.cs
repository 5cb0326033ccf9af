/*
 * Defines the kinds of artist relation and RelationItem, which names a related artist with that
 * kind and, optionally, its MusicBrainz ID.
 */
namespace Lornevik.APIs.APIBase.Audio.Relations
{
    public enum RelationType
    {
        UNKNOWN,
        BAND_MEMBER,
        Similar
    }

    /// <summary>
    /// An artist related to another one: a band member or a similar artist.
    /// </summary>
    public class RelationItem
    {
        public RelationItem()
        {
        }

        /// <summary>
        /// Copies the three properties one by one; a null source throws NullReferenceException.
        /// </summary>
        public RelationItem(RelationItem source)
        {
            this.ArtistName = source.ArtistName;
            this.RelationType = source.RelationType;
            this.MBID = source.MBID;
        }

        /// <summary>
        /// MBID stays null.
        /// </summary>
        public RelationItem(string artistName, RelationType relationType)
        {
            this.ArtistName = artistName;
            this.RelationType = relationType;
        }

        public string ArtistName { get; set; }
        public RelationType RelationType { get; set; }
        public string MBID { get; set; }
    }
}
