using System.Collections.Generic;

using Xunit;

using Zalvazo.Branding.Mainstream.Models.Device;

namespace Zalvazo.Branding.Mainstream.Tests.Models
{
    public class MultipliedDpiValueContainerTests
    {
        [Fact]
        public void CurrentDpiValue_RaisesChangeForAnotherObjectOnly()
        {
            var container = new MultipliedDpiValueContainer();
            var changed = new List<string>();
            container.PropertyChanged += (sender, args) => changed.Add(args.PropertyName);

            container.CurrentDpiValue = container.CurrentDpiValue;
            container.CurrentDpiValue = new ObservableDpiValue();

            Assert.Equal(new[] { "CurrentDpiValue" }, changed);
        }
    }
}
