/*
 * Shows a precision value held in a slider, a percentage label computed as 100 minus the slider
 * value, and a crosshair that swings sideways by an amount that grows with that value.
 * OnApplyTemplate builds a three-step storyboard on the crosshair's Margin, hooks the slider and
 * IsEnabled events, and starts the swing. The swing repeats from its Completed handler while
 * IsCrosshairAnimationRunning is true, which follows IsEnabled. When it stops, the crosshair is
 * dimmed. The swing width is recomputed from layout sizes at the start of each cycle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Pr0fileEditorForms;
using Zalvazo.Localization;

namespace Zalvazo.Branding.Mainstream
{
    /// <summary>
    /// Interaction logic for PrecisionAim.xaml
    /// </summary>
    public partial class PrecisionAim
    {
        public event EventHandler ValueChanged;
        private bool s_runCrosshairAnimation;
        private const int AnimationSpeed = 225;

        /// <summary>
        /// Holds the last percentage written to the label, so the label is only rewritten when the
        /// value changes; starting at -1 makes the first UpdateUi write it.
        /// </summary>
        private short m_oldSliderValue = -1;

        /// <summary>
        /// Only Left of the first two is ever changed; the third stays at zero so every cycle ends
        /// back at the centre.
        /// </summary>
        private Thickness m_crosshairThicknes_Step1 = new Thickness(0);
        private Thickness m_crosshairThicknes_Step2 = new Thickness(0);
        private Thickness m_crosshairThicknes_Step3 = new Thickness(0);

        private ThicknessAnimation m_animCrosshair_Step1;
        private ThicknessAnimation m_animCrosshair_Step2;
        private ThicknessAnimation m_animCrosshair_Step3;

        private Storyboard m_animCrosshair;

        private string m_titleLocalization = "PrecisionAim";

        public PrecisionAim()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the visibility of the title.
        /// </summary>
        /// <value>The visibility of the title.</value>
        [System.ComponentModel.Description("Tells the control how to show the title.")]
        [System.ComponentModel.Category("Precision Aim")]
        [System.ComponentModel.DisplayName("Title Visibility")]
        public Visibility TitleVisibility
        {
            get { return w_title.Visibility; }
            set { w_title.Visibility = value; }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        [System.ComponentModel.Category("Precision Aim")]
        public uint Value
        {
            // The cast truncates any fractional slider position, so 42.7 reads as 42.
            get { return (uint)(w_precisionSlider.Value); }
            set { w_precisionSlider.Value = value; }
        }

        /// <summary>
        /// Write-only. It stores the key and immediately sets the title text;
        /// ApplyLocalizationStrings later reuses the same key for the slider title.
        /// </summary>
        public string TitleLocalization { set { m_titleLocalization = value; w_title.Content = Zalvazo.Localization.Language.GetString(m_titleLocalization); } }

        private bool IsCrosshairAnimationRunning
        {
            get { return s_runCrosshairAnimation; }
            // A cycle is started only on a change from false to true. Setting false does not stop
            // a running storyboard; the Completed handler sees the flag and dims the crosshair
            // instead of repeating.
            set
            {
                if (s_runCrosshairAnimation != value)
                {
                    s_runCrosshairAnimation = value;
                    if (s_runCrosshairAnimation)
                    {
                        RunCrosshairAnimation();
                    }
                }
            }
        }

        public void ApplyLocalizationStrings()
        {
            w_precisionSlider.Title = Zalvazo.Localization.Language.GetString(m_titleLocalization);
            w_precisionSlider.MinimumText = Localize.Min;
            w_precisionSlider.MaximumText = Localize.Max;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            IsEnabledChanged += Event_IsEnabledChanged;

            m_animCrosshair_Step1 = new ThicknessAnimation();
            m_animCrosshair_Step2 = new ThicknessAnimation();
            m_animCrosshair_Step3 = new ThicknessAnimation();

            m_animCrosshair = new Storyboard();

            // Timeline: step 1 runs 0 to 225 ms, step 2 runs 225 to 675 ms, and step 3 runs 675 to
            // 900 ms, so the swing out and back covers twice the distance in twice the time.
            m_animCrosshair_Step1.Duration = new Duration(TimeSpan.FromMilliseconds(AnimationSpeed));

            // With FillBehavior.Stop the Margin falls back to its base value after each cycle,
            // which is what the next cycle reads as its starting point.
            m_animCrosshair.FillBehavior = FillBehavior.Stop;
            // The target is resolved by name, which is why RunCrosshairAnimation begins the
            // storyboard with this control as the name scope.
            Storyboard.SetTargetName(m_animCrosshair_Step1, w_precisionCrosshair.Name);
            Storyboard.SetTargetProperty(m_animCrosshair_Step1, new PropertyPath(FrameworkElement.MarginProperty));

            m_animCrosshair_Step2.BeginTime = TimeSpan.FromMilliseconds(AnimationSpeed);
            m_animCrosshair_Step2.Duration = new Duration(TimeSpan.FromMilliseconds(AnimationSpeed * 2));

            m_animCrosshair.FillBehavior = FillBehavior.Stop;
            Storyboard.SetTargetName(m_animCrosshair_Step2, w_precisionCrosshair.Name);
            Storyboard.SetTargetProperty(m_animCrosshair_Step2, new PropertyPath(FrameworkElement.MarginProperty));

            m_animCrosshair_Step3.BeginTime = TimeSpan.FromMilliseconds(AnimationSpeed * 3);
            m_animCrosshair_Step3.Duration = new Duration(TimeSpan.FromMilliseconds(AnimationSpeed));

            m_animCrosshair.FillBehavior = FillBehavior.Stop;
            Storyboard.SetTargetName(m_animCrosshair_Step3, w_precisionCrosshair.Name);
            Storyboard.SetTargetProperty(m_animCrosshair_Step3, new PropertyPath(FrameworkElement.MarginProperty));

            m_animCrosshair.Children.Add(m_animCrosshair_Step1);
            m_animCrosshair.Children.Add(m_animCrosshair_Step2);
            m_animCrosshair.Children.Add(m_animCrosshair_Step3);
            m_animCrosshair.Completed += Event_AnimCrosshair_Completed;

            w_precisionSlider.Slider.ValueChanged += Event_PrecisionSlider_ValueChanged;
            // This starts the first cycle unless the control is disabled, so the storyboard must
            // already be built. If layout has not run yet, ActualWidth is 0 and that first cycle
            // does not move.
            IsCrosshairAnimationRunning = IsEnabled;
            ApplyLocalizationStrings();
            UpdateUi();
        }

        private void UpdateUi()
        {
            // The label is inverted: a slider value of 30 shows "70%".
            short currentValue = (short)(100 - (short)w_precisionSlider.Value);

            if (currentValue != m_oldSliderValue)
            {
                w_precisionLabel.Content = currentValue + "%";
                m_oldSliderValue = currentValue;
            }
        }

        private void Event_AnimCrosshair_Completed(object sender, EventArgs e)
        {
            if (IsCrosshairAnimationRunning)
            {
                RunCrosshairAnimation();
            }
            else
            {
                // When the loop ends because the control was disabled, the crosshair stays visible
                // but dimmed until a new cycle resets the opacity to 1.
                w_precisionCrosshair.Opacity = 0.25;
            }
        }

        private void RunCrosshairAnimation()
        {
            w_precisionCrosshair.Opacity = 1;

            // The animations don't exist before the template has been applied.
            if (m_animCrosshair_Step1 == null)
            {
                // Before the template is applied, the crosshair is only centred and nothing moves.
                w_precisionCrosshair.Margin = new Thickness(0);
            }
            else
            {
                // Example: a 200-wide grid and a 20-wide crosshair leave 180 free; a slider value
                // of 50 gives a swing of 90, so Left moves 0 to 90, then to -90, then back to 0.
                double freeWidth = (w_crosshairGrid.ActualWidth - w_precisionCrosshair.ActualWidth);
                double swingOffset = ((w_precisionSlider.Value * freeWidth) / 100);

                m_crosshairThicknes_Step1.Left = swingOffset;
                m_crosshairThicknes_Step2.Left = swingOffset * -1;

                m_animCrosshair_Step1.To = m_crosshairThicknes_Step1;
                // Starts from the crosshair's current base margin, so a cycle begins from wherever
                // the margin currently rests.
                m_animCrosshair_Step1.From = w_precisionCrosshair.Margin;
                m_animCrosshair_Step2.From = m_crosshairThicknes_Step1;
                m_animCrosshair_Step2.To = m_crosshairThicknes_Step2;
                m_animCrosshair_Step3.From = m_crosshairThicknes_Step2;
                m_animCrosshair_Step3.To = m_crosshairThicknes_Step3;

                // Calling Begin again replaces any cycle already in progress, so a slider change
                // restarts the swing with the new width.
                m_animCrosshair.Begin(this);
            }
        }

        private void Event_PrecisionSlider_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateUi();

            // The outward event is raised, and the crosshair restarted with the new swing, only
            // when ValueChanged has a subscriber; the label is updated either way.
            if (ValueChanged != null)
            {
                ValueChanged(this, null);
                RunCrosshairAnimation();
            }
        }

        private void Event_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            IsCrosshairAnimationRunning = IsEnabled;
        }
    }
}
