using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;


namespace Zalvazo.Branding.Mainstream
{
    /// <summary>
    /// This class is used to render an adorner during drag drop
    /// </summary>
    public class DragDropAdorner : Adorner
    {
        ImageSource m_image;
        Rect m_rect;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="adornedElement"></param>
        /// <param name="image"></param>
        public DragDropAdorner(UIElement adornedElement, ImageSource image)
             : base(adornedElement)
        {
            m_image = image;
            // The image must not be null. It is drawn at the element's top-left corner at its own
            // Width and Height.
            m_rect = new Rect(new Size(image.Width, image.Height));
            Opacity = 0.6;
            // Not hit-testable, so mouse and drag input pass through to the elements underneath
            // during the drag.
            IsHitTestVisible = false;
        }


        /// <summary>
        /// Renders the adorner image
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawImage(m_image, m_rect);
        }
    }
}
