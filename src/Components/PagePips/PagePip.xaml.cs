using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Zalvazo.Branding.Mainstream.Components.PagePips
{
   /// <summary>
   /// Interaction logic for PagePip.xaml
   /// </summary>
   public partial class PagePip : Button
   {
      public PagePip()
      {
         this.InitializeComponent();
      }

      #region Dependancy Propeties
      /// <summary>
      /// Changing this value plays the grow or shrink storyboard; setting the same value again does
      /// not.
      /// </summary>
      public static readonly DependencyProperty SelectedProperty = DependencyProperty.Register("Selected", typeof(bool), typeof(PagePip), new PropertyMetadata(new PropertyChangedCallback(SelectedProperty_Changed)));
      #endregion

      #region Properties
      [Category(Categories.PagePips)]
      [Description("Gets or sets a value that specifies whether the page pip is selected.")]
      public bool Selected
      {
         get { return (bool)GetValue(SelectedProperty); }
         set { SetValue(SelectedProperty, value); }
      }
      #endregion

      #region Private Static Methods
      /// <summary>
      /// Only called when the value actually changes, so each animation starts once per transition.
      /// </summary>
      private static void SelectedProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         PagePip pip = (PagePip)d;
         Boolean selected = (Boolean)e.NewValue;

         if (selected == true)
         {
            pip.w_grow.Storyboard.Begin();
         }
         else
         {
            pip.w_shrink.Storyboard.Begin();
         }
      }
      #endregion
   }
}
