/*
 * Pairs a color name with an 18 by 18 bitmap filled with the color that System.Drawing resolves
 * from that name. Both are built once, in the constructor. Setting ColorName later does not redraw
 * the image. ToString returns the name, so list controls that display items through ToString show
 * it.
 */
namespace App.Imaging
{
    using System.Drawing;

    /// <summary>
    /// Represents a named color and its image thumbnail.</summary>
    internal sealed class ColorSwatch
    {
        // The color's name
        private string colorName;

        // The color's image thumbnail
        private Image image;

        public string ColorName { get { return this.colorName; } set { this.colorName = value; } }
        public Image Image { get { return this.image; } set { this.image = value; } }

        /// <summary>
        /// Constructor.</summary>
        public ColorSwatch()
            : this("")
        {
        }

        /// <summary>
        /// Constructor.</summary>
        /// <param name="name">The color's name.</param>
        internal ColorSwatch(string name)
        {
            // The name is stored exactly as passed, even if Color.FromName does not recognize it.
            this.ColorName = name;
            // The swatch owns this bitmap, and nothing in this class disposes it.
            this.Image = new Bitmap(18, 18);

            // Create the color image thumbnail
            using (Graphics graphics = System.Drawing.Graphics.FromImage(this.Image))
            {
                using (Brush brush = new SolidBrush(System.Drawing.Color.FromName(name)))
                {
                    // The outline is drawn first, and the fill then covers the same full area, so
                    // the white outline shows only where the fill is not opaque.
                    graphics.DrawRectangle(System.Drawing.Pens.White, 0, 0, this.Image.Width, this.Image.Height);
                    graphics.FillRectangle(brush, 0, 0, this.Image.Width, this.Image.Height);
                }
            }
        }

        public override string ToString()
        {
            return this.ColorName;
        }
    }
}
