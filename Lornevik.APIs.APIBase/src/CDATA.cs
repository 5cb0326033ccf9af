namespace Lornevik.APIs.APIBase
{
    /// <summary>
    /// A block of text, such as a biography or lyrics, kept apart from the plain string fields.
    /// </summary>
    public class CDATA
    {
        public CDATA()
        {
        }

        public CDATA(string text)
        {
            this.Text = text;
        }

        public string Text { get; set; }
    }
}
