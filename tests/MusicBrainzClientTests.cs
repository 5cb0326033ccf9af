/*
 * Checks MusicBrainzClient's lookups of releases, artists, recordings and PUIDs, including
 * per-disc track numbering and the group or person fields. Calls that could show the
 * release-choice dialog go through WithoutDialog, which runs them on a background STA thread and
 * fails the test if they block for 30 seconds. Unknown ids throw WebException.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using Lornevik.APIs.APIBase.Audio.Relations;
using Lornevik.APIs.APIBase.URL;
using Lornevik.APIs.MusicBrainz;
using Xunit;
using static Tests.StandInFixture;

namespace Tests
{
    [Collection("stand-in")]
    public class MusicBrainzClientTests
    {
        private readonly MusicBrainzClient client = new MusicBrainzClient();

        /// <summary>
        /// Runs a call that must not open the release dialog; a dialog left open fails the test.
        /// </summary>
        public static T WithoutDialog<T>(Func<T> call)
        {
            // Set by the worker thread and read only after Join succeeds.
            T result = default(T);
            // A background thread cannot keep the test process alive if a dialog leaves it
            // hanging.
            var thread = new Thread(() => result = call()) { IsBackground = true };
            // Windows Forms dialogs need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // A timed-out Join means the call is still waiting, so the test fails with the given
            // message.
            Assert.True(thread.Join(TimeSpan.FromSeconds(30)), "the call waited on a dialog");
            return result;
        }

        [Fact]
        public void ReleaseIDByAlbumNameOffersOneMatchingReleaseOnce()
        {
            // Set to null because the compiler cannot see the assignment inside the lambda, and
            // the variable is read after it.
            string artist = null;
            // The "!" in the album name still finds the release, and the three-track count leaves
            // one candidate, so no dialog is shown.
            string release = WithoutDialog(() => client.GetReleaseIDByAlbumName(Input("<album>Northern Tide!</album><total-tracks>3</total-tracks>"), out artist));

            Assert.Equal(NORTHERN_TIDE, release);
            Assert.Equal(HARBOUR_LIGHTS, artist);

            // A "#" in the name stays in the search.
            Assert.Equal("e6a1b2c3-d4e5-4f60-8a7b-9c0d1e2f3a04", WithoutDialog(() => client.GetReleaseIDByAlbumName(Input("<album>#1 Singles</album>"), out artist)));
        }

        [Fact]
        public void ReleaseIDByAlbumNameIsEmptyWithoutAGoodHit()
        {
            string artist;
            // Called directly, without WithoutDialog, because a miss returns before any dialog.
            // The out artist is then the empty string.
            Assert.Equal(string.Empty, client.GetReleaseIDByAlbumName(Input("<album>Unheard Of</album>"), out artist));
            Assert.Equal(string.Empty, artist);
        }

        [Fact]
        public void AlbumByReleaseIDNumbersTracksPerDisc()
        {
            var album = client.GetAlbumInformationByMBID(TIDAL_COLLECTED);

            Assert.Equal("Tidal Collected", album.Title);
            // The three tracks sit on discs 1, 1, 2, so numbering restarts on each disc (1, 2, 1).
            Assert.Equal(new[] { 1, 2, 1 }, album.TrackList.Select(t => t.CurrentTrack));
            Assert.Equal(new[] { 1, 1, 2 }, album.TrackList.Select(t => t.CurrentCD));
            // TotalTracks counts the tracks on each track's own disc ("2", "2", "1"), while
            // TotalCDs is 2 for every track.
            Assert.Equal(new[] { "2", "2", "1" }, album.TrackList.Select(t => t.TotalTracks));
            Assert.All(album.TrackList, t => Assert.Equal(2, t.TotalCDs));
            Assert.Equal(245, album.TrackList[0].Duration);
            Assert.Equal(SALT_WIND, album.TrackList[0].RecordingMBID);
            Assert.Equal("Harbour Lights, The", album.TrackList[0].SortArtist);
            // A release with no Discogs link gives the empty string, not null.
            Assert.Equal(string.Empty, album.DiscogsURL);

            var linked = client.GetAlbumInformationByMBID(NORTHERN_TIDE);
            Assert.Equal("http://www.discogs.com/release/4242", linked.DiscogsURL);
            Assert.Equal("B000002HLT", linked.ASIN);
        }

        [Fact]
        public void ArtistByIDReadsGroupMembersAndLinks()
        {
            var artist = client.GetArtistInformationByMBID(HARBOUR_LIGHTS);

            Assert.Equal("The Harbour Lights", artist.Name);
            Assert.Equal("Harbour Lights, The", artist.SortName);
            Assert.Equal("United Kingdom", artist.Country);
            Assert.True(artist.IsGroup);
            Assert.Equal(1988, artist.FormedYear);
            Assert.Equal(2004, artist.DisbandedYear);
            Assert.Equal(new[] { "Mira Solberg", "Jonah Pike" }, artist.RelationList.Select(r => r.ArtistName));
            Assert.All(artist.RelationList, r => Assert.Equal(RelationType.BAND_MEMBER, r.RelationType));
            // The URL types keep the order in which the links are read.
            Assert.Equal(new[] { URLType.DISCOGS, URLType.WIKIPEDIA, URLType.HOMEPAGE }, artist.URLList.Select(u => u.Type).ToArray());
        }

        [Fact]
        public void PersonIsNoGroupWithoutAnEndYear()
        {
            // An artist with no end year is read as a person: IsGroup is false and DisbandedYear
            // is 0.
            var artist = client.GetArtistInformationByMBID("a74b1b7f-71a5-4011-9441-d0b5e4122711");

            Assert.False(artist.IsGroup);
            Assert.Equal("Norway", artist.Country);
            Assert.Equal(1966, artist.FormedYear);
            Assert.Equal(0, artist.DisbandedYear);
        }

        [Fact]
        public void ArtistByRecordingAndByPUID()
        {
            Assert.Equal(HARBOUR_LIGHTS, client.GetArtistInformationByRecordingID(SALT_WIND).MusicBrainzArtistID);
            Assert.Equal("The Harbour Lights", client.GetArtistInformationByPUID(SALT_WIND_PUID).Name);
        }

        [Fact]
        public void PUIDLookups()
        {
            // GetRecodingIDByPUID is spelled that way in the client and is called as it stands.
            Assert.Equal(SALT_WIND, client.GetRecodingIDByPUID(SALT_WIND_PUID));
            Assert.Equal(HARBOUR_LIGHTS, client.GetArtistMBIDByPUID(SALT_WIND_PUID));

            var releases = client.GetReleasesListByPUID(SALT_WIND_PUID);
            Assert.Equal(new[] { "Northern Tide", "Tidal Collected", "Northern Tide (Live)" }, releases.Select(r => r.Name));
            // Releases found by PUID carry a TrackOffset of -1.
            Assert.All(releases, r => Assert.Equal(-1, r.TrackOffset));

            var track = client.GetTrackInfoByPUIDAsMBTrack(SALT_WIND_PUID);
            Assert.Equal("Salt Wind", track.Title);
            Assert.Equal("Northern Tide", track.Album);
            Assert.Equal(245, track.Duration);
            // The last official release of the first recording gives the year.
            Assert.Equal(2005, track.ReleaseYear);

            // GetTrackInfoByPUID gives the artist name and the same year as the MBTrack variant
            // above.
            var info = client.GetTrackInfoByPUID(SALT_WIND_PUID);
            Assert.Equal("The Harbour Lights", info.Artist);
            Assert.Equal(2005, info.ReleaseYear);
        }

        [Fact]
        public void TrackByIDIsFilledFromTheRecording()
        {
            var track = client.GetTrackInfoByID(SALT_WIND);

            Assert.Equal("Salt Wind", track.Title);
            Assert.Equal(245, track.Duration);
            Assert.Equal("The Harbour Lights", track.Artist);
            Assert.Equal(HARBOUR_LIGHTS, track.ArtistID);
        }

        [Fact]
        public void UnknownIDsThrow()
        {
            // An unknown MBID throws WebException here, where the Last.fm client returns an empty
            // result.
            Assert.Throws<WebException>(() => client.GetArtistInformationByMBID("00000000-0000-0000-0000-000000000000"));
            Assert.Throws<WebException>(() => client.GetRecodingIDByPUID("00000000-0000-0000-0000-000000000000"));
        }
    }
}
