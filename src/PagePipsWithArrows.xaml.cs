using System;
using System.Windows;
using System.Windows.Controls;


namespace Zalvazo.Branding.Mainstream
{
    public partial class PagePipsWithArrows : UserControl
    {
		/// <summary>
		/// Raised after the arrows are updated, with this control as sender.
		/// </summary>
		public event EventHandler<PagePipSelectedEventArgs> SelectedChanged;
	
		[System.ComponentModel.Category("PagePips")]
        public uint Count
        {
            get
            {
                return w_pagePips.Count;
            }
            set
            {
                w_pagePips.Count = value;
            }
        }

        [System.ComponentModel.Category("PagePips")]
        public uint Selected
        {
            get
            {
                return w_pagePips.Selected;
            }
            set
            {
                w_pagePips.Selected = value;
            }
        }

        public PagePips PagePips
        {
            get
            {
                return w_pagePips;
            }
        }

        public PagePipsWithArrows()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both arrows are enabled first, then each is disabled at its end; with a single page both
        /// arrows are disabled, and with none selected (0) the left arrow is.
        /// </summary>
        private void UpdatePageArrows()
        {
            w_pageLeft.IsEnabled = true;
            w_pageRight.IsEnabled = true;

            if (w_pagePips.Selected <= 1)
                w_pageLeft.IsEnabled = false;
            if (w_pagePips.Selected == w_pagePips.Count)
                w_pageRight.IsEnabled = false;
        }

        private void Event_PageLeft_Click(object sender, RoutedEventArgs e)
        {
            // No lower bound here; the left arrow is disabled on page 1 and with none selected.
            w_pagePips.Selected -= 1;
        }

        private void Event_PageRight_Click(object sender, RoutedEventArgs e)
        {
            // No upper bound here; the right arrow is disabled on the last page.
            w_pagePips.Selected += 1;
        }

        private void Event_PagePips_SelectedChanged(object sender, PagePipSelectedEventArgs e)
        {
            UpdatePageArrows();
            if (SelectedChanged != null)
                SelectedChanged(this, e);
        }
    }
}
