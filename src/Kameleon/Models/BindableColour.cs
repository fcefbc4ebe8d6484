/*
 * Keeps one colour in both RGB bytes and HSV doubles and updates each side whenever the other
 * changes. A change to R, G or B reported through OnPropertyChanged runs ToHsv, and a change to
 * Hue, Saturation or Value runs ToRgb. The m_isChanging flag is raised during each conversion, so
 * the writes it makes do not start the reverse conversion. Alpha is stored alongside but takes no
 * part in either conversion.
 */
using System;
using System.CodeDom;
using System.Linq;

using Zalvazo.WPF_ControlLib.MVVM;

namespace Zalvazo.Branding.Mainstream.Kameleon.Models
{
    /// <summary>
    /// Represents a colour with the red-green-blue and hue-saturation-value colour models.
    /// The two pairs of properties are mirrored and have the same value.
    /// </summary>
    public class BindableColour : BindableBase
    {
        private const double DOUBLE_TOLERANCE = 0.0001;

        #region Private fields

        private byte s_r;
        private byte s_g;
        private byte s_b;

        private double m_hue;
        private double m_saturation;
        private double m_value;

        /// <summary>
        /// True while ToHsv or ToRgb writes the other colour model. OnPropertyChanged skips
        /// conversion then, which stops the two conversions from calling each other without end.
        /// </summary>
        private bool m_isChanging;
        private byte s_alpha;

        #endregion

        #region Constructors

        /// <summary>
        /// The default colour is opaque white: 255, 255, 255 with Alpha 255.
        /// </summary>
        public BindableColour()
            : this(255, 255, 255)
        {
        }

        public BindableColour(byte r, byte g, byte b)
            : this(r, g, b, 255)
        {
        }

        /// <summary>
        /// Helper constructor for the user-defined XAML control that has an Alpha property.
        /// </summary>
        public BindableColour(byte r, byte g, byte b, byte a)
        {
            // Each of R, G and B set below converts to HSV at once. So right after R is set, the
            // HSV side describes a colour whose G and B are still 0, and it matches the full
            // colour only once B is set.
            m_isChanging = false;
            R = r;
            G = g;
            B = b;
            Alpha = a;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Red value in range [0, 255].
        /// </summary>
        public byte R
        {
            get { return s_r; }
            set { Set("R", ref s_r, value); }
        }
        /// <summary>
        /// Green value in range [0, 255].
        /// </summary>
        public byte G
        {
            get { return s_g; }
            set { Set("G", ref s_g, value); }
        }
        /// <summary>
        /// Blue value in range [0, 255].
        /// </summary>
        public byte B
        {
            get { return s_b; }
            set { Set("B", ref s_b, value); }
        }

        /// <summary>
        /// Alpha value in range [0, 255].
        /// </summary>
        public byte Alpha
        {
            get { return s_alpha; }
            set { Set("Alpha", ref s_alpha, value); }
        }

        /// <summary>
        /// Hue value in range [0, 359].
        /// </summary>
        public double Hue
        {
            get { return m_hue; }
            set { Set("Hue", ref m_hue, value); }
        }
        /// <summary>
        /// Saturation value in range [0, 1].
        /// </summary>
        public double Saturation
        {
            get { return m_saturation; }
            set { Set("Saturation", ref m_saturation, value); }
        }
        /// <summary>
        /// Value in range [0, 1].
        /// </summary>
        public double Value
        {
            get { return m_value; }
            set { Set("Value", ref m_value, value); }
        }

        #endregion

        #region Methods

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            if (!m_isChanging)
            {
                switch (propertyName)
                {
                    case "R":
                    case "G":
                    case "B":
                        ToHsv();
                        break;

                    case "Hue":
                    case "Saturation":
                    case "Value":
                        ToRgb();
                        break;
                }
            }
        }

        #endregion

        #region Private helper methods

        /// <summary>
        /// Forces a converted channel into the byte range; for example -5 becomes 0, 300 becomes
        /// 255 and 128 stays 128.
        /// </summary>
        private static int Clamp(int i)
        {
            if (i < 0)
                return 0;
            if (i <= 255)
                return i;

            return 255;
        }

        #endregion

