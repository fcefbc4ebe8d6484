/*
 * Lets the user set a delay as a whole number by typing digits, dragging a slider or pressing
 * preset buttons, then hands it to the action editor given to the constructor. The number box
 * holds the value: the slider and buttons write text into it, its text changes move the slider,
 * and Time parses it. Apply passes the stored time args and Apply All passes none. Apply, Apply
 * All and Cancel all play the hide storyboard, and the window closes only when that storyboard
 * completes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;


namespace Zalvazo.Branding.Mainstream
{
    /// <summary>
    /// Interaction logic for TimeDelayEditor.xaml
    /// </summary>
    public partial class TimeDelayEditor : Window
    {
        /// <summary>
        /// Shared request used when Return is pressed, moving keyboard focus to the first focusable
        /// element.
        /// </summary>
        private TraversalRequest m_traveralRequest = new TraversalRequest(FocusNavigationDirection.First);
        private ActionBlockEditor.ActionBlockEditor m_actionEditor;
        private ActionBlockEditor.TimeModificationEventArgs m_timeArgs;
        /// <summary>
        /// Ten characters is the length of uint.MaxValue (4294967295).
        /// </summary>
        private const int MAX_STRING_LENGTH = 10;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="actionEditor">The action editor we will be updating</param>
        /// <param name="timeArgs">The time args describing the delays</param>
        public TimeDelayEditor(ActionBlockEditor.ActionBlockEditor actionEditor, ActionBlockEditor.TimeModificationEventArgs timeArgs)
		{
			this.InitializeComponent();
            this.Opacity = 0;
           // Close runs from this handler, after the hide animation finishes, not directly from
           // the buttons.
           Hide_BeginStoryboard.Storyboard.Completed += Event_HideStoryboard_Completed;

            // The slider covers only 0 to 1000, but the text box can hold larger values; see
            // Event_TimeSlider_ValueChanged.
            w_timeSlider.Minimum = 0;
            w_timeSlider.Maximum = 1000;
            w_timeSlider.SmallChange = 1;
            w_timeSlider.LargeChange = 10;
			m_actionEditor = actionEditor;
            m_timeArgs = timeArgs;
		}

		/// <summary>
		/// Property to get/set the time for the action
		/// </summary>
		public uint Time
		{
			get
			{
				uint rVal = 0;
				// On a failed parse rVal is 0, so empty or unparsable text reads as 0.
				uint.TryParse(w_numberBox.Text, out rVal);
				return rVal;
			}
			set
			{
				w_numberBox.Text = value.ToString();
			}
		}

		/// <summary>
		/// Helper function to update the window strings
		/// Occurs due to:
		///		Creation
		///		Language Change
		/// </summary>
		public void ApplyLocalizationStrings()
		{
            w_title.Content = Pr0fileEditorForms.Localize.TimeEditor.ToUpper();
			w_apply.Content = Pr0fileEditorForms.Localize.Apply.ToUpper();
			w_applyAll.Content = Pr0fileEditorForms.Localize.ApplyAll.ToUpper();
			w_cancel.Content = Pr0fileEditorForms.Localize.Cancel.ToUpper();
            w_delayLabel.Content = Pr0fileEditorForms.Localize.TypeDelay.ToUpper();
		}

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ApplyLocalizationStrings();
        }

        // Digits only
        private void Event_PreviewKeyDown_DigitsOnly(object sender, KeyEventArgs e)
        {
            // Check the text box size. We cannot have too many digits
            TextBox textBox = sender as TextBox;
            if(textBox != null)
            {
                // At the length cap only Back, Left, Right and Delete pass; digits are swallowed.
                // The switch below can also only set Handled, never clear it, so this block keeps
                // effect.
                if(textBox.Text.Length >= MAX_STRING_LENGTH)
                {
                    switch(e.Key)
                    {
                        case Key.Back:
                        case Key.Left:
                        case Key.Right:
                        case Key.Delete:
                            break;
                        default:
                            e.Handled = true;
                            break;
                    }
                }
            }

			// Top-row and numpad digits and the editing keys pass through. Return moves focus and
			// is left unhandled. Every other key, Tab included, is swallowed.
			switch (e.Key)
			{
				case Key.Back:
				case Key.Left:
				case Key.Right:
				case Key.Delete:
				case Key.D0:
				case Key.D1:
				case Key.D2:
				case Key.D3:
				case Key.D4:
				case Key.D5:
				case Key.D6:
				case Key.D7:
				case Key.D8:
				case Key.D9:
				case Key.NumPad0:
				case Key.NumPad1:
				case Key.NumPad2:
				case Key.NumPad3:
				case Key.NumPad4:
				case Key.NumPad5:
				case Key.NumPad6:
				case Key.NumPad7:
				case Key.NumPad8:
				case Key.NumPad9:
					break;
                case Key.Return:
                    MoveFocus(m_traveralRequest);
                    break;
				default:
					e.Handled = true;
					break;
			}
        }

        // Time buttons
        void Event_TimeButton_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button == null)
            {
                return;
            }

            // Preset values come from each button's Tag as text. Setting Text raises TextChanged,
            // which moves the slider.
            w_numberBox.Text = button.Tag as string;
        }

        // Apply to all actions in the ActionEditor
        void Event_ApplyAll_Click(object sender, RoutedEventArgs e)
        {
            // No time args are passed, so the time applies to every action.
            m_actionEditor.SetActionTime(Time);
            Hide_BeginStoryboard.Storyboard.Begin(this);
        }

        // Apply only to selected actions in the ActionEditor
        void Event_Apply_Click(object sender, RoutedEventArgs e)
        {
            // The time args from the constructor limit which actions get the time.
            m_actionEditor.SetActionTime(Time, m_timeArgs);
            Hide_BeginStoryboard.Storyboard.Begin(this);
        }

        // Cancel button
        void Event_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Hide_BeginStoryboard.Storyboard.Begin(this);
        }

        // Close on storyboard completion
        void Event_HideStoryboard_Completed(object sender, EventArgs e)
        {
            Close();
        }

        private void Event_TimeSlider_ValueChanged(object sender, RoutedEventArgs e)
        {
            Slider slider = sender as Slider;
            if (slider == null)
            {
                return;
            }

            // A typed value above the range stays in the text while the slider rests at its maximum.
            if (slider.Value == slider.Maximum && Time > slider.Maximum)
            {
                return;
            }

            w_numberBox.Text = ((uint)slider.Value).ToString();
        }

        private void Event_NumberBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Guards calls that arrive before the slider field is assigned.
            if (w_timeSlider == null)
            {
                return;
            }

            // Cleared text leaves the slider where it is while the user retypes.
            if (w_numberBox.Text.Length == 0)
            {
                return;
            }

            uint val = 0;
            if (uint.TryParse(w_numberBox.Text, out val))
            {
                w_timeSlider.Value = val;
            }
        }
    }
}
