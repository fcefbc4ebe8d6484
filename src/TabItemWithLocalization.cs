using System;
using System.Windows.Controls;

namespace Zalvazo.Branding.Mainstream
{
    /// <summary>
    /// Tab whose header is looked up in the language file by LocalizationReference and always shown
    /// in upper case.
    /// </summary>
    class TabItemWithLocalization : TabItem
    {
        private string m_localizationReference;

        #region Constructors
        public TabItemWithLocalization()
        {
        }
        #endregion

        #region Properties

        public string LocalizationReference
        {
            get { return m_localizationReference; }
            set
            {
                m_localizationReference = value;
                // Every assignment relabels the tab, so setting the reference is all a caller
                // needs to do.
                this.ApplyLocalizationStrings();
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// A null or empty lookup falls back to the reference itself, so a missing entry "Commands"
        /// shows "COMMANDS".
        /// </summary>
        public void ApplyLocalizationStrings()
        {
            // This is the header of the Tab that appears on the main profile editor screen.
            string localizedHeader = Zalvazo.Localization.Language.GetString(this.LocalizationReference);
            
            // If the language file does not contain the tab label (i.e. the value is empty), set the tab header to the name of the reference.
            if (String.IsNullOrEmpty(localizedHeader))
                this.Header = m_localizationReference.ToUpper();
            else
                this.Header = localizedHeader.ToUpper();
        }
        #endregion
    }
}
