// Stand-in for the control library (Zalvazo.WPF_ControlLib): a button that shows an image and a
// colour swatch that reports the colour under the mouse. No theme ships with these stand-ins, so
// their look is made in code.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Zalvazo.WPF_ControlLib
{
    /// <summary>
    /// A button whose content is its image (an Image or any other content); it is dimmed while
    /// disabled.
    /// </summary>
    public class ImageButton : Button
    {
        public ImageButton()
        {
            IsEnabledChanged += Event_IsEnabledChanged;
        }

        private void Event_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Opacity = IsEnabled ? 1.0 : 0.4;
        }
    }

    public class ColourEventArgs : EventArgs
    {
        public ColourEventArgs(Color colour)
        {
            Colour = colour;
        }

        public Color Colour { get; private set; }
    }

    /// <summary>
    /// A colour area: hue runs from left to right (red, yellow, green, cyan, blue, magenta, red);
    /// from top to bottom each hue runs from white to full colour to black. A left press raises
    /// MouseClickOverColour; moving with the button held raises MouseDragOverColour.
    /// </summary>
    public class ColourSwatch : Control
    {
        private static readonly Color[] s_hues =
        {
            Colors.Red, Colors.Yellow, Color.FromRgb(0, 255, 0), Colors.Cyan, Colors.Blue, Colors.Magenta, Colors.Red
        };
        private static readonly Brush s_hueBrush = CreateHueBrush();
        private static readonly Brush s_shadeBrush = CreateShadeBrush();

        public event EventHandler<ColourEventArgs> MouseClickOverColour;
        public event EventHandler<ColourEventArgs> MouseDragOverColour;

        /// <summary>The colour drawn at x, y (each 0 to 1) of the area.</summary>
        private static Color ColourAt(double x, double y)
        {
            x = Math.Max(0.0, Math.Min(1.0, x));
            y = Math.Max(0.0, Math.Min(1.0, y));

            double position = x * (s_hues.Length - 1);
            int index = Math.Min((int)position, s_hues.Length - 2);
            double t = position - index;
            Color from = s_hues[index];
            Color to = s_hues[index + 1];
            double r = from.R + (to.R - from.R) * t;
            double g = from.G + (to.G - from.G) * t;
            double b = from.B + (to.B - from.B) * t;

            if (y < 0.5)
            {
                // White over the hue, fading out towards the middle.
                double white = 1.0 - y * 2.0;
                r += (255.0 - r) * white;
                g += (255.0 - g) * white;
                b += (255.0 - b) * white;
            }
            else
            {
                double dark = 1.0 - (y - 0.5) * 2.0;
                r *= dark;
                g *= dark;
                b *= dark;
            }
            return Color.FromRgb(ToByte(r), ToByte(g), ToByte(b));
        }

        protected override Size MeasureOverride(Size constraint)
        {
            return new Size(Math.Min(256.0, constraint.Width), Math.Min(128.0, constraint.Height));
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            return arrangeBounds;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect area = new Rect(0.0, 0.0, ActualWidth, ActualHeight);
            drawingContext.DrawRectangle(s_hueBrush, null, area);
            drawingContext.DrawRectangle(s_shadeBrush, null, area);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            CaptureMouse();
            Raise(MouseClickOverColour, e.GetPosition(this));
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (IsMouseCaptured && e.LeftButton == MouseButtonState.Pressed)
            {
                Raise(MouseDragOverColour, e.GetPosition(this));
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
            }
        }

        private void Raise(EventHandler<ColourEventArgs> handler, Point position)
        {
            if (handler == null || ActualWidth <= 0.0 || ActualHeight <= 0.0)
            {
                return;
            }
            handler(this, new ColourEventArgs(ColourAt(position.X / ActualWidth, position.Y / ActualHeight)));
        }

        private static Brush CreateHueBrush()
        {
            LinearGradientBrush brush = new LinearGradientBrush { StartPoint = new Point(0, 0), EndPoint = new Point(1, 0) };
            for (int i = 0; i < s_hues.Length; i++)
            {
                brush.GradientStops.Add(new GradientStop(s_hues[i], (double)i / (s_hues.Length - 1)));
            }
            brush.Freeze();
            return brush;
        }

        private static Brush CreateShadeBrush()
        {
            LinearGradientBrush brush = new LinearGradientBrush { StartPoint = new Point(0, 0), EndPoint = new Point(0, 1) };
            brush.GradientStops.Add(new GradientStop(Colors.White, 0.0));
            brush.GradientStops.Add(new GradientStop(Color.FromArgb(0, 255, 255, 255), 0.5));
            brush.GradientStops.Add(new GradientStop(Color.FromArgb(0, 0, 0, 0), 0.5));
            brush.GradientStops.Add(new GradientStop(Colors.Black, 1.0));
            brush.Freeze();
            return brush;
        }

        private static byte ToByte(double value)
        {
            return (byte)Math.Max(0.0, Math.Min(255.0, Math.Round(value)));
        }
    }
}
