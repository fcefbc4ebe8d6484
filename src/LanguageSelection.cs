#pragma warning disable 1591  // Missing XML comments

// Wheras most language selection classes seem to have a An info or about button on them, we received a request from Marketing that instead
// the language selection element should expand on mouse over to reveal the available languages
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zalvazo.CustomArgs;
using Zalvazo.Localization;

namespace Zalvazo.Branding.Mainstream
{
    public partial class LanguageSelection : UserControl
    {
        #region Members

        // Members
        private System.Timers.Timer m_timer = new System.Timers.Timer(500);
        /// <summary>
        /// Read by the timer callback to drop the expand when the pointer left during the delay.
        /// </summary>
        private bool m_mouseInControl = false;

        #endregion

        public LanguageSelection()
        {
            InitializeComponent();

            // Kept in step with language changes made by any control that broadcasts the event.
            Zalvazo.ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Event_LanguageChanged);

            SetupLanguageList();
            w_languageList.SelectionChanged += Event_LanguageList_SelectionChanged;
            m_timer.Elapsed += Event_Timer_Elapsed;
            // Fires once per hover; each entry restarts the 500 ms wait.
            m_timer.AutoReset = false;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ApplyLocalizationStrings();
        }

        #region Event Responders

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            m_mouseInControl = true;
            m_timer.Start();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            m_mouseInControl = false;
            // Stopping is not enough alone, since an Elapsed callback may already be queued; the
            // flag covers that case.
            m_timer.Stop();
        }
        #endregion

        #region Helper Functions

        /// <summary>
        /// Helper function to update the window strings
        /// Occurs due to:
        ///		Creation
        ///		Language Change
        /// </summary>
        private void ApplyLocalizationStrings()
        {
            // Language name text comes from the culture itself, so highlighting is all that is
            // needed.
            HighlightCurrentLanguage();
        }

        // Setup the language list to contain the supported languages
        private void SetupLanguageList()
        {
            w_languageList.ItemsSource = Zalvazo.Localization.Language.SupportedLanguages();
            w_languageList.SelectionMode = SelectionMode.Single;
        }

        private void HighlightCurrentLanguage()
        {
            // Unhook the callback
            w_languageList.SelectionChanged -= Event_LanguageList_SelectionChanged;

            // Items must be LanguageInfo castable to CultureInfo; if none is current, the label
            // keeps its old text.
            foreach (LanguageInfo item in w_languageList.Items)
            {
                if(item.IsCurrentCulure)
                {
                    w_languageList.SelectedItem = item;
                    w_selectedLanguage.Content = ((System.Globalization.CultureInfo)item).DisplayName.ToUpper();
                    break;
                }
            }

            // Restore the callback
            w_languageList.SelectionChanged += Event_LanguageList_SelectionChanged;
        }
        #endregion

        #region Event Responders
        // User selected a new language
        void Event_LanguageList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A ctrl-click clears the selection; the current language is highlighted again.
            if (w_languageList.SelectedItem == null)
            {
                HighlightCurrentLanguage();
                return;
            }
            Zalvazo.Localization.Language.SetCulture((System.Globalization.CultureInfo)(w_languageList.SelectedItem as LanguageInfo));
            // This control hears its own broadcast and refreshes its highlight through
            // Event_LanguageChanged.
            ProfileEvents.EventsInstance.Events.LanguageChanged.Broadcast(new NoArgs());
        }

        // Language was changed
        private void Event_LanguageChanged(NoArgs args)
        {
            ApplyLocalizationStrings();
        }

        // Timer for triggering the boxes appearance
        private void Event_Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer raises Elapsed on a pool thread, so the storyboard must be started on the
            // UI thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (m_mouseInControl)
                {
                    ShowLanguageSelection_BeginStoryboard.Storyboard.Begin();
                }
            }));
        }
        #endregion
    }
}
#pragma warning restore 1591
