using System.Xml.Serialization;

namespace RenbeZo
{
    // third party plugins can implement this interface which will cause the
    // application to prefer the new interface in attmepting to lookup tracks
    //
    // notice the id requirement, this is because some DB's have different
    // records for the same title if the ID is different people can see what
    // the ID is through reading the doc/manual included with this editor
    public interface IBradevexArtistInformationByMBID
    {
        /// <summary>
        /// As with albums, isPUID marks id as a PUID instead of an MBID.
        /// </summary>
        string GetArtistResultByMBID(string id, bool isPUID);
    }
}
