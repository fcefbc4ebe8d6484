using System;
using System.Windows.Controls;
using Zalvazo.Devices.Sensors;
using Pr0fileEditorForms;

namespace Zalvazo.Branding.Mainstream
{
   /// <summary>
   /// Interaction logic for AdjustableTimer.xaml
   /// </summary>
   public partial class AdjustableTimer : UserControl
   {
	  private String s_localizeTitle;
	  private String s_title;

	  public AdjustableTimer()
	  {
		 InitializeComponent();
		 // This shows the initial time before any slider change has occurred.
		 UpdateUi();
	  }

	  #region public properties
	  /// <summary>
	  /// Gets or Sets The title to be displayed in the control.
	  /// </summary>
	  [System.ComponentModel.Category("Adjustable Timer")]
	  [System.ComponentModel.DisplayName("Title")]
	  public String Title
	  {
		 get { return s_title; }
		 set
		 {
			s_title = value;
			ApplyLocalizationStrings();
		 }
	  }

	  /// <summary>
	  /// Gets or sets whether the title is shown or not.
	  /// </summary>
	  [System.ComponentModel.Category("Adjustable Timer")]
	  [System.ComponentModel.DisplayName("Show Title")]
	  public System.Windows.Visibility TitleVisibility
	  {
		 get { return w_title.Visibility; }
		 set { w_title.Visibility = value; }
	  }

	  /// <summary>
	  /// Gets or Sets the current timeout.
	  /// </summary>
	  [System.ComponentModel.Category("Adjustable Timer")]
	  [System.ComponentModel.DisplayName("Timeout")]
	  public uint Value
	  {
		 // The value is floored, so a slider at 89.7 reports 89.
		 get { return (uint)Math.Floor(w_slider.Value); }
		 set { w_slider.Value = value; }
	  }

	  /// <summary>
	  /// Gets or Sets the maximum value of the slider.
	  /// </summary>
	  [System.ComponentModel.Category("Adjustable Timer")]
	  [System.ComponentModel.DisplayName("Maximum timeout in seconds.")]
	  public uint MaximumTimeout
	  {
		 get { return (uint)Math.Floor(w_slider.Maximum); }
		 set
		 {
			w_slider.Maximum = value;
			ApplyLocalizationStrings();
		 }
	  }

	  /// <summary>
	  /// Gets or Sets the TickFrequency of the slider.
	  /// </summary>
	  [System.ComponentModel.Category("Adjustable Timer")]
	  public double TickFrequency
	  {
		 get {return w_slider.TickFrequency;}
		 set {w_slider.TickFrequency = value;}
	  }

	  /// <summary>
	  /// Gets or Sets the IsSnapToTickEnabled property.
	  /// </summary>
	  [System.ComponentModel.Category("Adjustable Timer")]
	  public bool IsSnapToTickEnabled
	  {
		 get { return w_slider.IsSnapToTickEnabled; }
		 set { w_slider.IsSnapToTickEnabled = value; }
	  }

      [System.ComponentModel.Category("Adjustable Timer")]
      [System.ComponentModel.DisplayName("Localize Title")]
      public String LocalizeTitle
      {
         get { return s_localizeTitle; }
         set 
         { 
            s_localizeTitle = value;
            ApplyLocalizationStrings();
         }
      }

	  #endregion

	  #region Internal API

	  public void ApplyLocalizationStrings()
	  {
         // A non-empty LocalizeTitle takes precedence over Title and is looked up as a key.
         if (String.IsNullOrEmpty(LocalizeTitle))
         {
            w_title.Text = s_title;
         }
         else
         {
            w_title.Text = Zalvazo.Localization.Language.GetString(LocalizeTitle);
         }

		 // The range label depends on Maximum, so MaximumTimeout reruns this method.
		 w_sleepTimerLabel.Content = "0:00 - " + IntToTimeString((int)w_slider.Maximum);
	  }
	  #endregion

	  #region Privates

	  private void UpdateUi()
	  {
		 w_sleepTime.Content = IntToTimeString((int)w_slider.Value);
	  }

	  private String IntToTimeString(int value)
	  {
		 // This turns seconds into m:ss. For example, 125 gives "2:05". Minutes are not padded or
		 // capped, so 3600 gives "60:00".
		 return (value / 60).ToString("0") + ":" + (value % 60).ToString("00");
	  }

	  #endregion

	  #region Events
	  public event EventHandler ValueChanged;

	  private void Event_Slider_ValueChanged(object sender, System.Windows.RoutedEventArgs e)
	  {
		 UpdateUi();
		 if (ValueChanged != null)
		 {
			// The args are null. Handlers read Value instead.
			ValueChanged(this, null);
		 }
	  }

	  #endregion
   }
}
