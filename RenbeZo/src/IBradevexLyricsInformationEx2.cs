using System.Xml.Serialization;

namespace RenbeZo
{
    // third party plugins can implement this interface which will cause the
    // application to prefer the new interface in attmepting to lookup lyrics
    public interface IBradevexLyricsInformationEx2
    {
        /// <summary>
        /// Paged lyrics search, followed by a result lookup for the chosen itemID.
        /// </summary>
        string GetLyricsSearch(string title, string artist, int page);
        string GetLyricsResult(string itemID, string data);
    }
}
