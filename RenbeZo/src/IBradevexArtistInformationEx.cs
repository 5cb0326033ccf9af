using System.Xml.Serialization;

namespace RenbeZo
{
    // third party plugins can implement this interface which will cause the
    // application to prefer the new interface in attmepting to lookup artists
    public interface IBradevexArtistInformationEx
    {
        /// <summary>
        /// Search returns a page of matches. Result then resolves the itemID of one chosen match.
        /// </summary>
        string GetArtistSearch(string artist, int page);
        string GetArtistResult(string itemID, string data);
    }
}
