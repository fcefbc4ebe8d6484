/*
 * Shows a row or column of PagePip indicators and tracks which one is selected by number. Setting
 * Count rebuilds the pips and tags each with its 1-based position; Selected is matched against
 * those tags, and clicking a pip sets Selected from its tag. Each change of Count or Selected runs
 * UpdateSelectedPip, which moves the active image through SelectedPagePip and raises
 * SelectedChanged with the current number. PipMargin is copied onto every pip whenever it or Count
 * changes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Zalvazo.Branding.Mainstream.Components.PagePips;

namespace Zalvazo.Branding.Mainstream
{
   /// <summary>
   /// Interaction logic for PagePips.xaml
   /// </summary>
   public partial class PagePips : UserControl
   {
      #region Private Member Variables
      /// <summary>
      /// The pip currently shown as active, or null when Selected matches no tag.
      /// </summary>
      private PagePip s_selectedPagePip;
      #endregion

      public PagePips()
      {
         InitializeComponent();
      }

      #region Events
      public event EventHandler<PagePipSelectedEventArgs> SelectedChanged;
      #endregion

      #region Dependancy Properties
      public static readonly DependencyProperty OrientationProperty     = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(PagePips), new PropertyMetadata(new PropertyChangedCallback(OrientationProperty_Changed)));
      public static readonly DependencyProperty PipMarginProperty       = DependencyProperty.Register("PipMargin", typeof(Thickness), typeof(PagePips), new PropertyMetadata(new PropertyChangedCallback(PipMarginProperty_Changed)));
      /// <summary>
      /// Count and Selected have no explicit default, so both start at 0: no pips and nothing
      /// selected.
      /// </summary>
      public static readonly DependencyProperty CountProperty           = DependencyProperty.Register("Count", typeof(UInt32), typeof(PagePips), new PropertyMetadata(new PropertyChangedCallback(CountProperty_Changed)));
      public static readonly DependencyProperty SelectedProperty        = DependencyProperty.Register("Selected", typeof(UInt32), typeof(PagePips), new PropertyMetadata(new PropertyChangedCallback(SelectedProperty_Changed)));
      #endregion

      #region Public Properties
      [Category("PagePips")]
      [Description("Gets or sets the outer margin of each page pip.")]
      public Thickness PipMargin
      {
         get { return (Thickness)GetValue(PipMarginProperty); }
         set { SetValue(PipMarginProperty, value); }
      }

      [Category("PagePips")]
      [Description("Refers to the number of page pips that are displayed.")]
      public UInt32 Count
      {
         get { return (UInt32)GetValue(CountProperty); }
         set { SetValue(CountProperty, value); }
      }

      [Category("PagePips")]
      [Description("Gets or sets a value that specifies which child element is selected.")]
      public UInt32 Selected
      {
         get { return (UInt32)GetValue(SelectedProperty); }
         set { SetValue(SelectedProperty, value); }
      }

      [Category("PagePips")]
      [Description("Gets or sets a value that specifies whether the child elements are arranged horizontally or vertically.")]
      public Orientation Orientation
      {
         get { return (Orientation)GetValue(OrientationProperty); }
         set { SetValue(OrientationProperty, value); }
      }

      private PagePip SelectedPagePip
      {
         get
         {
            return this.s_selectedPagePip;
         }
         set
         {
            // The old pip is deselected before the new one is selected, so at most one pip shows
            // the active image.
            if (this.s_selectedPagePip != null)
            {
               this.s_selectedPagePip.Selected = false;
            }
            this.s_selectedPagePip = value;

            if (value != null)
            {
               value.Selected = true;
            }
         }
      }
      #endregion

      #region Private Static Methods
      private static void PipMarginProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         PagePips pagePips = (PagePips)d;
         pagePips.UpdatePipMargins();
      }

      private static void CountProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         PagePips pagePips = (PagePips)d;
         // Order matters: the pips are rebuilt first, then margins and selection are applied to
         // the new children.
         pagePips.UpdateVisualPipCount();
         pagePips.UpdatePipMargins();
         pagePips.UpdateSelectedPip();
      }

      private static void SelectedProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         PagePips pagePips = (PagePips)d;
         pagePips.UpdateSelectedPip();
      }

      private static void OrientationProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
      }
      #endregion

      #region Private Methods
      private void UpdateVisualPipCount()
      {
         //Clear out the current children.
         this.w_mainPanel.Children.Clear();
         //Create new pips.
         for (UInt32 i = 0; i < this.Count; i++)
         {
            PagePip newPagePip  = new PagePip();
            newPagePip.Click   += this.Event_Pip_Click;
            // Tags run from 1 to Count and are stored as boxed UInt32, which the (UInt32) casts in
            // UpdateSelectedPip and Event_Pip_Click rely on; a Tag of another type would make
            // those casts throw.
            newPagePip.Tag      = i + 1;
            this.w_mainPanel.Children.Add(newPagePip);
         }

         //Make sure the selected is always less than or equal to count.
         if (this.Selected >= this.Count)
         {
            this.Selected = this.Count;
         }
      }

      private void UpdatePipMargins()
      {
         foreach (PagePip pip in this.w_mainPanel.Children)
         {
            pip.Margin = this.PipMargin;
         }
      }

      private void UpdateSelectedPip()
      {
         // Clearing first means that when no tag matches, for example Selected 0, every pip ends
         // up inactive.
         this.SelectedPagePip = null;
         foreach (PagePip pagePip in this.w_mainPanel.Children)
         {
            if ( (UInt32)pagePip.Tag == this.Selected)
            {
               this.SelectedPagePip = pagePip;
               break;
            }
         }
         // Raised on every call, whether or not a pip matched, carrying Selected as it is now.
         if (this.SelectedChanged != null)
         {
            this.SelectedChanged(this, new PagePipSelectedEventArgs(this.Selected));
         }
      }

      private void Event_Pip_Click(Object sender, EventArgs e)
      {
         PagePip pagePip = sender as PagePip;
         if (pagePip == null)
         {
            return;
         }

         UInt32 selected = (UInt32)pagePip.Tag;
         // Setting the property runs SelectedProperty_Changed, which highlights this pip and
         // raises SelectedChanged; clicking the pip that is already selected leaves the value
         // unchanged and raises no event.
         this.Selected = selected;
      }
      #endregion
   }
}
