/*
 * Fixed-border dialog form with no control box, used to create data for a new location.
 * ShowInterpolation sets the help context and then opens it modally over a caller, CloseCreateForm
 * closes it, and setWidth locks it to one width.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Properties;
using GMap.NET.MapProviders;

namespace QuareTix.MeteoSyn
{
	public partial class CreateView : Form
	{
		public CreateView()
		{
			InitializeComponent();
			GuiConfigurator.Instance.ConfigureControls(this);
			Text = Resources.CreateView_CreateView_MeteoSyn___Klimadaten_für_neuen_Standort_erzeugen;
			// Under Mono the title bar that the title brings takes its height from the client area.
			ClientSize = ClientSize;
		}

		public GMapProvider MapProvider { get; set; }

		public void CloseCreateForm()
		{
			Close();
		}
		public void ShowInterpolation(IWin32Window view)
		{
			// Raised before ShowDialog because that call blocks until the dialog closes.
			DomainEvents.Raise(new SetHelpId { Id = "4030" });
			ShowDialog(view);
		}

		/// <summary>
		/// Setting both minimum and maximum to the same size stops the user from resizing, while
		/// the current height is kept.
		/// </summary>
		public void setWidth(int newWidth)
        {
			var resize = new Size(newWidth, this.Height);
			this.MinimumSize = resize;
			this.MaximumSize = resize;
			this.Width = newWidth;
		}

        private void CreateView_VisibleChanged(object sender, EventArgs e)
        {
        }
	}
}
