/*
 * Checks helpers that need no network: Soundex codes, the default values APIHelper gives for
 * missing XML, the row index SelectReleaseForm reports, and GradientPanel's colour parsing and
 * painting. The panel tests force a paint and then sample pixels of the Bitmap it leaves as
 * BackgroundImage. Each paint-mode change is read back right away, so setting PaintMode or
 * PaintRoundedPanel repaints by itself.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Linq;
using GradientPanelLib;
using Lornevik.APIs.AcoustID;
using Lornevik.APIs.APIBase.Forms;
using Lornevik.APIs.APIBase.Helpers;
using Xunit;

namespace Tests
{
    public class SoundexTests
    {
        [Fact]
        public void CodesAndSimilarity()
        {
            // Codes are one letter plus three digits, padded with zeros, so "a" becomes "A000".
            Assert.Equal("R163", Soundex.ToSoundexCode("Robert"));
            Assert.Equal("A000", Soundex.ToSoundexCode("a"));
            // The second letter codes as the first does, so it is not written again.
            Assert.Equal("S530", Soundex.ToSoundexCode("Schmidt"));
            // A title and its live variant give 4, differing only in case and a trailing suffix.
            Assert.Equal(4, Soundex.Compare("Northern Tide", "northern tide (live)"));
            Assert.True(Soundex.IsEqual("Robert", "Rupert"));
            Assert.False(Soundex.IsEqual("Northern Tide", "Tidal Collected"));
        }
    }

    public class APIHelperTests
    {
        [Fact]
        public void MissingValuesGiveDefaults()
        {
            XElement e = XElement.Parse("<r a=\"7\"><n>12</n><t>x</t></r>");
            Assert.Equal("x", APIHelper.GetStringValue(e, "t"));
            // A missing element or a null attribute gives the empty string, not null.
            Assert.Equal(string.Empty, APIHelper.GetStringValue(e, "none"));
            Assert.Equal(string.Empty, APIHelper.GetStringValue((XAttribute)null));
            Assert.Equal(12, APIHelper.GetNumericValue(e.Element("n")));
            Assert.Equal(7, APIHelper.GetNumericValue(e.Attribute("a")));
            // Text that is not a number gives -1 instead of throwing.
            Assert.Equal(-1, APIHelper.GetNumericValue(e.Element("t")));
            Assert.Null(APIHelper.GetDateTimeOrNull(null));
            Assert.Equal(1997, APIHelper.GetDateTimeValue(XElement.Parse("<d>1997-06-16</d>")).Year);
            // A null element gives null, but an empty element throws FormatException.
            Assert.Throws<System.FormatException>(() => APIHelper.GetDateTimeOrNull(XElement.Parse("<d/>")));
        }
    }

    public class SelectReleaseFormTests
    {
        [Fact]
        public void SelectionIsTheRowIndexInTheGivenList()
        {
            using (var form = new SelectReleaseForm())
            {
                // Before populate, with no rows, the form reports -1.
                Assert.Equal(-1, form.selectedIndex());
                form.populate(new List<MusicBrainzReleaseUI>
                {
                    new MusicBrainzReleaseUI { Title = "Northern Tide", Year = "1997", CDs = "1", Tracks = "3" },
                    new MusicBrainzReleaseUI { Title = "Northern Tide (Live)", Year = "1999", CDs = "1", Tracks = "2" }
                });
                // populate selects the first row, so the index is 0 without any user action.
                Assert.Equal(0, form.selectedIndex());

                // The list view is the form's first control, and the test reaches it by that
                // position.
                ListView list = (ListView)form.Controls[0];
                list.Items[0].Selected = false;
                list.Items[1].Selected = true;
                Assert.Equal(1, form.selectedIndex());
                // The year is the third column, at SubItems[2].
                Assert.Equal("1999", list.Items[1].SubItems[2].Text);

                list.Items[1].Selected = false;
                // With no row selected the result falls back to -1.
                Assert.Equal(-1, form.selectedIndex());
            }
        }
    }

    public class GradientPanelTests
    {
        private static Color Pixel(GradientPanel panel, int x, int y)
        {
            // Works only once the panel has painted, since BackgroundImage is read as a Bitmap.
            return ((Bitmap)panel.BackgroundImage).GetPixel(x, y);
        }

        [Fact]
        public void HexToColorTakesOnlyHashAndSixDigits()
        {
            var panel = new GradientPanel();
            // Only "#" followed by six hex digits is parsed: no "#" gives White, and non-hex
            // digits throw FormatException.
            Assert.Equal(Color.FromArgb(0x1f, 0x2e, 0x3d), panel.HexToColor("#1f2e3d"));
            Assert.Equal(Color.White, panel.HexToColor("1f2e3d"));
            Assert.Throws<System.FormatException>(() => panel.HexToColor("#zz0000"));
        }

        [Fact]
        public void PaintModesFillTheBackground()
        {
            var panel = new GradientPanel { Size = new Size(100, 60), StartColor = Color.Black, EndColor = Color.White };
            // Paints at once, so the pixels can be read without showing the panel.
            panel.ForceRepaint();
            Assert.Equal(ImageLayout.Stretch, panel.BackgroundImageLayout);
            // In the default mode the top-left corner is near the start colour (black) and the
            // bottom-right near the end colour (white).
            Assert.True(Pixel(panel, 1, 1).R < 20);
            Assert.True(Pixel(panel, 98, 58).R > 235);

            panel.PaintMode = GradientPaintMode.gpmHead;
            // In head mode, the top and bottom of one column differ: under 0x12 at the top and
            // over 0x2a at the bottom.
            Assert.True(Pixel(panel, 50, 1).R < 0x12);
            Assert.True(Pixel(panel, 50, 58).R > 0x2a);

            panel.PaintMode = GradientPaintMode.gpmBody;
            Color withoutInner = Pixel(panel, 50, 10);
            Color below = Pixel(panel, 50, 40);
            panel.PaintRoundedPanel = true;
            // Turning on the rounded panel in body mode turns the upper sample pure white and
            // leaves the lower one unchanged.
            Assert.NotEqual(withoutInner, Pixel(panel, 50, 10));
            Assert.Equal(Color.White.ToArgb(), Pixel(panel, 50, 10).ToArgb());
            Assert.Equal(below, Pixel(panel, 50, 40));
        }

        [Fact]
        public void RoundRectPathStaysInsideTheRectangle()
        {
            var panel = new RoundedCornersPanel();
            var path = new GraphicsPath();
            // A stray line far outside the rectangle; the bounds check below shows it is gone
            // after each call.
            path.AddLine(500, 500, 600, 600);
            // Diameters larger than the rectangle are capped; 20 widens its corners by a pixel.
            foreach (int diameter in new[] { 12, 20, 80 })
            {
                panel.GetRoundRectPath(ref path, new Rectangle(0, 0, 100, 50), diameter);
                // For every diameter the path spans the rectangle less one pixel in each
                // direction, 99 × 49.
                Assert.Equal(new Rectangle(0, 0, 99, 49), Rectangle.Round(path.GetBounds()));
            }
        }
    }
}