        #region Private conversion methods

        private void ToHsv()
        {
            m_isChanging = true;

            double hue;
            double sat;
            double bri;

            float red = R;
            float green = G;
            float blue = B;

            red /= 255f;
            green /= 255f;
            blue /= 255f;

            var max = Math.Max(Math.Max(red, green), blue);
            var min = Math.Min(Math.Min(red, green), blue);
            var chroma = max - min;

            // When all three channels are equal, chroma is 0 and hue is undefined. Hue is set to 0
            // to avoid dividing by zero, so grey colours report hue 0.
            if (Math.Abs(chroma) < DOUBLE_TOLERANCE)
                hue = 0;

            else if (Math.Abs(max - red) < DOUBLE_TOLERANCE)
                hue = ((green - blue)/chroma)%6;

            else if (Math.Abs(max - green) < DOUBLE_TOLERANCE)
                hue = ((blue - red)/chroma) + 2;

            else
                hue = ((red - green)/chroma) + 4;

            // Scales the sector value to degrees; for pure blue (0, 0, 255) the last branch gives
            // 0 + 4 = 4, which becomes 240.
            hue *= 60;
            
            // C# % keeps the sign of its left operand, so red-dominant colours with more blue than
            // green come out negative. For (255, 0, 128) the hue is about -0.502 * 60 = -30.1,
            // which becomes 329.9.
            if (hue < 0)
                hue += 360;

            bri = max;

            // Black has max 0, so saturation is set to 0 there instead of dividing by zero.
            if (Math.Abs(bri) < DOUBLE_TOLERANCE)
                sat = 0;

            else
                sat = chroma/bri;

            Hue = hue;
            Saturation = sat;
            Value = bri;

            m_isChanging = false;
        }

        private void ToRgb()
        {
            m_isChanging = true;

            // Only this local copy is wrapped into [0, 360), so -30 maps to 330 and 390 to 30,
            // while the Hue property keeps the value that was set.
            var hue = Hue;

            while (hue < 0)
                hue += 360;

            while (hue >= 360)
                hue -= 360;

            double red;
            double green;
            double blue;

            // A Value of zero or less gives black, and a Saturation of zero or less gives grey at
            // level Value; both are handled before the sector math runs.
            if (Value <= 0.0)
            {
                red = green = blue = 0.0;
            }
            else if (Saturation <= 0.0)
            {
                red = green = blue = Value;
            }
            else
            {
                // hh picks one of six 60-degree sectors and ff is the position inside it. For Hue
                // 210, Saturation 0.5 and Value 0.8, hh is 3.5, i is 3, ff is 0.5, p is 0.4 and q
                // is 0.6, so case 3 yields red 0.4, green 0.6 and blue 0.8.
                var hh = hue/60;
                var i = (int) Math.Floor(hh);
                var ff = hh - i;

                var p = Value*(1.0 - Saturation);
                var q = Value*(1.0 - (Saturation*ff));
                var t = Value*(1.0 - (Saturation*(1.0 - ff)));

                switch (i)
                {
                    case 0:
                        red = Value;
                        green = t;
                        blue = p;
                        break;

                    case 1:
                        red = q;
                        green = Value;
                        blue = p;
                        break;

                    case 2:
                        red = p;
                        green = Value;
                        blue = t;
                        break;

                    case 3:
                        red = p;
                        green = q;
                        blue = Value;
                        break;

                    case 4:
                        red = t;
                        green = p;
                        blue = Value;
                        break;

                    case -1:
                    case 5:
                        red = Value;
                        green = p;
                        blue = q;
                        break;

                    case 6:
                        red = Value;
                        green = t;
                        blue = p;
                        break;

                    default:
                        red = green = blue = Value;
                        break;
                }
            }

            // Casting to int truncates instead of rounding, so 0.5 * 255 = 127.5 gives 127. Clamp
            // then keeps results from a Value or Saturation above 1 inside the byte range, e.g.
            // 1.2 * 255 = 306 becomes 255.
            R = (byte) Clamp((int) (red*255));
            G = (byte) Clamp((int) (green*255));
            B = (byte) Clamp((int) (blue*255));

            m_isChanging = false;
        }

        #endregion
    }
}
