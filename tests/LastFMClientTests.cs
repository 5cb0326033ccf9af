/*
 * Checks LastFMClient's lookups of tracks, albums and artists by MBID and by name, its
 * similar-track and suggested-artist lists, and its scrobble and now-playing reports. The report
 * tests then read what the fixture's server recorded in standIn.Server.Scrobbles, under a lock, to
 * check method, album and timestamp. Lookups of unknown ids either give results marked empty or
 * throw HttpException.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using Lornevik.APIs.APIBase.Audio.Relations;
using Lornevik.APIs.LastFM;
using Xunit;
using static Tests.StandInFixture;

namespace Tests
{
    [Collection("stand-in")]
    public class LastFMClientTests
    {
        private readonly LastFMClient client = new LastFMClient();
        /// <summary>
        /// Gives the report tests access to the scrobbles the fixture's server has recorded.
        /// </summary>
        private readonly StandInFixture standIn;

        public LastFMClientTests(StandInFixture standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void TrackByIDGivesItsAlbumAndPosition()
        {
            // The track lookup also fills in the album, its MBID and the track's position in it
            // (2).
            var track = client.GetTrackInformationByMBID("0f0e7a2c-1a11-4c3b-9d7e-6b1e2a000002");
            Assert.Equal("Lantern Bay", track.Title);
            Assert.Equal(HARBOUR_LIGHTS, track.ArtistMBID);
            Assert.Equal(2, track.CurrentTrack);
            Assert.Equal("Northern Tide", track.Album);
            Assert.Equal(NORTHERN_TIDE, track.AlbumMBID);
        }

        [Fact]
        public void AlbumByIDAndByName()
        {
            // With 0 as the second argument a picture is downloaded, and the file exists on disk.
            var album = client.GetAlbumInformationByMBID(NORTHERN_TIDE, 0);
            Assert.False(album.IsEmpty);
            Assert.Equal("The Harbour Lights", album.AlbumArtist);
            Assert.Equal(new[] { "Salt Wind", "Lantern Bay", "Low Water" }, album.TrackList.Select(t => t.Title));
            Assert.True(File.Exists(album.PictureFile));

            // The artist is given in lower case and still matches, so the name lookup ignores
            // case.
            var byName = client.GetAlbumInformationByName("Tidal Collected", "the harbour lights", 0);
            Assert.Equal(3, byName.TrackList.Count);
            Assert.EndsWith("tidal-collected.png", byName.PictureFile);
        }

        [Fact]
        public void AlbumPictureIsSkippedWhenTheCallerHasOneAsLarge()
        {
            // With 3 as the second argument no picture is fetched and PictureFile stays null,
            // while 0 above does fetch one.
            Assert.Null(client.GetAlbumInformationByMBID(NORTHERN_TIDE, 3).PictureFile);
        }

        [Fact]
        public void ArtistByIDAndByName()
        {
            var artist = client.GetArtistInformationByMBID(HARBOUR_LIGHTS, 1);
            Assert.Equal("The Harbour Lights", artist.Name);
            Assert.Equal("Whitby, England", artist.Country);
            Assert.Equal(1988, artist.FormedYear);
            Assert.StartsWith("The Harbour Lights formed", artist.Biography.Text);
            Assert.True(File.Exists(artist.PictureFile));
            // The by-MBID lookup keeps both similar artists, while the by-name lookup below keeps
            // one, because of the match cut-off noted below.
            Assert.Equal(2, artist.RelationList.Count);

            var byName = client.GetArtistInformationByName("Jonah Pike", 0);
            Assert.Equal("c1f3a2de-2d8b-4b8e-9a0e-3e7f0c2b9f11", byName.MusicBrainzArtistID);
            // An artist with no formed year reads as 0.
            Assert.Equal(0, byName.FormedYear);
            // Similar artists with a match of 0.2 or less are left out.
            Assert.Equal("The Harbour Lights", byName.RelationList.Single().ArtistName);
        }

        [Fact]
        public void RawArtistDataIsTheAnswer()
        {
            string url;
            // The language argument 3 shows up as lang=fr at the end of the request URL, which
            // comes back through the out parameter next to the raw XML.
            string raw = client.GetRawArtistInformationByName("Mira Solberg", 3, out url);
            Assert.Contains("<name>Mira Solberg</name>", raw);
            Assert.EndsWith("&lang=fr", url);
        }

        [Fact]
        public void SimilarArtistsByNameAndByID()
        {
            var similar = client.GetSimilarArtistsByName("The Harbour Lights");
            Assert.Equal(new[] { "Mira Solberg", "Jonah Pike" }, similar.Select(r => r.ArtistName));
            // Every similar artist is tagged RelationType.Similar.
            Assert.All(similar, r => Assert.Equal(RelationType.Similar, r.RelationType));
            Assert.Equal("a74b1b7f-71a5-4011-9441-d0b5e4122711", similar[0].MBID);

            Assert.Equal(2, client.GetSimilarArtistsByMBID(HARBOUR_LIGHTS).Count);
        }

        [Fact]
        public void SimilarTracks()
        {
            var tracks = client.GetSimilarTracks("The Harbour Lights", "Salt Wind");
            Assert.Equal(new[] { "Lantern Bay", "Low Water", "Quiet Rooms" }, tracks.Select(t => t.Title));
            // Score stays the service's text ("0.42") and is not parsed into a number.
            Assert.Equal("0.42", tracks[1].Score);
            // Quiet Rooms has no mbid.
            Assert.Equal(string.Empty, tracks[2].Mbid);
        }

        [Fact]
        public void SuggestedArtistsByIDAndByName()
        {
            var suggested = client.GetSuggestedArtistList(HARBOUR_LIGHTS, true);
            Assert.Equal(new[] { "Mira Solberg", "Jonah Pike" }, suggested.Select(a => a.Artist));
            Assert.Equal("http://userserve-ak.last.fm/serve/252/mira-solberg.png", suggested[0].PictureFilename);

            Assert.Equal(HARBOUR_LIGHTS, client.GetSuggestedArtistList("Mira Solberg", false).Single().MBID);
        }

        [Fact]
        public void ScrobbleWithAndWithoutAStartDate()
        {
            // The start is 10 minutes ago, so the expected timestamp is about 600 seconds before
            // "before".
            DateTime started = DateTime.Now.AddMinutes(-10);
            // Seconds since the Unix epoch, taken before the reports, as the lower bound for the
            // expected timestamps.
            long before = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            client.ReportTrack("The Harbour Lights", "Low Water", "Northern Tide", 301, started, true, "session-1", "listener");
            client.ReportTrack("The Harbour Lights", "Lantern Bay", "Northern Tide", 198, DateTime.MinValue, false, "session-1", "listener");
            // Same session key as the others but an empty one here; the assertions below show
            // nothing is recorded for it.
            client.ReportTrack("The Harbour Lights", "Salt Wind", "Northern Tide", 245, DateTime.MinValue, false, string.Empty, "listener");

            long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            // The server adds to this list from its own threads, so it is read under the list's
            // lock.
            lock (standIn.Server.Scrobbles)
            {
                var lowWater = standIn.Server.Scrobbles.Single(s => s.Track == "Low Water");
                Assert.Equal("Northern Tide", lowWater.Album);
                // For example, "before" is 1,000,000 and the start is 600 s earlier, so the
                // timestamp must lie in 999,399 to 999,401. The ±1 covers rounding of the seconds.
                Assert.InRange(lowWater.Timestamp, before - 601, before - 599);
                // Without a start date, half the duration before now.
                Assert.InRange(standIn.Server.Scrobbles.Single(s => s.Track == "Lantern Bay").Timestamp, before - 101, now - 98);
                Assert.DoesNotContain(standIn.Server.Scrobbles, s => s.Track == "Salt Wind");
            }
        }

        [Fact]
        public void NowPlaying()
        {
            client.ReportNowPlaying("Mira Solberg", "Quiet Rooms", "Northern Tide", 90, "session-1", "listener");
            lock (standIn.Server.Scrobbles)
            {
                // Now-playing reports reach the same server but are logged under the
                // track.updatenowplaying method.
                Assert.Equal("track.updatenowplaying", standIn.Server.Scrobbles.Single(s => s.Track == "Quiet Rooms").Method);
            }
        }

        [Fact]
        public void UnknownIDsGiveEmptyResultsOrThrow()
        {
            // An unknown track comes back with a null Title, not an exception.
            Assert.Null(client.GetTrackInformationByMBID("00000000-0000-0000-0000-000000000000").Title);
            Assert.True(client.GetAlbumInformationByMBID("00000000-0000-0000-0000-000000000000", 0).IsEmpty);
            Assert.True(client.GetArtistInformationByName("Nobody At All", 0).IsEmpty);
            // Unlike the lookups above, the similar-artists call throws HttpException for an
            // unknown name.
            Assert.Throws<HttpException>(() => client.GetSimilarArtistsByName("Nobody At All"));
        }
    }
}
