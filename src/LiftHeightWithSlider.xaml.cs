/*
 * Shows an image raised above its base margin in proportion to a labeled slider's value. The
 * constructor hooks the slider's ValueChanged, and ImageMargin's setter and OnApplyTemplate also
 * call UpdateUi to recompute the image's bottom margin.
 */
namespace Zalvazo.Branding.Mainstream
{
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Input;
   using System.Windows.Media.Animation;
   using System.Windows.Media;

   /// <summary>
   /// Interaction logic for LiftHeightWithSlider.xaml
   /// </summary>
   public partial class LiftHeightWithSlider : UserControl
   {
	  /// <summary>
	  /// Handlers attach straight to the inner slider, so they receive the slider's sender and
	  /// arguments, not this control.
	  /// </summary>
	  public event RoutedPropertyChangedEventHandler<double> ValueChanged
	  {
		 add
		 {
			w_heightSlider.Slider.ValueChanged += value;
		 }
		 remove
		 {
			w_heightSlider.Slider.ValueChanged -= value;
		 }
	  }

	  #region Public Properties

	  [System.ComponentModel.Category("LiftHeight")]
	  public ImageSource Image
	  {
		 get
		 {
			return w_image.Source;
		 }
		 set
		 {
			w_image.Source = value;
		 }
	  }

	  [System.ComponentModel.Category("LiftHeight")]
	  public double Value
	  {
		 get
		 {
			return w_heightSlider.Value; 
		 }
		 set
		 {
			w_heightSlider.Value = value;
		 }
	  }

	  private Thickness s_imageMargin;
	  [System.ComponentModel.Category("LiftHeight")]
	  public Thickness ImageMargin
	  {
		 get
		 {
			return s_imageMargin;
		 }
		 set
		 {
			s_imageMargin = value;
			UpdateUi();
		 }
	  }

	  /// <summary>
	  /// Defaults to 0, which leaves the image at ImageMargin; setting it alone does not move the
	  /// image until the slider or margin next changes.
	  /// </summary>
	  [System.ComponentModel.Category("LiftHeight")]
	  public double DistanceMultiplier
	  {
		 get;
		 set;
	  }

	  public LabeledSlider Slider
	  {
		 get
		 {
			return w_heightSlider;
		 }
	  }

	  #endregion
	  #region Constructors
	  
	  public LiftHeightWithSlider()
	  {
		 InitializeComponent();

		 w_heightSlider.Slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Event_Slider_ValueChanged);
	  }

	  public override void OnApplyTemplate()
	  {
		 base.OnApplyTemplate();
		 UpdateUi();
	  }

	  /// <summary>
	  /// Passes wheel input on so scrolling anywhere over this control moves the slider.
	  /// </summary>
	  protected override void OnMouseWheel(MouseWheelEventArgs e)
	  {
		 w_heightSlider.SendMouseWheelArgs(e);
	  }

	  #endregion
	  #region Privates
	  
	  /// <summary>
	  /// Only the bottom edge grows: with ImageMargin.Bottom 10, Value 5 and DistanceMultiplier 2,
	  /// the bottom margin becomes 10 + 5 * 2 = 20.
	  /// </summary>
	  private void UpdateUi()
	  {
		 w_image.Margin = 
			new Thickness(
			   ImageMargin.Left,
			   ImageMargin.Top,
			   ImageMargin.Right,
			   ImageMargin.Bottom + (Value * DistanceMultiplier));
	  }

	  #endregion
	  #region Events

	  private void Event_Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
	  {
		 UpdateUi();
	  }
	  #endregion
   }
}
