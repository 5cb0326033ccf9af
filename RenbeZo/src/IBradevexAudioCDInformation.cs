namespace RenbeZo
{
    /// <summary>
    /// Returns HTML whose buttons drive the next step. A miss lets the editor try other plugins.
    /// </summary>
    public interface IBradevexAudioCDInformation
    {
        /// <summary>
        /// This function returns an HTML &lt;body&gt; that should contain the results of the search using the 
        /// given data.  If the artist cannot be found, then the editor will keep trying other plugins.
        /// </summary>
        /// <param name="cdDrive">Drive letter of the audio CD</param>
        /// <returns>An HTML &lt;body&gt; tag with the results of the query between the body. 
        /// Inside of a &lt;form&gt; tags create &lt;input type=button value='Name' [OnClick=(f|r)javascript:Function(args...)]&gt; 
        /// buttons that represent choices to the alorithm.  Clicking a button will contact the host algorithm asynchronously,
        /// and cause the next call to BradevexArtistEditor::IBradevexArtistInformation.GetArtistResult().</returns>
        string GetAudioCDInformation(string cdDrive);
    }
}
