namespace Lornevik.APIs.APIBase.Audio
{
    /// <summary>
    /// One search hit; ID is what the client's result call takes back.
    /// </summary>
    public class SearchInformation
    {
        public string ID { get; set; }
    }
}
