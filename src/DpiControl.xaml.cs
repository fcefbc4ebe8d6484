using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel;
using Pr0fileEditorForms;
using Zalvazo.Devices.Sensors;

namespace Zalvazo.Branding.Mainstream
{
   public partial class DpiControl : UserControl, IDpiControl
   {
	  public event EventHandler<DpiEventArgs> DpiChanged;
	  public event EventHandler DpiModeChanged;

	  #region Variables

	  private String m_xAxisLabel = String.Empty;
	  private String m_yAxisLabel = String.Empty;

	  /// <summary>
	  /// This is storage of the last known valies of all dpi settings
	  /// </summary>
	  private DpiValue[] m_dpiValues = { new DpiValue(), new DpiValue() }; //we stat ut with 2 possible settings
	  /// <summary>
	  /// The mode is 1-indexed. Its slot in m_dpiValues is always DpiMode - 1.
	  /// </summary>
	  private UInt32 m_dpiMode = 1;

	  private bool s_toUpper = false;
	  private Int32 s_numberOfTicks=10;
	  private Guid m_radioGroupName = Guid.NewGuid();

	  #endregion

	  /// <summary>
	  /// Gets a copy of all the dpi values
	  /// </summary>
	  public DpiValue[] DpiValues
	  {
		 get
		 {
			// Each entry is built with new DpiValue, so callers get new objects and not the stored
			// ones.
			DpiValue[] temp = 
			   new DpiValue[DpiModes];
			for (uint i = 0; i < DpiModes; i++)
			{
			   temp[i] = new DpiValue(m_dpiValues[i]);
			}
			return temp;
		 }
	  }

	  /// <summary>
	  /// Gets or sets amount of ticks on the log scale axis. 
	  /// </summary>
	  [Description("The number of ticks.")]
	  [Category("DPI Control")]
	  [DisplayName("Ticks")]
	  public Int32 NumberOfTicks
	  {
		 get { return s_numberOfTicks; }
		 set
		 {
			s_numberOfTicks = value;
			RecalculateTickFrequency();
		 }
	  }

	  /// <summary>
	  /// Title Visibility
	  /// </summary>
	  [Description("Tells the control how to show the title.")]
	  [Category("DPI Control")]
	  [DisplayName("Title Visibility")]
	  public Visibility TitleVisibility
	  {
		 get
		 {
			return w_title.Visibility;
		 }
		 set
		 {
			w_title.Visibility = value;
		 }
	  }

	  /// <summary>
	  /// Gets/sets The number of dpi modes supported.
	  /// If we hide the dpi mode then it is the caller's responcibility
	  /// to set the current mode otherwise it defaults to 1.
	  /// </summary>
	  [Description("The number of dpi modes supported")]
	  [Category("DPI Control")]
	  [DisplayName("DPI Modes")]
	  public uint DpiModes
	  {
		 get
		 {
			return (UInt32)m_dpiValues.Length;
		 }
		 set
		 {
			// Zero is rejected because modes are 1-indexed and at least one slot must exist.
			if (value == 0)
			{
			   throw new InvalidOperationException();
			}
			//keep track of the current mode so that if we have one less mode
			//we can stay on the same mode.
			UInt32 mode = DpiMode;

			//if this is a change in modes you lose all you previous values
			m_dpiValues = new DpiValue[value];

			// Every slot gets a fresh DpiValue so later reads never see null. All earlier values
			// are dropped, even when the count is unchanged.
			for (int i = 0; i < value; i++)
			{
			   m_dpiValues[i] = new DpiValue();
			}

			// The radio buttons are built from m_dpiValues.Length, so the array must be resized
			// first.
			AddDpiModeControls();

			if (value == 1)
			{
			   w_dpiModeStack.Visibility = Visibility.Collapsed;
			   w_modeLabel.Visibility = Visibility.Collapsed;
			}
			else //make sure it is visible again
			{
			   w_dpiModeStack.Visibility = Visibility.Visible;
			   w_modeLabel.Visibility = Visibility.Visible;
			}

			// This keeps the old mode when it still exists. For example, mode 3 with a new count
			// of 2 becomes mode 2.
			if (mode > value)
			{
			   mode = value;
			}

			// This checks the matching radio button and reloads the sliders from the fresh values.
			DpiMode = mode;
		 }
	  }

