/*
 * Shows one page indicator as a button whose content swaps between two images and re-raises the
 * button's click as its own Click event. The Selected dependency property drives the swap through
 * its change callback, so setting it from code or a binding updates the picture.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Zalvazo.Branding.Mainstream.Components.PagePips.GFX;
using Zalvazo.Helpers;

namespace Zalvazo.Branding.Mainstream.Components.PagePips
{
    public partial class PagePip : UserControl
    {
        public PagePip()
        {
            InitializeComponent();

            // Both images are created once here and reused; a change of selection only swaps which
            // one is the button's content.
            m_pipActiveImage = new Image();
            m_pipInactiveImage = new Image();

            m_pipActiveImage.Source = ImageHelpers.ConvertToBitmapSource(GFX.Resources.PagePipActive);
            m_pipInactiveImage.Source = ImageHelpers.ConvertToBitmapSource(GFX.Resources.PagePipInactive);

            // Starts inactive to match Selected's default of false, because the change callback
            // runs only when the value actually changes and so would not set this.
            w_pip.Content = m_pipInactiveImage;
        }

        #region CLR Members

        [Category("PagePip")]
        [Description("Gets or sets a value that specifies the selected state of this pip.")]
        public Boolean Selected
        {
            get { return (Boolean)GetValue(SelectedProperty); }
            set { SetValue(SelectedProperty, value); }
        }

        #endregion

        #region Delegate Functionality
        public event EventHandler Click;
        #endregion

        #region Private Members

        private Image m_pipActiveImage;
        private Image m_pipInactiveImage;

        private static void SelectedProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PagePip instance = (PagePip)d;

            if (instance.Selected == true)
            {
                instance.w_pip.Content = instance.m_pipActiveImage;
            }
            else
            {
                instance.w_pip.Content = instance.m_pipInactiveImage;
            }
        }

        /// <summary>
        /// Forwards the inner click with this control as sender, so a listener such as PagePips can
        /// read the pip's own Tag.
        /// </summary>
        private void Event_Click(object sender, RoutedEventArgs e)
        {
            if (Click != null)
            {
                Click(this, e);
            }
        }
        #endregion

        #region Dependency Properties
        /// <summary>
        /// Registered with a callback so every change of Selected swaps the image; no default is
        /// given, so it starts as false.
        /// </summary>
        public static readonly DependencyProperty SelectedProperty = DependencyProperty.Register("Selected", typeof(Boolean), typeof(PagePip), new PropertyMetadata(SelectedProperty_Changed));
        #endregion
    }
}
