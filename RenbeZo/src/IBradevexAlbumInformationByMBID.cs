namespace RenbeZo
{
    // third party plugins can implement this interface which will cause the
    // application to prefer the new interface in attmepting to lookup albums
    //
    // notice the id requirement, this is because some DB's have different
    // records for the same title if the ID is different people can see what
    // the ID is through reading the doc/manual included with this editor
    public interface IBradevexAlbumInformationByMBID
    {
        /// <summary>
        /// If isPUID is true, id is a PUID rather than an MBID. noDialogs asks the plugin to avoid
        /// user prompts.
        /// </summary>
        string GetAlbumResultByMBID(string id, string albumName, bool isPUID, bool noDialogs);
    }
}
