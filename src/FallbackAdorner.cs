/*
 * Draws a half-transparent image in the bottom-right corner of an adorned element and ignores hit
 * tests, so clicks reach the element beneath.
 */
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;


using Zalvazo.Interfaces;

namespace Zalvazo.Branding.Mainstream
{
public class FallbackAdorner : Adorner, ISelfCreatingAdorner
{
	public FallbackAdorner(UIElement adornedElement, ImageSource image)
        : base(adornedElement)
	{
        m_image = image;
        Opacity = 0.5;
        IsHitTestVisible = false;
    }
	public Adorner CreateNewAdorner(UIElement adornedElement)
    {
        return new FallbackAdorner(adornedElement, m_image);
    }
    protected override void OnRender(DrawingContext drawingContext)
    {
        // Example: a 100 by 40 element with a 16 by 16 image and the 3 unit margin puts the
        // image's top-left corner at (81, 21).
        Rect rect = new Rect(AdornedElement.DesiredSize);
        Rect imageRect = new Rect(rect.Width - m_image.Width - ImageMargin,
                                    rect.Height - m_image.Height - ImageMargin,
                                    m_image.Width, m_image.Height);

        drawingContext.DrawImage(m_image, imageRect);
    }

    private const double ImageMargin = 3;

    private ImageSource m_image;
}
}