	  /// <summary>
	  /// The small change property is tied to the slider
	  /// </summary>
	  [Description("The number of counts per dpi step")]
	  [Category("DPI Control")]
	  [DisplayName("DPI Step")]
	  public UInt32 DpiStep
	  {
		 get
		 {
			// The step is read from the X slider only. The setter always keeps both sliders equal.
			return (UInt32)w_xAxisSlider.SmallChange;
		 }
		 set
		 {
			w_xAxisSlider.SmallChange = value;
			w_yAxisSlider.SmallChange = value;
		 }
	  }

	  /// <summary>
	  /// The minimum DPI value
	  /// </summary>
	  [Category("DPI Control")]
	  [DisplayName("DPI Minimum")]
	  public UInt32 DpiMinimum
	  {
		 get
		 {
			return (UInt32)w_xAxisSlider.Minimum;
		 }
		 set
		 {
			w_xAxisSlider.Minimum = value;
			w_yAxisSlider.Minimum = value;
			w_xAxisSlider.MinimumText = value.ToString() + " D.P.I.";
			w_yAxisSlider.MinimumText = value.ToString() + " D.P.I.";
			RecalculateTickFrequency();
		 }
	  }

	  /// <summary>
	  /// The maximum DPI value
	  /// </summary>
	  [Category("DPI Control")]
	  [DisplayName("DPI Maximum")]
	  public UInt32 DpiMaximum
	  {
		 get
		 {
			return (UInt32)w_xAxisSlider.Maximum;
		 }
		 set
		 {
			w_xAxisSlider.Maximum = value;
			w_yAxisSlider.Maximum = value;
			w_xAxisSlider.MaximumText = value.ToString() + " D.P.I.";
			w_yAxisSlider.MaximumText = value.ToString() + " D.P.I.";
			RecalculateTickFrequency();
		 }
	  }

	  /// <summary>
	  /// When set to true the axis are always linked with no unlink available.
	  /// </summary>
	  [Description("When set to true the axis are always linked with no unlink available.")]
	  [Category("DPI Control")]
	  [DisplayName("Is always linked")]
	  public bool IsAlwaysLinked
	  {
		 get
		 {
			// This is not stored. It is derived from whether the link label is collapsed.
			return w_linkAxisLabel.Visibility == Visibility.Collapsed;
		 }
		 set
		 {
			// This applies to every mode. A later DpiModes set replaces these values, so set the
			// mode count before this.
			for (int i = 0; i < m_dpiValues.Length; i++)
			{
			   m_dpiValues[i].Linked = value;
			}

			// Setting IsChecked starts the XAML storyboard that fades the Y slider.
			w_linkAxisCheckBox.IsChecked = value;

			if (value)
			{
			   w_linkAxisLabel.Visibility = System.Windows.Visibility.Collapsed;
			   w_linkAxisCheckBox.Visibility = System.Windows.Visibility.Collapsed;
			   w_yAxisSlider.Visibility = System.Windows.Visibility.Collapsed;
			}
			else
			{
			   w_linkAxisLabel.Visibility = System.Windows.Visibility.Visible;
			   w_linkAxisCheckBox.Visibility = System.Windows.Visibility.Visible;
			   w_yAxisSlider.Visibility = System.Windows.Visibility.Visible;
			}
		 }
	  }

	  /// <summary>
	  /// Gets or sets the current dpi mode.
	  /// 1 indexed
	  /// </summary>
	  public uint DpiMode
	  {
		 get
		 {
			return m_dpiMode;
		 }
		 set
		 {
			// An out-of-range value is swallowed here. m_dpiMode keeps its old value and the UI is
			// still refreshed from it.
			try
			{
			   if (value > m_dpiValues.Length)
			   {
				  throw new IndexOutOfRangeException();
			   }
			   if (value < 1)
			   {
				  throw new IndexOutOfRangeException();
			   }

			   m_dpiMode = value;
			   RadioButton rb;
			   foreach (UIElement child in w_dpiModeStack.Children)
			   {
				  if (child is RadioButton)
				  {
					 rb = child as RadioButton;
					 // Tag holds the 1-based mode as a string. Checking a button that was
					 // unchecked raises Event_DpiModeChanged, so a programmatic set also sends
					 // DpiModeChanged.
					 if (UInt32.Parse(rb.Tag as string) == m_dpiMode)
					 {
						rb.IsChecked = true;
						break;
					 }
				  }
			   }
			}
			catch
			{
			}
			UpdateUi();
		 }
	  }

