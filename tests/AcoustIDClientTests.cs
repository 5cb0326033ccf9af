using System.Linq;
using Lornevik.APIs.AcoustID;
using Xunit;
using static Tests.StandInFixture;

namespace Tests
{
    [Collection("stand-in")]
    public class AcoustIDClientTests
    {
        /// <summary>
        /// One client serves every test, but xUnit builds a new class instance for each test, so no
        /// state carries over between tests.
        /// </summary>
        private readonly AcoustIDClient client = new AcoustIDClient();
        /// <summary>
        /// A duration of 245 and the shared fingerprint resolve to one AcoustID, one recording and
        /// three releases, as the tests below assert.
        /// </summary>
        private const string SALT_WIND_INPUT = "<fingerprints><fingerprint duration=\"245\">" + SALT_WIND_FINGERPRINT + "</fingerprint></fingerprints>";
        // Its AcoustID also links a recording that MusicBrainz does not hold, which the service lists by id alone.
        private const string LOW_WATER_INPUT = "<fingerprints><fingerprint duration=\"301\">AQADtEmUaEkSRZEGAAAAAAAAAAAALOWWATER</fingerprint></fingerprints>";
        /// <summary>
        /// Matches nothing, so it drives the empty-result paths in the last test and serves as the
        /// first, failing entry in the artist test.
        /// </summary>
        private const string NO_MATCH_INPUT = "<fingerprints><fingerprint duration=\"100\">AQADNOSUCHPRINT</fingerprint></fingerprints>";

        [Fact]
        public void AcoustIDFromFingerprintIsTheIDItself()
        {
            // The result is the AcoustID string itself, not a MusicBrainz id.
            Assert.Equal("9ff43b6a-4f16-427c-93c2-92307ca505e0", client.GetAcoustIDFromFingerprint(Input(SALT_WIND_INPUT)));
        }

        [Fact]
        public void ArtistFromTheFirstFingerprintThatMatches()
        {
            // The first fingerprint finds nothing, so the artist comes from the second. This shows
            // the client moves on to later fingerprints instead of stopping at the first miss.
            var input = Input("<fingerprints><fingerprint duration=\"100\">AQADNOSUCHPRINT</fingerprint>" +
                              "<fingerprint duration=\"198\">" + LANTERN_BAY_FINGERPRINT + "</fingerprint></fingerprints>");
            Assert.Equal(HARBOUR_LIGHTS, client.GetArtistMBIDFromFingerprint(input));
            Assert.Equal(HARBOUR_LIGHTS, client.GetArtistMBIDFromFingerprint(Input(LOW_WATER_INPUT)));
        }

        [Fact]
        public void ReleasesFromFingerprintAreFilteredByTheInput()
        {
            string artist;
            var all = client.GetMBReleasesFromFingerprint(Input(SALT_WIND_INPUT), false, out artist);
            Assert.Equal(HARBOUR_LIGHTS, artist);
            Assert.Equal(new[] { "Northern Tide", "Tidal Collected", "Northern Tide (Live)" }, all.Select(r => r.Title));

            // Album name, total tracks, disc count and year together narrow the three releases to
            // one. The disc count comes back as the string "1", not a number.
            var filtered = client.GetMBReleasesFromFingerprint(
                Input("<album>Northern Tide</album><total-tracks>3</total-tracks><cds>1</cds><year>1997</year>" + SALT_WIND_INPUT), false, out artist);
            Assert.Equal(NORTHERN_TIDE, filtered.Single().MBID);
            Assert.Equal("1", filtered[0].CDs);

            // Only two titles come back here, not the three that Salt Wind gives.
            var lowWater = client.GetMBReleasesFromFingerprint(Input(LOW_WATER_INPUT), false, out artist);
            Assert.Equal(new[] { "Northern Tide", "Tidal Collected" }, lowWater.Select(r => r.Title));
        }

        [Fact]
        public void CatalogueVerificationKeepsTheFirstKnownReleaseOfEachRecording()
        {
            string artist;
            // With the second argument true, the compilation drops out and the studio and live
            // releases stay in their original order.
            var releases = client.GetMBReleasesFromFingerprint(Input(SALT_WIND_INPUT), true, out artist);
            Assert.Equal(new[] { "Northern Tide", "Northern Tide (Live)" }, releases.Select(r => r.Title));
        }

        [Fact]
        public void RecordingFromFingerprintPrefersTheDurationMatch()
        {
            // Single() asserts that exactly one recording is returned even though the AcoustID
            // links several releases.
            var recording = client.GetRecordingFromFingerprint(Input(SALT_WIND_INPUT)).Single();
            Assert.Equal("Salt Wind", recording.Title);
            Assert.Equal(SALT_WIND, recording.RecordingMBID);
            Assert.Equal(HARBOUR_LIGHTS, recording.ArtistMBID);
        }

        [Fact]
        public void FingerprintWithNoMatchGivesEmptyResults()
        {
            var input = Input(NO_MATCH_INPUT);
            string artist;
            Assert.Equal(string.Empty, client.GetAcoustIDFromFingerprint(input));
            Assert.Equal(string.Empty, client.GetArtistMBIDFromFingerprint(input));
            Assert.Empty(client.GetMBReleasesFromFingerprint(input, true, out artist));
            // The out artist is the empty string, not null, when nothing matches.
            Assert.Equal(string.Empty, artist);
            // Even with no match the method returns a list of one recording, whose Title is left
            // null.
            Assert.Null(client.GetRecordingFromFingerprint(input).Single().Title);
        }
    }
}
