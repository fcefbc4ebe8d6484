/*
 * Draws one image in the bottom-right corner of an adorned element. It can also make new adorners
 * that share its image, so one instance can serve as a template for many elements.
 */
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;
using Zalvazo.Interfaces;

namespace Zalvazo.Branding.Mainstream.Adorners
{
    /// <summary>
    /// The ExclamationAdorner class encapsulates information relating to drawing the exclamation adorner.
    /// </summary>
    public class ExclamationAdorner : Adorner, ISelfCreatingAdorner
    {
        private const double ImageMargin = 0;
        private ImageSource m_image;
        public ExclamationAdorner(UIElement adornedElement, ImageSource image)
            : base(adornedElement)
        {
            m_image = image;
            this.Opacity = 1.00;
            // Hit testing is off, so mouse input passes through the image to the adorned element
            // underneath.
            this.IsHitTestVisible = false;
        }

        public Adorner CreateNewAdorner(UIElement adornedElement)
        {
            return new ExclamationAdorner(adornedElement, m_image);
        }


        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect adornedElementRect = new Rect(this.AdornedElement.DesiredSize);

            // Draw our rectangle and image.
            Rect rect = new Rect(adornedElementRect.Width - m_image.Width - ImageMargin, adornedElementRect.Height - m_image.Height - ImageMargin, m_image.Width, m_image.Height);
            // The image is placed against the element's desired size. For example, a 100x40
            // element with a 16x16 image and zero margin gives a rectangle at (84,24) that is
            // 16x16.
            drawingContext.DrawImage(m_image, rect);
        }
    }
}