	  /// <summary>
	  /// if set to true it will make all text uppercase
	  /// Default is false
	  /// </summary>
	  [Description("All text to uppercase")]
	  [Category("DPI Control")]
	  [DisplayName("To uppercase")]
	  public bool ToUpper
	  {
		 get
		 {
			return s_toUpper;
		 }
		 set
		 {
			s_toUpper = value;
			ApplyLocalizationStrings();
		 }
	  }

	  /// <summary>
	  /// Gets/sets the X axis dpi
	  /// </summary>
	  private UInt32 CurrentXAxisDpi
	  {
		 get
		 {
			return CurrentDpiValues.XAxis;
		 }
		 // Moving the slider runs its ValueChanged handler. That handler writes the value, rounded
		 // down to DpiStep, back into the current slot.
		 set
		 {
			w_xAxisSlider.Value = value;
		 }
	  }

	  /// <summary>
	  /// gets/sets the Y axis dpi
	  /// </summary>
	  private UInt32 CurrentYAxisDpi
	  {
		 get
		 {
			return CurrentDpiValues.YAxis;
		 }
		 set
		 {
			w_yAxisSlider.Value = value;
		 }
	  }

	  /// <summary>
	  /// Gets/sets whether the axis should be linked
	  /// </summary>
	  private bool CurrentAxisLinked
	  {
		 get
		 {
			return CurrentDpiValues.Linked;
		 }
		 set
		 {
			w_linkAxisCheckBox.IsChecked = value;
			// The mode is 1-based, hence the - 1.
			m_dpiValues[DpiMode - 1].Linked = value;
		 }
	  }

	  /// <summary>
	  /// Gets/sets the current dpi mode values
	  /// </summary>
	  private DpiValue CurrentDpiValues
	  {
		 get
		 {
			return m_dpiValues[DpiMode - 1];
		 }
	  }


	  #region Constructors

