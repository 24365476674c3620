/*
 * Tests two windows by showing them and checking what they display. For the about box this is the
 * text of its title label and its description box. For the preview window the picture is captured
 * to a bitmap twice, before and after the grid check box is set. Pixels in horizontal bands of
 * each capture are then counted with a colour test: Dark for drawn text and Grid for the exact
 * LightSalmon grid colour.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SeldeRio.Classes.UIObjects;
using SeldeRio.Windows;
using Xunit;

namespace SeldeRio.Tests
{
    public class DialogTests
    {
        [Fact]
        public void AboutBoxShowsTheProgramsTitleVersionAndDescription()
        {
            using (frmHakkinda form = new frmHakkinda())
            {
                form.Show();
                // DoEvents processes the pending window messages before the control texts are
                // read.
                Application.DoEvents();
                Assert.Equal("SeldeRio 1.0.0.0", form.Controls["lblUrunAdi"].Text);
                Assert.Equal("Terazi, ürün, müstahsil, sabit satır ve alibi yönetimi", form.Controls["textBoxDescription"].Text);
                form.Close();
            }
        }

        /// <summary>
        /// Counts, across the full width, the pixels in rows from top up to but not including
        /// bottom for which the test returns true; rows 20 to 40 are the band of the first drawn
        /// line.
        /// </summary>
        static int Count(Bitmap picture, int top, int bottom, Func<Color, bool> which)
        {
            int count = 0;
            for (int y = top; y < bottom; y++)
                for (int x = 0; x < picture.Width; x++)
                    if (which(picture.GetPixel(x, y))) count++;
            return count;
        }

        static bool Dark(Color c)
        {
            // All three channels must be below 128, so lighter edge pixels with any channel at 128
            // or more are not counted.
            return c.R < 128 && c.G < 128 && c.B < 128;
        }

        static bool Grid(Color c)
        {
            // Compared through ToArgb, so only pixels of exactly the LightSalmon value, alpha
            // included, count.
            return c.ToArgb() == Color.LightSalmon.ToArgb();
        }

        [Fact]
        public void PreviewDrawsTheUsedLinesAndTheGridOnlyWhenChecked()
        {
            Scale.Start();
            string[] lines = { "ABCDEF", "ABCDEF", "ABCDEF" };
            // Lines one and three are used and only line three is bold, all with the same text, so
            // weight is the only difference between the two drawn lines.
            bool[] used = { true, false, true };
            for (int i = 0; i < 3; i++)
            {
                ConstTextUIObject line = GlobalObjects.ConstTexts[i];
                line.Metin = lines[i];
                line.Kullan = used[i];
                line.Kalin = i == 2;
            }

            using (frmOnIzleme form = new frmOnIzleme())
            {
                form.Show();
                PictureBox box = (PictureBox)form.Controls["pictureBox1"];
                CheckBox grid = (CheckBox)form.Controls["chkShowGrid"];
                Bitmap plain = new Bitmap(box.Width, box.Height);
                box.DrawToBitmap(plain, new Rectangle(0, 0, box.Width, box.Height));
                // The plain capture is taken before this, so only the second capture should show
                // the grid.
                grid.Checked = true;
                Bitmap withGrid = new Bitmap(box.Width, box.Height);
                box.DrawToBitmap(withGrid, new Rectangle(0, 0, box.Width, box.Height));
                form.Close();

                // The unused second line takes no row, so the bold third line is drawn in rows 40
                // to 60, right below the first; being bold, it must give more dark pixels than the
                // first.
                int first = Count(plain, 20, 40, Dark), bold = Count(plain, 40, 60, Dark);
                Assert.True(first > 0 && bold > first, first + " < " + bold);
                // Nothing dark from row 60 down shows that no further line is drawn.
                Assert.Equal(0, Count(plain, 60, box.Height, Dark));
                Assert.Equal(0, Count(plain, 0, box.Height, Grid));
                Assert.True(Count(withGrid, 0, box.Height, Grid) > 0);
            }
        }
    }
}
