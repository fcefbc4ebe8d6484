using Zalvazo.Devices.Sensors;

using Zalvazo.WPF_ControlLib.MVVM;

namespace Zalvazo.Branding.Mainstream.Models.Device
{
    /// <summary>
    /// Bindable DPI value with separate X and Y axes that can be linked so that Y follows X.
    /// </summary>
    public class ObservableDpiValue : BindableBase
    {
        #region private fields

        private ushort m_x;
        private ushort m_y;
        private bool m_linked;

        #endregion

        #region public methods

        /// <summary>
        /// Creating new instance without specifing initial values. Implicitly sets the dpi X and Y to 500, and turning it off for linking X and Y.
        /// </summary>
        public ObservableDpiValue()
            : this(500, 500, false)
        {
        }

        /// <summary>
        /// Creating a new instance with an already existing DpiValue object.
        /// </summary>
        /// <param name="orig">DpiValue that is being using to initialize the newly created object.</param>
        public ObservableDpiValue(DpiValue orig)
        {
            // Copies the values as given. Y is not forced to X here, even when Linked is true.
            m_x = orig.XAxis;
            m_y = orig.YAxis;
            m_linked = orig.Linked;
        }

        /// <summary>
        /// Creating new instance.
        /// </summary>
        /// <param name="x">dpi value in X direction = horizontal direction</param>
        /// <param name="y">dpi value in Y direction = vertical direction</param>
        /// <param name="linked">determines if the two values are linked to each other. true: Y-axis = X-axis</param>
        public ObservableDpiValue(ushort x, ushort y, bool linked)
        {
            // Fields are set directly, so linking only takes effect once X or Linked changes.
            m_x = x;
            m_y = y;
            m_linked = linked;
        }

        /// <summary>
        /// The X-dpi value.
        /// </summary>
        public ushort XValue
        {
            get { return m_x; }
            set { Set("XValue", ref m_x, value); }
        }

        /// <summary>
        /// The Y-dpi value. If Linked is true, it follows XValue.
        /// </summary>
        public ushort YValue
        {
            get { return m_y; }
            set { Set("YValue", ref m_y, value); }
        }

        /// <summary>
        /// Indicating, if the two values are linked to each other (Y-axis = X-axis).
        /// </summary>
        public bool Linked
        {
            get { return m_linked; }
            set { Set("Linked", ref m_linked, value); }
        }

        #endregion

        #region serialization

        /// <summary>
        /// (De-)Serialization
        /// </summary>
        /// <param name="data">The array that holds the data.</param>
        /// <param name="start">The position in the array, where the value can be serialized or deserialized.</param>
        /// <param name="dpiStep">The minimun dpi value considered in the system. Use 0 if above array contains pure values, not dpi steps (eg. 10 for dual mode buttons).</param>
        public void Serialize(ref byte[] data, int start, int dpiStep)
        {
            DpiValue.Serialize(ref data, start, dpiStep, new DpiValue(XValue, YValue, Linked));
        }

        public void Deserialize(byte[] data, int start, int dpiStep)
        {
            // Initial content of val, which DpiValue.Deserialize fills by ref.
            DpiValue val = new DpiValue(800, 800, true);
            DpiValue.Deserialize(data, start, dpiStep, ref val);
            // Order matters: when Linked is already true, setting X copies it into Y before the
            // stored Y is applied.
            XValue = val.XAxis;
            YValue = val.YAxis;
            Linked = val.Linked;
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            // Y is copied from X whenever X changes or linking is switched on. For example, X 1600
            // with Linked true makes Y 1600.
            if ((propertyName == "XValue") || (propertyName == "Linked"))
                if (Linked)
                    YValue = XValue;
        }

        #endregion
    }
}
