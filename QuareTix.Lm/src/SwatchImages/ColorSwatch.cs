/*
 * Pairs a color name with an 18-pixel square bitmap filled in that color and outlined in white.
 */
using System.Drawing;

namespace SwatchImages
{
internal sealed class ColorSwatch
{
    private string colorName;
    private Image swatchImage;

    public string GetColorName()
    {
        return colorName;
    }

    public void SetColorName(string name)
    {
        colorName = name;
    }

    public Image GetSwatchImage()
    {
        return swatchImage;
    }

    public void SetSwatchImage(Image image)
    {
        swatchImage = image;
    }

    public ColorSwatch() : this("")
    {
    }

    internal ColorSwatch(string name)
    {
        SetColorName(name);
        SetSwatchImage(new Bitmap(18, 18));
        using (Graphics graphics = Graphics.FromImage(GetSwatchImage()))
        {
            // Unknown names give a color with ARGB zero, so the fill is transparent and only the
            // outline shows.
            using (Brush brush = new SolidBrush(Color.FromName(name)))
            {
                graphics.FillRectangle(brush, 0, 0, GetSwatchImage().Width, GetSwatchImage().Height);
                // Minus one keeps the outline on pixels 0 to 17; 18 would fall outside the bitmap.
                graphics.DrawRectangle(Pens.White, 0, 0, GetSwatchImage().Width - 1, GetSwatchImage().Height - 1);
            }
        }
    }

    public override string ToString()
    {
        return GetColorName();
    }
}
}
