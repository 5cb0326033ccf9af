/*
 * Checks how RenbeZo's result types serialize, merge and persist. BradevexPluginResult writes only
 * the parts that are marked non-empty, and the empty, error and cancelled results write their own
 * root elements. AlbumResult, ArtistResult and TrackResult merge data from the client-side
 * information types: they keep their own values, fill only empty fields, skip duplicate people,
 * relations and URLs while ignoring case, and number tracks. The settings and ExtraInfo tests
 * cover a round trip through a data file and the parsing of track lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Lornevik.APIs.APIBase;
using Lornevik.APIs.APIBase.Audio;
using Lornevik.APIs.APIBase.Audio.Relations;
using Lornevik.APIs.APIBase.URL;
using RenbeZo;
using Xunit;
using InvolvedPerson = Lornevik.APIs.APIBase.Audio.Relations.InvolvedPersonItem;
using TrackResult = RenbeZo.TrackResult;
using CDATA = Lornevik.APIs.APIBase.CDATA;

namespace Tests
{
    public class PluginResultTests
    {
        [Fact]
        public void EachFilledPartIsWrittenWithTheFrameworkVersion()
        {
            var result = new BradevexPluginResult();
            // Nothing is marked filled, so the XML is the empty string.
            Assert.Equal(string.Empty, result.toXML());

            // Each part is written only once IsEmpty is false.
            result.Artist.IsEmpty = false;
            result.Artist.Name = "The Harbour Lights";
            result.Album.IsEmpty = false;
            result.Album.Title = "Northern Tide";
            // Review text is written inside a CDATA section, so its markup survives unescaped.
            result.Album.AlbumReview.Text = "<b>fine</b>";
            result.Lyrics.IsEmpty = false;
            result.AlbumReviewResult.IsEmpty = false;
            result.SearchResults.ResultList.Add(new SearchResultItem { ID = "42", Title = "Salt Wind" });

            string xml = result.toXML();
            Assert.Contains("<name>The Harbour Lights</name>", xml);
            Assert.Contains("<title>Northern Tide</title>", xml);
            Assert.Contains("<album-review><![CDATA[<b>fine</b>]]></album-review>", xml);
            Assert.Contains("<lyrics", xml);
            Assert.Contains("<id>42</id>", xml);
            // Splitting on the element counts it: the version appears exactly four times.
            Assert.Equal(4, xml.Split(new[] { "<framework-version>2</framework-version>" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void ErrorEmptyAndCancelledResults()
        {
            // The three false arguments plus the error flag reduce the output to a bare
            // <error>error</error>.
            var result = new BradevexPluginResult(false, false, false) { ErrorFetchingResult = true };
            Assert.Equal("<error>error</error>", result.toXML());
            Assert.StartsWith("<empty>", new BradevexEmptyPluginResult().toXML());
            Assert.StartsWith("<cancelled>", new BradevexEmptyPluginResult(true).toXML());
        }
    }

    public class AlbumResultTests
    {
        /// <summary>
        /// Adds one track per argument with that disc number and a placeholder TotalTracks of "0".
        /// The titles run "Track 0", "Track 1" and so on.
        /// </summary>
        private static AlbumInformation Album(params int[] cds)
        {
            var album = new AlbumInformation { Title = "Tidal Collected", Publisher = "Saltmarsh", ReleaseYear = 2005 };
            album.InvolvedPersons.Add(new InvolvedPerson { Role = "Producer", Name = "Ada Brennan" });
            foreach (int cd in cds)
            {
                album.TrackList.Add(new TrackInformation { Title = "Track " + album.TrackList.Count, CurrentCD = cd, TotalTracks = "0" });
            }
            return album;
        }

        [Fact]
        public void MergeFillsOnlyWhatIsEmptyAndNumbersNewTracks()
        {
            // A ReleaseYear of -1 counts as empty and is filled with 2005, while the set Title is
            // kept.
            var result = new AlbumResult { Title = "Kept", ReleaseYear = -1 };
            // Same producer as the album's but in other case, and it is not added a second time.
            result.InvolvedPersons.Add(new RenbeZo.InvolvedPersonItem("PRODUCER", "ada brennan"));
            result.MergeWithAlbumInformation(Album(1, 1, 2));

            Assert.Equal("Kept", result.Title);
            Assert.Equal("Saltmarsh", result.Publisher);
            Assert.Equal(2005, result.ReleaseYear);
            Assert.Single(result.InvolvedPersons);
            // Numbering runs over the whole album, 1 to 3, even across discs 1, 1, 2. TotalTracks
            // becomes the overall count, "3".
            Assert.Equal(new[] { 1, 2, 3 }, result.TrackList.Select(t => t.CurrentTrack).ToArray());
            Assert.All(result.TrackList, t => Assert.Equal("3", t.TotalTracks));
        }

        [Fact]
        public void MergeMergesTracksOnlyWhenTheCountsAgree()
        {
            var result = new AlbumResult();
            // Two own tracks against two incoming ones: they are merged by position, so "Own" is
            // kept and the empty title is filled.
            result.TrackList.Add(new TrackResult { Title = "Own" });
            result.TrackList.Add(new TrackResult());
            result.MergeWithAlbumInformation(Album(1, 1));
            Assert.Equal(new[] { "Own", "Track 1" }, result.TrackList.Select(t => t.Title).ToArray());

            // Three incoming tracks against two: the counts differ, so the track list is left as
            // it was.
            result.MergeWithAlbumInformation(Album(1, 1, 1));
            Assert.Equal(2, result.TrackList.Count);
        }

        [Fact]
        public void UpdateTotalCDsTakesTheHighestDisc()
        {
            var result = new AlbumResult();
            // Discs 1, 2, 1 give a TotalCDs of 2, and every track is set to 2 as well.
            result.MergeWithAlbumInformation(Album(1, 2, 1));
            result.UpdateTotalCDs();
            Assert.Equal(2, result.TotalCDs);
            Assert.All(result.TrackList, t => Assert.Equal(2, t.TotalCDs));

            // With no track carrying a disc number, the album total becomes 0 and the track keeps
            // its own 3.
            var noDiscs = new AlbumResult { TotalCDs = 5 };
            noDiscs.TrackList.Add(new TrackResult { TotalCDs = 3 });
            noDiscs.UpdateTotalCDs();
            Assert.Equal(0, noDiscs.TotalCDs);
            Assert.Equal(3, noDiscs.TrackList[0].TotalCDs);
        }
    }

    public class ArtistResultTests
    {
        /// <summary>
        /// Builds an artist with one band-member relation and one Discogs URL, so repeated merges
        /// can be checked for duplicates.
        /// </summary>
        private static ArtistInformation Artist(string name, bool group)
        {
            var artist = new ArtistInformation { IsEmpty = false, Name = name, IsGroup = group, FormedYear = 1988, Biography = new CDATA("bio") };
            artist.RelationList.Add(new RelationItem("Mira Solberg", RelationType.BAND_MEMBER) { MBID = "m1" });
            artist.URLList.Add(new URLItem("http://www.discogs.com/artist/1", URLType.DISCOGS));
            return artist;
        }

        [Fact]
        public void FirstMergeCopiesEverything()
        {
            var result = new ArtistResult();
            result.MergeWithArtistInformation(Artist("The Harbour Lights", true));

            Assert.False(result.IsEmpty);
            Assert.Equal("The Harbour Lights", result.Name);
            // IsGroup is text: "true" for a group and the empty string for a person.
            Assert.Equal("true", result.IsGroup);
            Assert.Equal("bio", result.Biography.Text);
            Assert.Equal("m1", result.RelationList.Single().MBID);
            Assert.Equal("http://www.discogs.com/artist/1", result.URLList.Single());

            var person = new ArtistResult();
            person.MergeWithArtistInformation(Artist("Mira Solberg", false));
            Assert.Equal(string.Empty, person.IsGroup);
        }

        [Fact]
        public void LaterMergesFillGapsAndAddNoDuplicates()
        {
            var result = new ArtistResult { IsEmpty = false, Name = "Kept" };
            // The result is already non-empty, so later merges fill only gaps: Name stays "Kept".
            result.MergeWithArtistInformation(Artist("Other", true));
            // A second merge with IsGroup false leaves "true" in place, and the same relation and
            // URL are not added again.
            result.MergeWithArtistInformation(Artist("Other", false));

            Assert.Equal("Kept", result.Name);
            Assert.Equal("true", result.IsGroup);
            Assert.Equal(1988, result.FormedYear);
            Assert.Single(result.RelationList);
            Assert.Single(result.URLList);

            var another = new ArtistResult { IsEmpty = false };
            another.RelationList.Add(new RelationItem("Jonah Pike", RelationType.Similar));
            // Merging another ArtistResult adds a relation that differs in name and type.
            result.MergeWith(another);
            Assert.Equal(2, result.RelationList.Count);
        }

        [Fact]
        public void ArtistWithRelationsSerializes()
        {
            var result = new BradevexPluginResult();
            result.Artist.MergeWithArtistInformation(Artist("The Harbour Lights", true));
            string xml = result.toXML();
            Assert.Contains("<RelationType>BAND_MEMBER</RelationType>", xml);
            Assert.Contains("<url>http://www.discogs.com/artist/1</url>", xml);

            // The members after the biography read back too.
            var read = (ArtistResult)new XmlSerializer(typeof(ArtistResult)).Deserialize(new StringReader(xml));
            Assert.Equal("bio", read.Biography.Text);
            Assert.Equal("http://www.discogs.com/artist/1", read.URLList.Single());
            Assert.Equal("m1", read.RelationList.Single().MBID);
        }
    }

    public class TrackResultTests
    {
        [Fact]
        public void CreateOverwritesAndMergeKeepsOwnValues()
        {
            // The source has a track number, an artist MBID, lyrics and one musician.
            var source = new TrackInformation { Title = "Salt Wind", CurrentTrack = 4, ArtistMBID = "a1", Lyrics = new CDATA("words") };
            source.Musicians.Add(new InvolvedPerson { Role = "Guitar", Name = "Jonah Pike" });

            var created = new TrackResult { Title = "Old", Genre = "Folk" };
            created.CreateFromTrackInformation(source);
            Assert.Equal("Salt Wind", created.Title);
            // Creating overwrites every field, so Genre, which the source lacks, becomes null.
            Assert.Null(created.Genre);
            Assert.Equal("a1", created.MBArtistID);
            Assert.Equal("words", created.Lyrics.Text);

            // CurrentTrack 0 counts as empty, so the merge fills in the source's 4 and keeps
            // "Own".
            var merged = new TrackResult { Title = "Own", CurrentTrack = 0 };
            merged.Musicians.Add(new RenbeZo.InvolvedPersonItem("guitar", "JONAH PIKE"));
            source.Musicians.Add(new InvolvedPerson { Role = "Vocals", Name = "Jonah Pike" });
            merged.MergeWithTrackInformation(source);
            Assert.Equal("Own", merged.Title);
            Assert.Equal(4, merged.CurrentTrack);
            // The guitar entry matches the source's without regard to case and stays as it was;
            // only the new role, Vocals, is added.
            Assert.Equal(new[] { "guitar", "Vocals" }, merged.Musicians.Select(m => m.Role).ToArray());
        }
    }

    public class PluginSettingsTests
    {
        [Fact]
        public void SavedSettingsReadBack()
        {
            // A unique file name keeps runs from reading one another's settings.
            string file = "tests-" + Guid.NewGuid().ToString("N") + ".dat";
            var settings = new PluginSettings(file);
            Assert.Equal("none", settings.GetString("user", "none"));
            settings.SetString("user", "listener");
            // A second SetString for the same key replaces the value rather than adding an entry.
            settings.SetString("user", "listener2");
            settings.SetInt("language", 3);
            settings.SetBool("scrobble", true);
            settings.SetBool("dialogs", false);
            settings.SaveSettings();

            var read = new PluginSettings(file);
            Assert.Equal("listener2", read.GetString("user", "none"));
            Assert.Equal(3, read.GetInt("language", 0));
            Assert.True(read.GetBool("scrobble", false));
            Assert.False(read.GetBool("dialogs", true));
            Assert.Equal(7, read.GetInt("missing", 7));
            // The settings file is stored under the data path, so it is deleted there.
            System.IO.File.Delete(PluginSettingsBase.GetHMMDataPath() + "\\" + file);
        }

        [Fact]
        public void StoredTextReadsAsFalseOrThrowsAsNumber()
        {
            var items = new List<SettingsItem> { new SettingsItem { Key = "k", Value = "yes" } };
            // Stored "yes" reads as false even with a default of true, while the integer read
            // throws FormatException.
            Assert.False(PluginSettingsBase.GetSettingBool("k", items, true));
            Assert.Throws<FormatException>(() => PluginSettingsBase.GetSettingInt("k", items, 0));
        }
    }

    public class ExtraInfoTests
    {
        [Fact]
        public void ParsesEachTrackAfterTheDeclaration()
        {
            List<ExtraTrackInfoItem> items;
            // A declaration comes first; each track's length and puid attributes and its text
            // become the duration, PUID and filename.
            ExtraInfo.ParseExtraInfo("<?xml version=\"1.0\"?><tracks><track length=\"245\" puid=\"p1\">01.mp3</track>" +
                                     "<track length=\"198\" puid=\"p2\">02.mp3</track></tracks>", out items);
            Assert.Equal(new[] { 245, 198 }, items.Select(i => i.duration).ToArray());
            Assert.Equal("p2", items[1].PUID);
            Assert.Equal("01.mp3", items[0].filename);

            // A length that is not a number throws FormatException and is not skipped.
            Assert.Throws<FormatException>(() => ExtraInfo.ParseExtraInfo("<?xml version=\"1.0\"?><tracks><track length=\"x\" puid=\"p\">a</track></tracks>", out items));
        }
    }
}
