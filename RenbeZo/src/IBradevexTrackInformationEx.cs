using System.Xml.Serialization;

namespace RenbeZo
{
    // third party plugins can implement this interface which will cause the
    // application to prefer the new interface in attmepting to lookup tracks
    public interface IBradevexTrackInformationEx
    {
        /// <summary>
        /// Paged track search, followed by a result lookup for the chosen itemID. extraData passes
        /// any further search input to the plugin.
        /// </summary>
        string GetTrackInformationSearch(string title, string artist, string extraData, int page);
        string GetTrackInformationResult(string itemID, string data);
    }
}
