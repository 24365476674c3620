/*
 * Draws a preview of the used fixed text lines as they would print on a 32-character-wide paper,
 * with an optional character grid. The width comes from measuring 32 spaces in the preview font.
 * Painting reads GlobalObjects.ConstTexts each time, and toggling the grid forces a repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SeldeRio.Classes.UIObjects;

namespace SeldeRio.Windows
{
    public partial class frmOnIzleme : Form
    {
        public frmOnIzleme()
        {
            InitializeComponent();
        }

        /// <summary>
        /// These two fonts are disposed in the form's Dispose override.
        /// </summary>
        Font f = new Font("Courier",12);
        Font fb = new Font("Courier",12,FontStyle.Bold);

        private void frmOnIzleme_Load(object sender, EventArgs e)
        {
            // The width of 32 spaces sets the picture box width, so each column is one character
            // wide.
            Size sz = TextRenderer.MeasureText(new string(' ', 32), f);
            //32 charactr wide printer
            pictureBox1.Width = sz.Width;

            // The form gets 20 pixels of margin, and the close button is aligned 10 pixels from
            // the right edge.
            this.Width = sz.Width + 20;
            btnKapat.Left = this.Width - btnKapat.Width - 10;
        }

        private void btnKapat_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            int n = 0;
            foreach (ConstTextUIObject cto in GlobalObjects.ConstTexts)
            {
                if (cto.Kullan)
                {
                    // n counts only the used lines, so skipped lines leave no gap. The y position
                    // is 20 * n, so the third used line is drawn at 60.
                    n++;
                    if (cto.Kalin)
                    {
                        e.Graphics.DrawString(cto.Metin, fb, Brushes.Black, new PointF(0, 20 * n));
                    }
                    else
                    {
                        e.Graphics.DrawString(cto.Metin, f, Brushes.Black, new PointF(0, 20 * n));
                    }
                }
            }
            //grid
            if (chkShowGrid.Checked)
            {
                Size sz = TextRenderer.MeasureText(new string(' ', 32), f);
                // Integer division sets the column width. The 33 lines from n = 0 to 32 mark the
                // edges of the 32 columns.
                int part = sz.Width / 32;
                for (n = 0; n <= 32; n++)
                {
                    e.Graphics.DrawLine(Pens.LightSalmon, new Point(part * n, 0), new Point(part * n, pictureBox1.Height));
                }
            }
        }

        private void chkShowGrid_CheckedChanged(object sender, EventArgs e)
        {
            // Invalidate makes the picture box repaint, so the grid appears or disappears.
            this.pictureBox1.Invalidate();
        }
    }
}
