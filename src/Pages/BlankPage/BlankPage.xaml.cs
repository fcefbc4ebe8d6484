/*
 * Lets callers set the outline thickness and brush of the inner w_page element through two
 * pass-through properties that keep no copy of their own.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Zalvazo.Branding.Mainstream
{
	public partial class BlankPage : UserControl
	{
		[Category("BlankPage")]
		public double StrokeThickness
		{
			get
			{
				return w_page.StrokeThickness;
			}
			set
			{
				w_page.StrokeThickness = value;
			}
		}

		[Category("BlankPage")]
		public Brush Stoke
		{
			get
			{
				return w_page.Stroke;
			}
			set
			{
				w_page.Stroke = value;
			}
		}

		/// <summary>
		/// InitializeComponent has to run before either property is used, because both properties
		/// read and write w_page directly.
		/// </summary>
		public BlankPage()
		{
			InitializeComponent();
		}
	}
}
