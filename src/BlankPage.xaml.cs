using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Zalvazo.Branding.Mainstream
{
	public class BlankPage : UserControl, IComponentConnector
	{
		internal BlankPage UserControl;

		internal Grid w_grid;

		internal Rectangle w_page;

		private bool _contentLoaded;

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

		public BlankPage()
		{
			InitializeComponent();
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (!_contentLoaded)
			{
				_contentLoaded = true;
				Uri resourceLocator = new Uri("/Mainstream;component/pages/blankpage/blankpage.xaml", UriKind.Relative);
				Application.LoadComponent(this, resourceLocator);
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				UserControl = (BlankPage)target;
				break;
			case 2:
				w_grid = (Grid)target;
				break;
			case 3:
				w_page = (Rectangle)target;
				break;
			default:
				_contentLoaded = true;
				break;
			}
		}
	}
}
