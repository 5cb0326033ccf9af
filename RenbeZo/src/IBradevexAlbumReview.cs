namespace RenbeZo
{
    /// <summary>
    /// A review lookup keyed on title and artist. The plugin warns the user itself when nothing is
    /// found.
    /// </summary>
    public interface IBradevexAlbumReview
    {
        /// This function returns an HTML <body> that should contain the results of the search using the 
        /// given data.  If the album cannot be found then the plugin should warn the user and return
        /// nothing.
        ///
        /// input: title of track
        ///           name of the artist
        /// output:  none
        /// returns:  an HTML body tag with the results of the query between the body
        string GetAlbumReview(string title, string artist);
    }
}
