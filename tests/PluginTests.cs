/*
 * Checks the two AcoustID plug-ins through the host's IBradevex interfaces, with input XML wrapped
 * in mb-input. The album lookup runs through MusicBrainzClientTests.WithoutDialog, so a dialog
 * fails the test instead of blocking it. Results are checked as XML text: fields filled from
 * MusicBrainz, Discogs or Last.fm, or a reply that starts with <empty>.
 */
using RenbeZo;
using Xunit;
using static Tests.StandInFixture;

namespace Tests
{
    /// <summary>
    /// Calls the plug-ins through their interfaces, as the host does, with inputs that give one
    /// candidate or none, so no dialog opens.
    /// </summary>
    [Collection("stand-in")]
    public class AcoustIDPluginTests
    {
        private const string SALT_WIND_PRINT = "<fingerprints><fingerprint duration=\"245\">" + SALT_WIND_FINGERPRINT + "</fingerprint></fingerprints>";
        private const string NO_MATCH_PRINT = "<fingerprints><fingerprint duration=\"100\">AQADNOSUCHPRINT</fingerprint></fingerprints>";
        /// <summary>
        /// Kept as the base interface and cast to the narrower interface each test needs, as a host
        /// would do.
        /// </summary>
        private readonly IBradevexPluginInterface plugin = new AcoustIDPlugin.HeliumMusicManagerPlugin();

        /// <summary>
        /// With noDialogs true the plug-in must not ask the user, so several candidates give the
        /// empty result.
        /// </summary>
        private string Album(string input, bool noDialogs = false)
        {
            return MusicBrainzClientTests.WithoutDialog(() =>
                ((IBradevexAlbumInformationByMBID)plugin).GetAlbumResultByMBID("<mb-input>" + input + "</mb-input>", string.Empty, false, noDialogs));
        }

        [Fact]
        public void ArtistFromFingerprints()
        {
            var artists = (IBradevexArtistInformationByMBID)plugin;
            // The false argument is passed through unchanged.
            string xml = artists.GetArtistResultByMBID("<mb-input>" + SALT_WIND_PRINT + "</mb-input>", false);
            Assert.Contains("<name>The Harbour Lights</name>", xml);
            Assert.Contains("<is-group>true</is-group>", xml);

            // With no fingerprint match the reply is the <empty> result, not an error.
            Assert.StartsWith("<empty>", artists.GetArtistResultByMBID("<mb-input>" + NO_MATCH_PRINT + "</mb-input>", false));
        }

        [Fact]
        public void AlbumFromReleaseID()
        {
            // A release id in the input is used directly, even though a fingerprint is also
            // present.
            string xml = Album("<mb-release-id>" + TIDAL_COLLECTED + "</mb-release-id>" + SALT_WIND_PRINT);
            Assert.Contains("<title>Tidal Collected</title>", xml);
            Assert.Contains("<total-cds>2</total-cds>", xml);
            // The second disc's one track is its track 1 of 1.
            Assert.Matches(@"<current-track>1</current-track>\s*<total-tracks>1</total-tracks>\s*<current-cd>2</current-cd>", xml);
            // No Discogs link: the picture comes from Last.fm.
            Assert.Contains("tidal-collected.png</picture>", xml);
        }

        [Fact]
        public void AlbumFromFingerprintsWithOneMatchAddsDiscogs()
        {
            // With album name and track count the fingerprint gives one release, whose Discogs
            // link brings in the catalogue number and the Discogs picture.
            string xml = Album("<album>Northern Tide</album><total-tracks>3</total-tracks>" + SALT_WIND_PRINT);
            Assert.Contains("<mb-release-id>" + NORTHERN_TIDE + "</mb-release-id>", xml);
            Assert.Contains("<mb-artist-id>" + HARBOUR_LIGHTS + "</mb-artist-id>", xml);
            Assert.Contains("<catalog-number>SALT 017</catalog-number>", xml);
            Assert.Contains("R-4242-front.png</picture>", xml);
        }

        [Fact]
        public void AlbumFromAlbumName()
        {
            // The album name alone finds the release and its artist.
            string xml = Album("<album>Tidal Collected</album>");
            Assert.Contains("<mb-release-id>" + TIDAL_COLLECTED + "</mb-release-id>", xml);
            Assert.Contains("<mb-artist-id>" + HARBOUR_LIGHTS + "</mb-artist-id>", xml);
        }

        [Fact]
        public void AlbumWithoutDialogsLeavesSeveralReleasesUnresolved()
        {
            // Both the fingerprint and the name search find Northern Tide and its live release.
            Assert.StartsWith("<empty>", Album(SALT_WIND_PRINT, true));
            Assert.StartsWith("<empty>", Album("<album>Northern Tide</album>", true));
        }

        [Fact]
        public void AlbumFromDiscogsSearchWhenNoReleaseIsFound()
        {
            // The fingerprint matches nothing and no MusicBrainz release is found, so the album
            // and artist names go to the Discogs search.
            string xml = Album("<album>Paper Lanterns</album><artist>Jonah Pike</artist>" + NO_MATCH_PRINT);
            Assert.Contains("<publisher>Driftwood</publisher>", xml);
            Assert.Contains("<title>Night Ferry</title>", xml);
        }

        [Fact]
        public void AlbumNowhereGivesTheEmptyResult()
        {
            // When MusicBrainz and Discogs both miss, the reply is the <empty> result.
            Assert.StartsWith("<empty>", Album("<album>Unheard Of</album><artist>Nobody At All</artist>" + NO_MATCH_PRINT));
        }

        [Fact]
        public void TrackSearchAndTrackResult()
        {
            var tracks = (IBradevexTrackInformationEx)plugin;
            // The search returns the release MBID as a plain string.
            Assert.Equal(NORTHERN_TIDE, tracks.GetTrackInformationSearch("<mb-input><album>Northern Tide</album><total-tracks>3</total-tracks></mb-input>", string.Empty, string.Empty, 0));
            // This plug-in reads its input from the second argument and returns the bare AcoustID.
            Assert.Equal("9ff43b6a-4f16-427c-93c2-92307ca505e0", tracks.GetTrackInformationResult(string.Empty, "<mb-input>" + SALT_WIND_PRINT + "</mb-input>"));
        }
    }

    [Collection("stand-in")]
    public class AcoustIDTrackPluginTests
    {
        [Fact]
        public void TrackFromFingerprint()
        {
            IBradevexTrackInformationEx plugin = new AcoustIDTrackPlugin.HeliumMusicManagerPlugin();
            // This plug-in instead takes the input as the first argument.
            string xml = plugin.GetTrackInformationResult("<mb-input><fingerprints><fingerprint duration=\"198\">" + LANTERN_BAY_FINGERPRINT + "</fingerprint></fingerprints></mb-input>", string.Empty);

            Assert.Contains("<title>Lantern Bay</title>", xml);
            Assert.Contains("<album>Northern Tide</album>", xml);
            Assert.Contains("<current-track>2</current-track>", xml);
            Assert.Contains("<mb-release-id>" + NORTHERN_TIDE + "</mb-release-id>", xml);

            Assert.StartsWith("<empty>", plugin.GetTrackInformationResult("<mb-input><fingerprints><fingerprint duration=\"100\">AQADNOSUCHPRINT</fingerprint></fingerprints></mb-input>", string.Empty));
            // An album name without a fingerprint is not enough: the reply is empty.
            Assert.StartsWith("<empty>", plugin.GetTrackInformationResult("<mb-input><album>Northern Tide</album></mb-input>", string.Empty));
        }
    }
}
