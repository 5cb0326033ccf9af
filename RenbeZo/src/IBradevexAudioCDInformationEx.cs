using System.Xml.Serialization;

namespace RenbeZo
{
    // third party plugins can implement this interface which will cause the
    // application to prefer the new interface in attmepting to lookup audio cd
    // information
    public interface IBradevexAudioCDInformationEx
    {
        /// <summary>
        /// Paged search by drive, followed by a result lookup for the chosen itemID.
        /// </summary>
        string GetAudioCDSearch(string cdDrive, int page);
        string GetAudioCDResult(string itemID, string data);
    }
}
