/*
 * Holds a current DPI value, a multiplied DPI value and a numeric mode as one bindable unit. Each
 * setter raises its change notification only when a different object or number is assigned.
 * Editing XValue or YValue inside a held ObservableDpiValue notifies through that object, not
 * through this container.
 */
using System;
using Zalvazo.WPF_ControlLib.MVVM;

namespace Zalvazo.Branding.Mainstream.Models.Device
{
    public class MultipliedDpiValueContainer : BindableBase
    {
        private ObservableDpiValue m_currentDpiValue;

        private ObservableDpiValue m_multipliedDpiValue;

        private UInt16 m_mode;

        /// <summary>
        /// Defaults to two fresh ObservableDpiValue objects, each 500 by 500 and unlinked, with
        /// mode 1.
        /// </summary>
        public MultipliedDpiValueContainer()
            : this(new ObservableDpiValue(),
                   new ObservableDpiValue(),
                   1)
        {
        }

        /// <summary>
        /// The fields are assigned directly, so construction raises no change notifications.
        /// </summary>
        public MultipliedDpiValueContainer(ObservableDpiValue currentDpiValue,
                                           ObservableDpiValue multipliedDpiValue,
                                           UInt16 mode)
        {
            m_currentDpiValue = currentDpiValue;
            m_multipliedDpiValue = multipliedDpiValue;
            m_mode = mode;
        }

        public ObservableDpiValue CurrentDpiValue
        {
            get
            {
                return m_currentDpiValue;
            }
            set
            {
                // ObservableDpiValue defines no == operator, so this is a reference comparison:
                // assigning an equal but separate object still notifies.
                if (m_currentDpiValue == value)
                    return;

                m_currentDpiValue = value;
                OnPropertyChanged("CurrentDpiValue");
            }
        }

        public ObservableDpiValue MultipliedDpiValue
        {
            get
            {
                return m_multipliedDpiValue;
            }
            set
            {
                if (m_multipliedDpiValue == value)
                    return;

                m_multipliedDpiValue = value;
                OnPropertyChanged("MultipliedDpiValue");
            }
        }

        public UInt16 Mode
        {
            get
            {
                return m_mode;
            }
            set
            {
                if (m_mode == value)
                    return;

                m_mode = value;
                OnPropertyChanged("Mode");
            }
        }
    }
}
