/*
 * Wraps one DpiValue so DpiControl can send it with its DpiChanged event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Zalvazo.Devices.Sensors;

namespace Zalvazo.Branding.Mainstream
{
   public class DpiEventArgs : EventArgs
   {
	  private DpiValue m_dpi;
	  public DpiEventArgs(DpiValue value)
	  {
		 m_dpi = value;
	  }

	  public DpiValue Dpi
	  {
		 get
		 {
			return m_dpi;
		 }
	  }
   }
}
