/*
 * Drives the settings page: it holds the list of setting items and reloads each one on request. It
 * offers commands to reset every item to factory defaults or to open the main.cpl Control Panel
 * file.
 */
using System.Collections.Generic;
using System.Diagnostics;

using Zalvazo.Branding.Mainstream.Services.Settings;
using Zalvazo.WPF_ControlLib.MVVM;

namespace Zalvazo.Branding.Mainstream.ViewModels
{
    public class SettingViewModel : ViewModelBase
    {
        private readonly ISettingsAccess m_settingsAccess;

        public SettingViewModel()
            : this(new List<ISettingItemViewModel>(), new HidSettingAccess())
        {
        }

        public SettingViewModel(List<ISettingItemViewModel> settingList, ISettingsAccess settings)
        {
            SettingList = settingList;

            m_settingsAccess = settings;

            ResetToFactoryDefaults = new DelegateCommand(a => Command_ResetToFactoryDefaults());
            // UseShellExecute lets the shell open main.cpl through its file association, since a
            // .cpl file is not an executable.
            LoadWindowSettings = new DelegateCommand(a => Process.Start(new ProcessStartInfo("main.cpl") { UseShellExecute = true }));
        }

        public List<ISettingItemViewModel> SettingList { get; private set; }
        public DelegateCommand ResetToFactoryDefaults { get; private set; }
        public DelegateCommand LoadWindowSettings { get; private set; }

        #region Methods

        public void ReloadAllItems()
        {
            foreach (var item in SettingList)
                item.GetLatestValues();
        }

        #endregion

        #region Commands

        private void Command_ResetToFactoryDefaults()
        {
            foreach (var item in SettingList)
                item.ResetToFactoryDefaults();
            // Runs once, after every item has been reset, rather than once per item.
            m_settingsAccess.SaveCurrentHardware();
        }

        #endregion
    }
}
