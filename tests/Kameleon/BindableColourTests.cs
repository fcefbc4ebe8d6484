/*
 * These tests check that BindableColour keeps RGB and HSV in step in both directions. They rely on
 * a new colour starting with R at 255.
 */
using Xunit;

using Zalvazo.Branding.Mainstream.Kameleon.Models;

namespace Zalvazo.Branding.Mainstream.Tests.Kameleon
{
    public class BindableColourTests
    {
        [Fact]
        public void SettingRgb_UpdatesHsv()
        {
            var colour = new BindableColour();

            colour.G = 128;
            colour.B = 0;

            // With R 255, G 128 and B 0, the hue is 60 × 128/255 ≈ 30.1, and saturation and value
            // are both 1.
            Assert.Equal(30.1, colour.Hue, 1);
            Assert.Equal(1.0, colour.Saturation, 4);
            Assert.Equal(1.0, colour.Value, 4);
        }

        [Fact]
        public void SettingRgb_WithHueBelowRed_WrapsHueIntoRange()
        {
            var colour = new BindableColour();

            colour.G = 0;
            colour.B = 128;

            // Red with blue 128 gives −60 × 128/255 ≈ −30.1, which wraps to 360 − 30.1 = 329.9.
            Assert.Equal(329.9, colour.Hue, 1);
        }

        [Fact]
        public void SettingHsv_UpdatesRgb()
        {
            var colour = new BindableColour();

            colour.Hue = 120;
            colour.Saturation = 1;
            colour.Value = 0.5;

            // A value of 0.5 gives 0.5 × 255 = 127.5, which is expected as 127, so the fraction is
            // dropped.
            Assert.Equal(new byte[] { 0, 127, 0 }, new[] { colour.R, colour.G, colour.B });
        }
    }
}
