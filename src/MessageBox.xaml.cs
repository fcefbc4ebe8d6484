/*
 * A styled modal dialog window that shows a title, a text and an OK button with an optional cancel
 * button. Show builds the window, makes the application's first window its owner, centres it over
 * that owner and queues ShowDialog on the dispatcher, so the caller gets the box back before the
 * dialog opens. Callers can then subscribe to OkClick or CancelClick, which attach straight to the
 * buttons, or read OkClicked once the window has closed.
 */
using System;
using System.Windows;

using Pr0fileEditorForms;


namespace Zalvazo.Branding.Mainstream
{
    /// <summary>
    /// Simple message box control with style.
    /// </summary>
    public partial class MessageBox : Window
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MessageBox()
        {
            InitializeComponent();

            // Closing the window any way other than Event_Ok_Click leaves this false.
            OkClicked = false;
        }


        /// <summary>
        /// Occurs when the user clicks on the ok button.
        /// </summary>
        public event RoutedEventHandler OkClick
        {
            // Handlers go directly onto the OK button's Click, so no extra event object sits
            // between the button and the subscriber.
            add { w_okButton.Click += value; }
            remove { w_okButton.Click -= value; }
        }

        /// <summary>
        /// Occurs when the user clicks on the 'x' button.
        /// </summary>
        public event RoutedEventHandler CancelClick
        {
            add { w_cancelButton.Click += value; }
            remove { w_cancelButton.Click -= value; }
        }

        /// <summary>
        /// Returns true if the ok button was pressed.
        /// </summary>
        public bool OkClicked { get; private set; }

        /// <summary>
        /// Show sets this to Hidden by default, which keeps the button's layout space, unlike
        /// Collapsed.
        /// </summary>
        public Visibility CancelVisibility
        {
            get
            {
                return w_cancelButton.Visibility;
            }
            set
            {
                w_cancelButton.Visibility = value;
            }
        }

        public Visibility OkVisibility
        {
            get
            {
                return w_okButton.Visibility;
            }
            set
            {
                w_okButton.Visibility = value;
            }
        }

        public string Text
        {
            get
            {
                return w_text.Text;
            }
            set
            {
                w_text.Text = value;
            }
        }

        public static MessageBox Show(string title, string text)
        {
            // This overload gives an OK-only box because the cancel button is hidden.
            return Show(title, text, Visibility.Hidden);
        }

        public static MessageBox Show(string title, string text,
            Visibility cancelVisibility)
        {
            MessageBox msgBox = new MessageBox();
            msgBox.Title = title;
            // Windows[0] needs at least one open application window, or there is no owner to take.
            msgBox.Owner = Application.Current.Windows[0];
            msgBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            msgBox.Text = text;
            msgBox.CancelVisibility = cancelVisibility;
            // ShowDialog is queued rather than called, so Show returns at once and the caller can
            // attach handlers before the dialog blocks; OkClicked is therefore still false when
            // Show returns.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                new Action(() =>
                {
                    msgBox.ShowDialog();
                }));

            return msgBox;
        }


        //
        // Overrides
        //

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Captions come from Localize and are upper-cased with the current culture.
            w_okButton.Content = Localize.OK.ToUpper();
            w_cancelButton.Content = Localize.Cancel.ToUpper();
        }

        protected override void OnMouseLeftButtonDown(
            System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Pressing the left button on any part of the window that does not handle the press
            // lets the user drag the borderless box around.
            DragMove();
        }

        private void Event_Ok_Click(object sender, RoutedEventArgs e)
        {
            // OkClicked is set before Close so that Closing and Closed handlers already see true.
            OkClicked = true;
            this.Close();
        }
    }
}
