using System.Linq;

namespace RenbeZo
{
    /// <summary>
    /// Same contract as the album download, with files saved as artist/files. The plugin removes
    /// empty artist folders.
    /// </summary>
    public interface IBradevexMultiDownloadArtist
    {
        //This function begins the download of the matching artist, the query needed to retrieve the
        //artist has already been completed.  Expect to hear the plugin call BradevexPluginCallback.NotifyClient
        //shortly after calling this function.  For example you might download the <artistname>.smil containing
        // the coverart and lyrics information for a given artist (if the down load fails the lyrics) and 
        // other None pictures can't be found).  Files should be saved in folders that mimic how Windows Media
        // saves things: artist/files. It is the plugins responsiblity to delete empty artist folders in
        // the event that all downloads from that folder return 404 
        //
        // input: page (?), artist name, callback adapter
        // output: none
        void MultiDownloadArtist(int page, string artist, IBradevexPluginCallback callback);
    }
}
