// Shows GradientPanelLib's panels: a GradientPanel in each paint mode (the body one with its
// rounded inner panel) and a RoundedCornersPanel.
using System;
using System.Drawing;
using System.Windows.Forms;
using GradientPanelLib;

namespace GradientPanelDemo
{
    public static class Program
    {
        /// <summary>
        /// Marks the main thread as a single-threaded apartment, as Windows Forms expects.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            var form = new Form { Text = "GradientPanelLib", ClientSize = new Size(660, 180) };
            int x = 10;
            // One panel for each GradientPaintMode value, laid out left to right: each is 150 wide
            // and starts 160 after the last, leaving a 10-pixel gap. The RoundedCornersPanel then
            // takes the next free slot.
            foreach (GradientPaintMode mode in Enum.GetValues(typeof(GradientPaintMode)))
            {
                var panel = new GradientPanel { Bounds = new Rectangle(x, 10, 150, 120), StartColor = Color.SteelBlue, EndColor = Color.White };
                panel.PaintMode = mode;
                // Only the gpmBody panel draws its rounded inner panel.
                panel.PaintRoundedPanel = mode == GradientPaintMode.gpmBody;
                // A transparent background lets the gradient show behind the mode's name.
                panel.Controls.Add(new Label { Text = mode.ToString(), BackColor = Color.Transparent, ForeColor = Color.Gold, Location = new Point(12, 95) });
                form.Controls.Add(panel);
                x += 160;
            }
            form.Controls.Add(new RoundedCornersPanel { Bounds = new Rectangle(x, 10, 150, 120) });
            Application.Run(form);
        }
    }
}
