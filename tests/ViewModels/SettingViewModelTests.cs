/*
 * Checks that ResetToFactoryDefaults resets each item in list order and then saves exactly once.
 * The items and the settings access all append to one shared log, which makes the order of calls
 * visible.
 */
using System.Collections.Generic;

using Xunit;

using Zalvazo.Branding.Mainstream.ViewModels;

namespace Zalvazo.Branding.Mainstream.Tests.ViewModels
{
    public class SettingViewModelTests
    {
        [Fact]
        public void ResetToFactoryDefaults_ResetsEveryItemThenSavesOnce()
        {
            var log = new List<string>();
            var items = new List<ISettingItemViewModel>
            {
                new RecordingSettingItem("dpi", log),
                new RecordingSettingItem("poll rate", log)
            };
            var viewModel = new SettingViewModel(items, new RecordingSettingsAccess(log));

            viewModel.ResetToFactoryDefaults.Execute(null);

            Assert.Equal(new[] { "reset dpi", "reset poll rate", "save" }, log);
        }
    }
}
