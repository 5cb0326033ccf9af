/*
 * One image of an item: its full-size and source addresses, a description, its width and height, a
 * one-byte type code and where it came from.
 */
namespace Lornevik.APIs.APIBase.Image
{
    public class ImageInformation
    {
        public string FullSizeURL { get; set; }
        public string SourceURL { get; set; }
        public string Description { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public byte ImageType { get; set; }
        public string Source { get; set; }
    }
}
