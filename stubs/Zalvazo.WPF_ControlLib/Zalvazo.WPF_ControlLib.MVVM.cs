// Stand-in for the control library's MVVM helpers (Zalvazo.WPF_ControlLib.MVVM): change
// notification for bindable models and commands that run a delegate. Free of WPF types.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace Zalvazo.WPF_ControlLib.MVVM
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores value in field and raises OnPropertyChanged(name) when it differs from the old
        /// value; true when it did.
        /// </summary>
        protected bool Set<T>(string name, ref T field, T value)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(name);
            return true;
        }

        protected virtual void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    public abstract class ViewModelBase : BindableBase
    {
    }

    /// <summary>A command that runs an action with the command parameter; it can always run.</summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> m_execute;

        public DelegateCommand(Action<object> execute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            m_execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            m_execute(parameter);
        }

        /// <summary>Tells bound sources to ask CanExecute again.</summary>
        public void RaiseCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>A command whose parameter is a T (a parameter of another type is passed as default(T)).</summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> m_execute;

        public DelegateCommand(Action<T> execute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            m_execute = execute;
        }

        /// <summary>Never raised: the command can always run.</summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            m_execute(parameter is T ? (T)parameter : default(T));
        }
    }
}
