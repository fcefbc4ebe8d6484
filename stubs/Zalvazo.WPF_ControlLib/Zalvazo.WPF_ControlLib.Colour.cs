// Stand-in for the control library's colour controls (Zalvazo.WPF_ControlLib.Colour): the
// saturation/value area of a colour editor. No theme ships with it, so it draws itself: saturation
// rises from left to right and value falls from top to bottom, for a red hue.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zalvazo.WPF_ControlLib.Colour
{
    public class SvSelection : Control
    {
        private static readonly Brush s_saturationBrush = CreateBrush(new Point(1, 0), Colors.White, Colors.Red);
        private static readonly Brush s_valueBrush = CreateBrush(new Point(0, 1), Color.FromArgb(0, 0, 0, 0), Colors.Black);

        protected override Size MeasureOverride(Size constraint)
        {
            return new Size(Math.Min(128.0, constraint.Width), Math.Min(128.0, constraint.Height));
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            return arrangeBounds;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect area = new Rect(0.0, 0.0, ActualWidth, ActualHeight);
            drawingContext.DrawRectangle(s_saturationBrush, null, area);
            drawingContext.DrawRectangle(s_valueBrush, null, area);
        }

        private static Brush CreateBrush(Point end, Color from, Color to)
        {
            LinearGradientBrush brush = new LinearGradientBrush(from, to, new Point(0, 0), end);
            brush.Freeze();
            return brush;
        }
    }
}
