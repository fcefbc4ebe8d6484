/*
 * Base class for one item on the settings page. It holds a display name with change notification,
 * plus Apply and Reset commands that derived classes create. It also declares abstract hooks to
 * check the device, reload values and reset to factory defaults.
 */
using Zalvazo.Branding.Mainstream.Models.Device;
using Zalvazo.Branding.Mainstream.Services.Settings;
using Zalvazo.WPF_ControlLib.MVVM;

namespace Zalvazo.Branding.Mainstream.ViewModels
{
    public abstract class SettingItemViewModelBase : BindableBase, ISettingItemViewModel
    {
        private string m_name;
        public abstract bool DeviceAvailable { get; }
        public abstract void ResetToFactoryDefaults();
        public abstract void GetLatestValues();

        public string Name
        {
            get
            {
                return m_name;
            }
            protected set
            {
                if (m_name == value)
                    return;

                m_name = value;
                OnPropertyChanged("Name");
            }
        }

        public DelegateCommand Apply { get; protected set; }
        public DelegateCommand Reset { get; protected set; }

        /// <summary>
        /// Both commands must be assigned by the derived class before this is called, or it throws
        /// a NullReferenceException.
        /// </summary>
        public void RaiseCanExecuteOnCommands()
        {
            Apply.RaiseCanExecuteChanged();
            Reset.RaiseCanExecuteChanged();
        }

        protected SettingItemViewModelBase()
        {
        }
    }
}