	  public DpiControl()
	  {
		 InitializeComponent();
		 ApplyLocalizationStrings();

		 w_xAxisSlider.Slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Event_XAxis_ValueChanged);
		 w_yAxisSlider.Slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Event_YAxis_ValueChanged);
	  }
	
	  public override void OnApplyTemplate()
	  {
		 base.OnApplyTemplate();
		 w_linkAxisCheckBox.ApplyTemplate();
		 // Both Checked and Unchecked only refresh the On/Off text.
		 w_linkAxisCheckBox.Checked += new RoutedEventHandler(Event_OnOffCheckBox_CheckedChanged);
		 w_linkAxisCheckBox.Unchecked += new RoutedEventHandler(Event_OnOffCheckBox_CheckedChanged);

		 RecalculateTickFrequency();

		 RadioButton rb = null;
		 foreach( UIElement child in w_dpiModeStack.Children )
		 {
			if( child is RadioButton )
			{
			   rb = child as RadioButton;

			   //The following 3 lines are a bad fix. It prevens the style from being revert back to the
			   //default style provided to the radio button internally.
			   
			   rb.ApplyTemplate();
			   rb.InvalidateVisual();

			   // Unchecking and rechecking raises Checked again, so Event_DpiModeChanged runs and
			   // DpiModeChanged is sent once more.
			   if (rb.IsChecked.Value)
			   {
				  rb.IsChecked = false;
				  rb.IsChecked = true;
			   }
			}
		 }
	  }

	  #endregion

	  #region Internal API
	  
	  public void ApplyLocalizationStrings()
	  {
		 UpdateAxisLabels();
		 SetOnOffCheckBoxText(w_linkAxisCheckBox);

		 String dpiLevel = Localize.DpiLevel;
		 String mouseResponseDpi = Localize.MouseResponseDpi;
		 String linkAxis = Localize.LinkAxis;

		 if (ToUpper)
		 {
			dpiLevel = dpiLevel.ToUpper();
			mouseResponseDpi = mouseResponseDpi.ToUpper();
			linkAxis = linkAxis.ToUpper();
		 }

		 w_linkAxisLabel.Content = linkAxis;
		 w_modeLabel.Content = dpiLevel;
		 w_title.Content = mouseResponseDpi;
	  }

	  public void UpdateAxisLabels()
	  {
		 // When linked, m_yAxisLabel is left as it was, because UpdateDpiLabels skips the Y title
		 // in that state.
		 if (w_linkAxisCheckBox.IsChecked.Value)
		 {
			m_xAxisLabel = "X & Y - " + Localize.Axes + ": ";
		 }
		 else
		 {
			m_xAxisLabel = "X - " + Localize.Axis + ": ";
			m_yAxisLabel = "Y - " + Localize.Axis + ": ";
		 }

		 if (ToUpper)
		 {
			m_xAxisLabel = m_xAxisLabel.ToUpper();
			m_yAxisLabel = m_yAxisLabel.ToUpper();
		 }
		 UpdateDpiLabels();
	  }

	  /// <summary>
	  /// Set all the dpi values at once.
	  /// You must pass values that match the dpiModes count.
	  /// </summary>
	  /// <param name="values"></param>
	  public void SetValues(DpiValue[] values)
	  {
		 // The length must equal DpiModes. Entry i goes to mode i + 1.
		 if (values.Length != DpiModes)
		 {
			throw new Exception("DpiControl.SetValues: array wrong size");
		 }
		 for (int i = 0; i < values.Length; i++)
		 {
			SetDpiValue(values[i],(UInt32)(i + 1));
		 }
	  }

	  /// <summary>
	  /// Set the dpi value for a specific mode.
	  /// 1 indexed
	  /// </summary>
	  /// <param name="value"></param>
	  /// <param name="mode"></param>
	  public void SetDpiValue(DpiValue value, UInt32 mode)
	  {
		 // Mode 0 wraps the index to UInt32.MaxValue, which the length check below would also
		 // reject.
		 UInt32 index = mode-1;
		 if (mode == 0)
		 {
			throw new IndexOutOfRangeException();
		 }
		 if (index >= m_dpiValues.Length)
		 {
			throw new IndexOutOfRangeException();
		 }
		 // Linked is set before X so the X slider handler sees the new link state. Y is then set
		 // explicitly, which overrides the linked copy. These slider moves never raise DpiChanged,
		 // because that needs the mouse over the slider.
		 m_dpiValues[index].Copy(value);
		 if (m_dpiMode == mode)
		 {
			CurrentAxisLinked = value.Linked;
			CurrentXAxisDpi = value.XAxis;
			CurrentYAxisDpi = value.YAxis;
			UpdateUi();
		 }
	  }

	  /// <summary>
	  /// Get the dpi value for a specified mode
	  /// 1 indexed
	  /// </summary>
	  /// <param name="mode"></param>
	  /// <returns></returns>
	  public DpiValue GetDpiValue(UInt32 mode)
	  {
		 // Mode 0 wraps to UInt32.MaxValue here and fails the length check.
		 UInt32 index = mode-1;
		 if (index >= m_dpiValues.Length)
		 {
			throw new IndexOutOfRangeException();
		 }

		 return new DpiValue(m_dpiValues[index]);
	  }

	  #endregion

	  #region Privates

	  private void AddDpiModeControls()
	  {
		 w_dpiModeStack.Children.Clear();
		 RadioButton rb;
		 for (int i = 0; i < m_dpiValues.Length; i++)
		 {
			rb = new RadioButton();
			// Each control instance has its own Guid group, so radio buttons in separate
			// DpiControls do not uncheck each other.
			rb.GroupName = m_radioGroupName.ToString();
			rb.Width = 60;
			rb.Content = (i + 1);
			rb.FontSize = 16;
			rb.FontWeight = System.Windows.FontWeights.Bold;
			rb.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
			rb.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
			rb.Style = (Style)Resources["RadioButton_Style1"];
			// Tag is parsed by the DpiMode setter and Event_DpiModeChanged, so it must stay a
			// plain 1-based number.
			rb.Tag = (i + 1).ToString();
			rb.Checked += new RoutedEventHandler(Event_DpiModeChanged);
			w_dpiModeStack.Children.Add(rb);
		 }
	  }

	  private void UpdateDpiLabels()
	  {
		 try
		 {
			if (!CurrentAxisLinked)
			{
			   // When linked, only the X title is shown, and its label names both axes.
			   w_yAxisSlider.Title = m_yAxisLabel + CurrentYAxisDpi.ToString("0"); //rounding to no decimal point
			}

			w_xAxisSlider.Title = m_xAxisLabel + CurrentXAxisDpi.ToString("0");
		 }
		 catch
		 {
		 }
	  }

	   private void SetOnOffCheckBoxText(CheckBox checkBox) 
	   {
		  
		  if (checkBox == null){ return; }

		  if (checkBox.IsChecked.Value)
		  {
			 checkBox.Content = Localize.On.ToUpper();
		  }
		  else
		  {
			 checkBox.Content = Localize.Off.ToUpper();
		  }
	   }

	  /// <summary>
	  /// Updates the settings in the UI that relate to the current mode and from the raw settings.
	  /// </summary>
	  private void UpdateUi()
	  {
		 w_linkAxisCheckBox.IsChecked = CurrentAxisLinked;
		 SetOnOffCheckBoxText(w_linkAxisCheckBox);
		 w_xAxisSlider.Value = CurrentXAxisDpi;
		 w_yAxisSlider.Value = CurrentYAxisDpi;
		 UpdateAxisLabels();
	  }

	  private void SendDpiValueChangedEvent(DpiValue dpi)
	  {
		 if (DpiChanged != null)
		 {
			DpiChanged(this, new DpiEventArgs(dpi));
		 }
	  }

	  private void SendDpiModeChangedEvent()
	  {
		 if (DpiModeChanged != null)
		 {
			DpiModeChanged(this, null);
		 }
	  }

	  private void RecalculateTickFrequency()
	  {
		 // For example, a range of 200 to 5000 with 10 ticks gives a tick every 480.
		 w_xAxisSlider.TickFrequency = ((w_xAxisSlider.Maximum - w_xAxisSlider.Minimum) / NumberOfTicks);
		 w_yAxisSlider.TickFrequency = w_xAxisSlider.TickFrequency;
	  }

	  #endregion
	  #region Privates Events

	  private void Event_OnOffCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
	  {
		 SetOnOffCheckBoxText(sender as CheckBox);
	  }

	 private void Event_YAxis_ValueChanged(object sender, RoutedEventArgs e)
	 {
		// This rounds down to a multiple of the step. For example, 1234 with a step of 100 stores
		// 1200.
		uint nowValue = ((uint)(w_yAxisSlider.Value / w_yAxisSlider.SmallChange) * (uint)w_yAxisSlider.SmallChange);
		uint lastValue = (uint)m_dpiValues[DpiMode-1].YAxis;

		//Must cast to ushort because the yAxis dpi is less than the max possible ushort
		m_dpiValues[DpiMode-1].YAxis = (ushort)nowValue;

		// Only mouse-driven changes that cross a step send DpiChanged. Programmatic moves and
		// drags within one step stay silent.
		if (w_yAxisSlider.IsMouseOver && nowValue != lastValue)
		{
		   SendDpiValueChangedEvent(m_dpiValues[DpiMode-1]);
		}
		UpdateDpiLabels();
	 }

	 private void Event_XAxis_ValueChanged(object sender, RoutedEventArgs e)
	 {
		uint nowValue = ((uint)(w_xAxisSlider.Value / w_xAxisSlider.SmallChange) * (uint)w_xAxisSlider.SmallChange);
		uint lastValue = (uint)m_dpiValues[DpiMode-1].XAxis;

		//Must cast to ushort because the xAxis dpi is less than the max possible ushort
		m_dpiValues[DpiMode-1].XAxis = (ushort)nowValue;

		// The Y slider handler stores Y but sends nothing, since the mouse is over X. The single
		// event below therefore carries both updated axes.
		if (CurrentAxisLinked)
		{
		   CurrentYAxisDpi = CurrentXAxisDpi;
		}
		
		if (w_xAxisSlider.IsMouseOver && nowValue != lastValue)
		{
		   SendDpiValueChangedEvent(m_dpiValues[DpiMode-1]);
		}
		UpdateDpiLabels();
	 }

	  private void Event_DpiModeChanged(object sender, RoutedEventArgs e)
	  {
		 RadioButton rb = sender as RadioButton;
		 if (rb == null)
		 {
			return;
		 }
		 if (rb.Tag == null)
		 {
			return;
		 }

		 DpiMode = UInt32.Parse(rb.Tag as String);
		 SendDpiModeChangedEvent();
	  }

	  private void Event_LinkAxis_Clicked(object sender, RoutedEventArgs e)
	  {
		 //first we need to update the link status of the mode we are leaving.
		 CurrentAxisLinked = w_linkAxisCheckBox.IsChecked.Value;

		 if (CurrentAxisLinked)
		 {
			w_yAxisSlider.Value = w_xAxisSlider.Value;
		 }

		 // A click is always a user action, so this sends DpiChanged without the mouse-over test.
		 SendDpiValueChangedEvent(CurrentDpiValues);

		 UpdateAxisLabels();
	  }

	  #endregion
   }
}
