/*
 * These tests check how Linked ties YValue to XValue. Changes to X are copied into Y only while
 * linked, switching Linked on copies X over Y, and Deserialize applies X, then Y, then Linked, so
 * the starting link state changes the result.
 */
using Xunit;

using Zalvazo.Branding.Mainstream.Models.Device;
using Zalvazo.Devices.Sensors;

namespace Zalvazo.Branding.Mainstream.Tests.Models
{
    public class ObservableDpiValueTests
    {
        [Fact]
        public void XValue_ChangedWhileLinked_IsCopiedIntoYOnlyThen()
        {
            var linked = new ObservableDpiValue(500, 500, true);
            var unlinked = new ObservableDpiValue(500, 500, false);

            linked.XValue = 1600;
            unlinked.XValue = 1600;

            Assert.Equal(1600, linked.YValue);
            Assert.Equal(500, unlinked.YValue);
        }

        [Fact]
        public void Linked_SwitchedOn_CopiesXIntoY()
        {
            var dpi = new ObservableDpiValue(800, 400, false);

            // 800 by 400, once Linked is switched on, becomes 800 by 800.
            dpi.Linked = true;

            Assert.Equal(800, dpi.YValue);
        }

        [Fact]
        public void Deserialize_AppliesXThenYThenLinked()
        {
            byte[] data = null;
            // data starts as null and is filled through ref. Both objects then read that same
            // buffer.
            DpiValue.Serialize(ref data, 0, 0, new DpiValue(1600, 800, true));
            var alreadyLinked = new ObservableDpiValue(500, 500, true);
            var unlinked = new ObservableDpiValue(500, 500, false);

            alreadyLinked.Deserialize(data, 0, 0);
            unlinked.Deserialize(data, 0, 0);

            // Linked was already on: X is copied into Y, then the stored Y is applied over it.
            Assert.Equal(1600, alreadyLinked.XValue);
            Assert.Equal(800, alreadyLinked.YValue);
            // Linked is switched on last, which copies X into Y.
            Assert.Equal(1600, unlinked.YValue);
            Assert.True(unlinked.Linked);
        }
    }
}
