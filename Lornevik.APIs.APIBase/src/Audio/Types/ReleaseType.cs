/*
 * Names the kinds of release, from singles and albums to audio books and video.
 */
namespace Lornevik.APIs.APIBase.Audio.Types
{
    public enum ReleaseType
    {
        /// <summary>
        /// As the first member, this is value 0, the default of any unset ReleaseType.
        /// </summary>
        Unknown,
        SingleMaxi,
        Album,
        Anthology,
        Bootleg,
        Sampler,
        Soundtrack,
        LivePerformance,
        Compilation,
        AudioBook,
        SoundEffects,
        Video,
        DVD,
        Digital,
        EP
    }
}
