/*
 * Checks DiscogsClient's release lookup, its search and its failure on an unknown release. The
 * client reads a release into an album holding credits, tracks and a picture, and a search returns
 * release API addresses as IDs.
 */
using System.Linq;
using System.Net;
using Lornevik.APIs.Discogs;
using Xunit;

namespace Tests
{
    [Collection("stand-in")]
    public class DiscogsClientTests
    {
        private readonly DiscogsClient client = new DiscogsClient();

        [Fact]
        public void ReleaseWithCreditsTracksAndPrimaryPicture()
        {
            // The release is addressed by its full API URL. The second argument is passed empty
            // here.
            var album = client.GetTrackInformationResult("http://api.discogs.com/releases/4242", string.Empty);

            Assert.Equal("Northern Tide", album.Title);
            Assert.Equal("The Harbour Lights", album.Artist);
            Assert.Equal(1997, album.ReleaseYear);
            Assert.Equal("1997-06-16", album.ReleaseDate);
            Assert.Equal("Saltmarsh Records", album.Publisher);
            Assert.Equal("SALT 017", album.CatalogNumber);
            // Album-level credits keep their order: the producer first, then guitar.
            Assert.Equal(new[] { "Producer", "Guitar" }, album.InvolvedPersons.Select(p => p.Role));
            // Track durations are whole seconds, in track order.
            Assert.Equal(new[] { 245, 198, 301 }, album.TrackList.Select(t => t.Duration));
            Assert.Equal("Mira Solberg", album.TrackList[1].InvolvedPersons.Single().Name);
            // Only the file name's ending is checked, because the folder the picture is saved into
            // is not fixed.
            Assert.EndsWith("R-4242-front.png", album.PictureFile);
        }

        [Fact]
        public void SearchGivesReleaseAddresses()
        {
            // The third argument is 0 here. Jonah Pike and Paper Lanterns give one hit, whose ID
            // is the release's API address.
            var hits = client.GetTrackSearchInformation("Jonah Pike", "Paper Lanterns", 0);
            Assert.Equal("http://api.discogs.com/releases/5151", hits.Single().ID);
            // An artist and album pair the service does not know gives an empty list, not an
            // exception.
            Assert.Empty(client.GetTrackSearchInformation("Jonah Pike", "Northern Tide", 1));
        }

        [Fact]
        public void UnknownReleaseThrows()
        {
            // An unknown release id throws WebException rather than returning an empty album.
            Assert.Throws<WebException>(() => client.GetTrackInformationResult("http://api.discogs.com/releases/1", string.Empty));
        }
    }
}
