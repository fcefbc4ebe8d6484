// ReSharper disable RedundantUsingDirective
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zalvazo.Devices.Sensors.PLN2036;

namespace Zalvazo.Branding.Mainstream
{
	/// <summary>
	/// Interaction logic for LiftHeight_PLN2037.xaml
	/// </summary>

	public partial class LiftHeight_PLN2037
	{
		#region Public Properties

		public LiftHeight_PLN2037()
		{
			this.InitializeComponent();

			// Each Group needs its own GroupName 

			var name = Guid.NewGuid().ToString();
			// A fresh GUID gives each instance of this control its own group, so checking one of
			// these five buttons unchecks only the other four here and never buttons in another
			// instance on the same window.
			w_liftOffHeight200.GroupName = name;
			w_liftOffHeight350.GroupName = name;
			w_liftOffHeight500.GroupName = name;
			w_liftOffHeight700.GroupName = name;
			w_liftOffHeight1000.GroupName = name;
		}

		/// <summary>
		/// Handlers are attached straight to every button's Checked event, so the sender is the
		/// radio button that was checked, and nothing fires when a button is only unchecked.
		/// </summary>
		public event RoutedEventHandler LiftHeightChanged
		{
			add
			{
				w_liftOffHeight200.Checked += value;
				w_liftOffHeight350.Checked += value;
				w_liftOffHeight500.Checked += value;
				w_liftOffHeight700.Checked += value;
				w_liftOffHeight1000.Checked += value;
			}
			remove
			{
				w_liftOffHeight200.Checked -= value;
				w_liftOffHeight350.Checked -= value;
				w_liftOffHeight500.Checked -= value;
				w_liftOffHeight700.Checked -= value;
				w_liftOffHeight1000.Checked -= value;
			}
		}

		[System.ComponentModel.Category("LiftHeight")]
		public Distance Value
		{
			get
			{
				// Buttons are tested from 200 to 1000 and the first one whose IsChecked is exactly
				// true wins; with none checked, Undefined is returned.
				var value = Distance.Undefined;

				if( w_liftOffHeight200.IsChecked == true )
				{
					value = Distance.Distance_200;
				}
				else if( w_liftOffHeight350.IsChecked == true )
				{
					value = Distance.Distance_350;
				}
				else if( w_liftOffHeight500.IsChecked == true )
				{
					value = Distance.Distance_500;
				}
				else if( w_liftOffHeight700.IsChecked == true )
				{
					value = Distance.Distance_700;
				}
				else if( w_liftOffHeight1000.IsChecked == true )
				{
					value = Distance.Distance_1000;
				}

				return value;
			}

			set
			{
				// Checking a button raises its Checked event and the shared group name unchecks
				// the others; any value outside these six cases leaves the current selection
				// untouched.
				switch( value )
				{
					case Distance.Distance_200:
					{
						w_liftOffHeight200.IsChecked = true;
						break;
					}
					case Distance.Distance_350:
					{
						w_liftOffHeight350.IsChecked = true;
						break;
					}
					case Distance.Distance_500:
					{
						w_liftOffHeight500.IsChecked = true;
						break;
					}
					case Distance.Distance_700:
					{
						w_liftOffHeight700.IsChecked = true;
						break;
					}
					case Distance.Distance_1000:
					{
						w_liftOffHeight1000.IsChecked = true;
						break;
					}
					case Distance.Undefined:
					{
						// Clearing raises no Checked event, so LiftHeightChanged does not fire and the
						// image is moved back here.
						w_liftOffHeight200.IsChecked = false;
						w_liftOffHeight350.IsChecked = false;
						w_liftOffHeight500.IsChecked = false;
						w_liftOffHeight700.IsChecked = false;
						w_liftOffHeight1000.IsChecked = false;
						UpdateUi();
						break;
					}
				}
			}
		}

		#endregion Public Properties

		#region Public Properties

		[System.ComponentModel.Category("LiftHeight")]
		public ImageSource Image
		{
			get { return w_image.Source; }
			set { w_image.Source = value; }
		}

		/// <summary>
		/// Base margin of the image before the lift offset is added; setting it redraws at once.
		/// </summary>
		private Thickness s_imageMargin;

		[System.ComponentModel.Category("LiftHeight")]
		public Thickness ImageMargin
		{
			get { return s_imageMargin; }
			set
			{
				s_imageMargin = value;
				UpdateUi();
			}
		}

		#endregion Public Properties

		#region Private Methods

		/// <summary>
		/// Reads the current selection back through Value, so it must run after the buttons have
		/// changed, not before.
		/// </summary>
		private void UpdateUi()
		{
			double percentualMovement = 0;

			switch( Value )
			{
				case Distance.Distance_200:
				{
					percentualMovement = 2; break;
				}
				case Distance.Distance_350:
				{
					percentualMovement = 3.5; break;
				}
				case Distance.Distance_500:
				{
					percentualMovement = 5; break;
				}
				case Distance.Distance_700:
				{
					percentualMovement =  7; break;
				}
				case Distance.Distance_1000:
				{
					percentualMovement = 10; break;
				}
			}
			// The table value is doubled into device-independent units; for Distance_350, 3.5
			// becomes 7, so the bottom margin is ImageMargin.Bottom + 7, while Undefined keeps the
			// plain ImageMargin.
			percentualMovement *= 2;

			w_image.Margin = new Thickness( ImageMargin.Left, ImageMargin.Top, ImageMargin.Right, ImageMargin.Bottom + percentualMovement );
		}

		#endregion Private Methods

		/// <summary>
		/// Recomputes the image offset whenever a height button becomes checked.
		/// </summary>
		private void Event_LiftOffHeight_Checked( object sender, RoutedEventArgs e )
		{
			UpdateUi();
		}
	}
}
