using System.Linq;

namespace RenbeZo
{
    /// <summary>
    /// The query has already run. The plugin reports progress through callback, saves files as
    /// artist/album/files, and removes folders left empty.
    /// </summary>
    public interface IBradevexMultiDownloadAlbum
    {
        //This function begins the download of the matching album, the query needed to retrieve the
        //album has already been completed.  Expect to hear the plugin call BradevexPluginCallback.NotifyClient
        //shortly after calling this function.  For example you might download the <albumname>.smil containing
        // the coverart and lyrics information for a given album (if the down load fails the lyrics and 
        // other None pictures can't be found).  Files should be saved in folders that mimic how Windows Media
        // saves things: artist/album/files. It is the plugins responsiblity to delete empty album folders and 
        // empty artist folders in the event that all downloads from that folder return 404 
        //
        // input: page (?), artist name, album name, callback adapter
        // output: none
        void MultiDownloadAlbum(int page, string artist, string album, IBradevexPluginCallback callback);
    }
}
