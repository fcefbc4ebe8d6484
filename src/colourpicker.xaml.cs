/*
 * Edits a colour through a swatch tab and RGB channel controls. It holds one current colour and
 * reports changes through INotifyPropertyChanged, so bound R, G, B and Colour values stay in step.
 * Setting InitialColour also sets the current colour, and the reset button returns to it. The
 * apply button hands the current colour to Apply listeners, cancel raises Cancel, and clicking or
 * dragging over a swatch colour replaces the current colour.
 */
namespace Zalvazo.Branding.Mainstream
{
    #region Usings

    using System;
    using System.Windows.Ink;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Controls.Primitives;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents.Serialization;
    using System.Windows.Markup;
    using System.ComponentModel;
    using System.Windows.Interop;
    using System.Windows.Automation.Peers;
    using System.Windows.Media.Effects;
    using System.Windows.Shell;
    using Pr0fileEditorForms;
    using Zalvazo.WPF_ControlLib;

    #endregion

    public partial class ColourPicker : INotifyPropertyChanged
    {
        #region Properties

        private Color m_colour;
        /// <summary>
        /// Kept only for the reset button; Colour can move away from it freely.
        /// </summary>
        private Color m_initialColour;

        public Color InitialColour
        {
            get {
                return m_initialColour;
            }
            set {
                // Assigning through Colour rather than m_colour makes bound controls refresh to
                // the new starting colour.
                m_initialColour = value;
                Colour = m_initialColour;
            }
        }
        public Color Colour
        {
            get
            {
                return m_colour;
            }
            set
            {
                // The old value lets each channel raise its own notification only when that
                // channel changed, followed by Colour if any component, alpha included, differs;
                // e.g. changing only green raises G and then Colour.
                Color oldColour = m_colour;
                m_colour = value;

                if (oldColour.R != value.R)
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("R"));
                    }
                }
                if (oldColour.G != value.G)
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("G"));
                    }
                }
                if (oldColour.B != value.B)
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("B"));
                    }
                }
                if (oldColour != value)
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Colour"));
                    }
                }
            }
        }

        /// <summary>
        /// The channels are exposed as Double so they can bind to numeric controls; the getter
        /// widens the byte.
        /// </summary>
        public Double R
        {
            get
            {
                return Colour.R;
            }
            set
            {
                // The incoming value is truncated to a byte, e.g. 200.9 becomes 200, and the other
                // channels and alpha are carried over from the current colour.
                Colour = new Color { R = (Byte)value, G = Colour.G, B = Colour.B, A = Colour.A};
            }
        }

        public Double G
        {
            get
            {
                return Colour.G;
            }
            set
            {
                // Same rebuild as R, replacing only the green channel.
                Colour = new Color { R = Colour.R, G = (Byte)value, B = Colour.B, A = Colour.A };
            }
        }

        public Double B
        {
            get
            {
                return Colour.B;
            }
            set
            {
                // Same rebuild as R, replacing only the blue channel.
                Colour = new Color { R = Colour.R, G = Colour.G, B = (Byte)value, A = Colour.A };
            }
        }
        #endregion
        #region Events

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<ColourEventArgs> Apply;
        public event EventHandler Cancel;

        #endregion

        ///////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Constructor
        /// </summary>
        ///////////////////////////////////////////////////////////////////////////
        public ColourPicker()
        {
            InitializeComponent();
        }

        ///////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// <see cref="FrameworkElement.OnApplyTemplate"/>
        /// </summary>
        ///////////////////////////////////////////////////////////////////////////
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Labels are set once the template is ready; the method can be called again later to
            // refresh them.
            ApplyLocalizationStrings();
        }

        ///////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Updates the strings based on the selected language
        /// </summary>
        ///////////////////////////////////////////////////////////////////////////
        public void ApplyLocalizationStrings()
        {
            w_swatchTab.Header = Localize.Swatch.ToUpper();
            w_rgbTab.Header = Localize.RGB.ToUpper();
            w_applyButton.Content = Localize.Apply.ToUpper();
            w_resetButton.Content = Localize.Reset.ToUpper();
            w_cancelButton.Content = Localize.Cancel.ToUpper();
            w_redLabel.Content = Localize.Red.ToUpper();
            w_greenLabel.Content = Localize.Green.ToUpper();
            w_blueLabel.Content = Localize.Blue.ToUpper();
            w_minLabel.Content = Localize.Min.ToUpper();
            w_maxLabel.Content = Localize.Max.ToUpper();
        }

        ///////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Handles the cancel button pressed event
        /// </summary>
        ///////////////////////////////////////////////////////////////////////////
        private void Event_Cancel_Pressed(object sender, RoutedEventArgs e)
        {
            if (Cancel != null) {
                // Cancel passes null event arguments and leaves the current colour unchanged.
                Cancel(this, null);
            }
        }

        ///////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Handles the reset button pressed event, resetting back to original
        /// colour
        /// </summary>
        ///////////////////////////////////////////////////////////////////////////
        private void Event_Reset_Pressed(object sender, RoutedEventArgs e)
        {
            // Reset changes only the current colour; Apply is not raised.
            Colour = InitialColour;
        }

        ///////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Handles the apply button presses and passes the current colour
        /// to the delegate
        /// </summary>
        ///////////////////////////////////////////////////////////////////////////
        private void Event_Apply_Pressed(object sender, RoutedEventArgs e)
        {
            if (Apply != null)
            {
                // Color is a struct, so the arguments hold the colour as it is at the moment of
                // the press.
                Apply(this, new ColourEventArgs(Colour));
            }
        }

        ///////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Handles when someone clicks on a colour peg in the swatch palette
        /// </summary>
        ///////////////////////////////////////////////////////////////////////////
        private void Event_MouseClickOverColour(object sender, ColourEventArgs e)
        {
            Colour = e.Colour;
        }

        ///////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Handles when someone drags over a colour peg in the swatch palette
        /// </summary>
        ///////////////////////////////////////////////////////////////////////////
        private void Event_MouseDragOverColour(object sender, ColourEventArgs e)
        {
            // Dragging has the same effect as clicking: the colour passed in becomes the current
            // colour.
            Colour = e.Colour;
        }
    }
}
