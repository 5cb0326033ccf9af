/*
 * One credit on an album or track: a person's name and role.
 */
namespace Lornevik.APIs.APIBase.Audio.Relations
{
    public class InvolvedPersonItem
    {
        public string Role { get; set; }
        public string Name { get; set; }
    }
}
