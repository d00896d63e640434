/*
 * Draws a non-editable combo box whose items are color swatches, each painted as its swatch image
 * followed by its color name.
 */
using QuareTix.Lm.Forms;
using System.Drawing;
using System.Windows.Forms;

namespace OwnerDrawControls
{
    sealed class OwnerDrawComboBox : ComboBox
    {
        public OwnerDrawComboBox() : base()
        {
            this.DrawMode = DrawMode.OwnerDrawFixed;
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ItemHeight = 18;
        }
        protected override void OnDrawItem(DrawItemEventArgs c)
        {
            c.DrawBackground();
            c.DrawFocusRectangle();

            // Index is -1 when there is no item to draw, so only the background and focus
            // rectangle are painted.
            if (c.Index >= 0 && c.Index < this.Items.Count)
            {
                // Every item must be a SwatchImages.ColorSwatch, or this cast throws.
                SwatchImages.ColorSwatch f = (SwatchImages.ColorSwatch)this.Items[c.Index];
                c.Graphics.DrawImage(f.GetSwatchImage(), c.Bounds.Left, c.Bounds.Top);
                using (SolidBrush brush = new SolidBrush(c.ForeColor))
                {
                    c.Graphics.DrawString(f.GetColorName(), c.Font, brush, c.Bounds.Left + f.GetSwatchImage().Width + 4, c.Bounds.Top + 2);
                }
            }

            base.OnDrawItem(c);
        }
    }
}
