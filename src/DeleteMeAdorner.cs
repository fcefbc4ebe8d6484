/*
 * Draws a small close badge, a white circle with a black cross, just inside the top-right corner
 * of the element it adorns. CreateNewAdorner produces a fresh instance for another element and
 * carries this adorner's ToolTip over to it.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using Zalvazo.Interfaces;

namespace Zalvazo.Branding.Mainstream
{
    public class DeleteMeAdorner : Adorner, ISelfCreatingAdorner
    {
        public DeleteMeAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            // Switches off the tooltip service for this adorner, so any ToolTip it carries or
            // passes on through CreateNewAdorner does not pop up on it.
            ToolTipService.SetIsEnabled(this, false);
        }

        /// <summary>
        /// Builds a separate adorner for the given element, copying only the ToolTip value from
        /// this instance.
        /// </summary>
        public Adorner CreateNewAdorner(UIElement adornedElement)
        {
            return new DeleteMeAdorner(adornedElement) 
            { 
                ToolTip = ToolTip 
            };
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect adornedElementRect = new Rect(AdornedElement.RenderSize);

            SolidColorBrush renderWhiteBrush = new SolidColorBrush(Colors.White);
            Pen renderBlackPen = new Pen(new SolidColorBrush(Colors.Black), 1.5);

            double circleCrossRadius = 8.0;
            // The centre sits 10 units left of and 10 units below the top-right corner, because
            // subtracting the negative Y moves it down. For a width of 100 the centre is (90, 10)
            // and the circle spans 82 to 98 horizontally, leaving a 2-unit inset.
            Point circleCentre = adornedElementRect.TopRight - new Vector(circleCrossRadius + 2.0, -(circleCrossRadius + 2.0));

            // An 8 by 8 square centred on the circle, for example (86, 6) to (94, 14), whose two
            // diagonals form the cross.
            Rect crossRect = new Rect(new Point(circleCentre.X - circleCrossRadius / 2.0, circleCentre.Y - circleCrossRadius / 2.0), new Size(circleCrossRadius, circleCrossRadius));

            drawingContext.DrawEllipse(renderWhiteBrush, renderBlackPen, circleCentre, circleCrossRadius, circleCrossRadius);
            drawingContext.DrawLine(renderBlackPen, crossRect.TopLeft, crossRect.BottomRight);
            drawingContext.DrawLine(renderBlackPen, crossRect.TopRight, crossRect.BottomLeft);
        }
    }   
}
