/*
 * Fixed-size shell window with three areas: a logo column on the left, a content area on the right
 * and a button bar below it. The host swaps the content with SetView and the buttons with
 * SetCommands. ApplyTheme installs a shared palette on the ThemeManager singleton and restyles a
 * control tree. It is applied to the whole form, to each new view and to each rebuilt button bar.
 * Each button is paired with its command by a CommandButton, which keeps the button's text and
 * enabled state in step with the command and runs the command on click. Publishing
 * StartProgrammEvent through EventAggregator closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ButtonBarViews;
using ChartTheme;
using Dialogs;
using QuareTix.Lm;
using QuareTix.Lm.Commands;
using QuareTix.Lm.Properties;
using Theming;
using QuareTix.Lm.UserDataView;

namespace SetupDialogs
{
	internal class MainForm : Form, IDialogView
	{
		private readonly CpConfiguration configuration;

		private EventHandler okHandler;
		private EventHandler cancelHandler;

		private IContainer components;
		private Panel logoPanel;
		private TableLayoutPanel viewPanel;
		private ButtonBarControl commandPanel;
		private Label versionLabel;

		private TableLayoutPanel controlPanel;

		public MainForm(CpConfiguration configuration)
		{
			this.configuration = configuration;
			this.InitializeComponent();
			this.ApplyTheme(this);
			base.Text = this.configuration.ProgramName;
			this.viewPanel.BackColor = Color.White;
			// Hides the title-bar control box, so the form is meant to close through CloseDialog
			// or the subscribed event.
			this.ControlBox = false;
			// Any exception while assigning the configured logo or icon is swallowed, and the
			// designer's image and icon stay in place.
			try
			{
				if (this.configuration.Logo != null)
				{
					this.logoPanel.BackgroundImage = this.configuration.Logo;
				}
				if (this.configuration.Icon != null)
				{
					base.Icon = this.configuration.Icon;
				}
			}
			catch (Exception)
			{
			}
			EventAggregator.Instance.Subscribe<StartProgrammEvent>(new Action<StartProgrammEvent>(this.OnCloseRequested));
		}

		/// <summary>
		/// Each call builds a new ChartStyle and replaces the global palette, so it also changes
		/// the palette used by every later themed control. The background is forced back to white
		/// after theming.
		/// </summary>
		private void ApplyTheme(Control control)
		{
			ChartStyle chartStyle = new ChartStyle();
			chartStyle.SetBackgroundColor(Color.White);
			chartStyle.SetEighthSeriesColor(Color.FromArgb(236, 241, 242));
			chartStyle.SetTenthSeriesColor(Color.FromArgb(192, 222, 250));
			chartStyle.SetLabelColor(Color.FromArgb(206, 230, 251));
			chartStyle.SetPrimaryColor(Color.FromArgb(10, 71, 129));
			chartStyle.SetHighlightColor(Color.FromArgb(10, 71, 129));
			ThemeManager.Instance.Palette = chartStyle;
			ThemeManager.Instance.ApplyThemeToTree(control);
			control.BackColor = Color.White;
		}

		/// <summary>
		/// Rebuilds the button bar from scratch, placing visible commands right to left in 86-pixel
		/// slots. If the fill panel is 486 wide, num starts at 400. The last command is placed at
		/// 400 and num drops to 314. A preceding command with a label longer than 12 characters is
		/// widened by 86 and moved a further slot left, to 228, leaving num at 142.
		/// </summary>
		public void SetCommands(IToolbarCommand[] commands)
		{
			this.commandPanel.Controls.Clear();
			Panel panel = new Panel();
			panel.Name = "AssemblyDetailPanel";
			panel.Margin = new Padding(0);
			this.commandPanel.Controls.Add(panel);
			panel.Dock = DockStyle.Fill;
			int num = panel.Width - 86;
			// The filter is lazy, so Count and ElementAt re-read IsVisible each time they
			// enumerate.
			IEnumerable<IToolbarCommand> enumerable = commands.Where((IToolbarCommand ancom) => ancom.IsVisible);
			// Iterating backwards puts the last visible command at the right edge.
			for (int i = enumerable.Count<IToolbarCommand>() - 1; i >= 0; i--)
			{
				MainForm.CommandButton commandButton = new MainForm.CommandButton();
				IToolbarCommand toolbarCommand = enumerable.ElementAt(i);
				commandButton.button = new Button();
				commandButton.button.Text = toolbarCommand.Text;
				commandButton.button.Enabled = toolbarCommand.IsEnabled;
				commandButton.command = toolbarCommand;
				toolbarCommand.PropertyChanged += new PropertyChangedEventHandler(commandButton.OnCommandPropertyChanged);
				commandButton.button.Click += new EventHandler(commandButton.OnButtonClick);
				if (commandButton.button.Text.Length > 12)
				{
					commandButton.button.Width += 86;
					num -= 86;
				}
				commandButton.button.Location = new Point(num, 7);
				num -= 86;
				panel.Controls.Add(commandButton.button);
			}
			// The new buttons did not exist when the form was themed, so the bar is themed again.
			ThemeManager.Instance.ApplyThemeToTree(this.commandPanel);
		}

		/// <summary>
		/// Recursive, depth-first walk that applies each resource entry keyed by a control's Name
		/// to every control in the tree.
		/// </summary>
		private void ApplyResources(ComponentResourceManager resources, Control.ControlCollection controls)
		{
			foreach (Control control in controls)
			{
				resources.ApplyResources(control, control.Name);
				this.ApplyResources(resources, control.Controls);
			}
		}

		/// <summary>
		/// The view must be a Control: ApplyTheme sets BackColor on it, and it is added to cell
		/// (0,0) of the single-cell content panel. Exceptions while clearing the old view are
		/// swallowed. A UserDataView first gets that type's resources applied to its child
		/// controls.
		/// </summary>
		public void SetView(object view)
		{
			try
			{
				this.viewPanel.Controls.Clear();
			}
			catch (Exception)
			{
			}
			UserDataView userDataView = view as UserDataView;
			if (userDataView != null)
			{
				ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(UserDataView));
				this.ApplyResources(componentResourceManager, userDataView.Controls);
			}
			this.ApplyTheme(view as Control);
			this.viewPanel.Controls.Add(view as Control, 0, 0);
		}

		public void CloseDialog()
		{
			base.Close();
		}

		/// <summary>
		/// Same lock-free compare-and-swap update of the subscriber list as Cancel below.
		/// </summary>
		public event EventHandler Ok
		{
			add
			{
				EventHandler eventHandler = this.okHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.okHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = this.okHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.okHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		public event EventHandler Cancel
		{
			add
			{
				EventHandler eventHandler = this.cancelHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.cancelHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = this.cancelHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.cancelHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		private void OnFormPaint(object sender, PaintEventArgs e)
		{
		}

		private void OnHelpRequested(object sender, HelpEventArgs e)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Two-column table: a 178-pixel logo column spanning both rows, and on the right the
		/// content row above a 38-pixel button row. Equal minimum and maximum sizes, together with
		/// MaximizeBox off, keep the window at a fixed size.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(MainForm));
			this.logoPanel = new Panel();
			this.versionLabel = new Label();
			this.viewPanel = new TableLayoutPanel();
			this.controlPanel = new TableLayoutPanel();
			this.commandPanel = new ButtonBarControl();
			this.logoPanel.SuspendLayout();
			this.controlPanel.SuspendLayout();
			base.SuspendLayout();
			this.logoPanel.BackgroundImage = Resources.pv_WizModernImage_IS;
			this.logoPanel.BackgroundImageLayout = ImageLayout.Stretch;
			this.logoPanel.Controls.Add(this.versionLabel);
			this.logoPanel.Dock = DockStyle.Fill;
			this.logoPanel.Font = new Font("Microsoft Sans Serif", 12.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.logoPanel.ForeColor = Color.FromArgb(192, 0, 0);
			this.logoPanel.Location = new Point(0, 0);
			this.logoPanel.Margin = new Padding(0);
			this.logoPanel.Name = "logoPanel";
			this.controlPanel.SetRowSpan(this.logoPanel, 2);
			this.logoPanel.Size = new Size(178, 337);
			this.logoPanel.TabIndex = 0;
			this.versionLabel.AutoSize = true;
			this.versionLabel.Font = new Font("Microsoft Sans Serif", 12.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.versionLabel.Location = new Point(12, 169);
			this.versionLabel.Name = "versionLabel";
			this.versionLabel.Size = new Size(124, 20);
			this.versionLabel.TabIndex = 0;
			this.versionLabel.Text = "Assembly Version";
			this.versionLabel.Visible = false;
			this.viewPanel.ColumnCount = 1;
			this.viewPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			this.viewPanel.Dock = DockStyle.Fill;
			this.viewPanel.Location = new Point(181, 3);
			this.viewPanel.Name = "viewPanel";
			this.viewPanel.RowCount = 1;
			this.viewPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 85.95744f));
			this.viewPanel.Size = new Size(480, 293);
			this.viewPanel.TabIndex = 1;
			this.controlPanel.ColumnCount = 2;
			this.controlPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 178f));
			this.controlPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			this.controlPanel.Controls.Add(this.logoPanel, 0, 0);
			this.controlPanel.Controls.Add(this.viewPanel, 1, 0);
			this.controlPanel.Controls.Add(this.commandPanel, 1, 1);
			this.controlPanel.Dock = DockStyle.Fill;
			this.controlPanel.Location = new Point(0, 0);
			this.controlPanel.Name = "controlPanel";
			this.controlPanel.RowCount = 2;
			this.controlPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.controlPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 38f));
			this.controlPanel.Size = new Size(664, 337);
			this.controlPanel.TabIndex = 2;
			this.commandPanel.BackColor = Color.FromArgb(236, 241, 242);
			this.commandPanel.Dock = DockStyle.Fill;
			this.commandPanel.Location = new Point(178, 299);
			this.commandPanel.Margin = new Padding(0);
			this.commandPanel.Name = "commandPanel";
			this.commandPanel.Size = new Size(486, 38);
			this.commandPanel.TabIndex = 0;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(664, 337);
			this.ControlBox = false;
			base.Controls.Add(this.controlPanel);
			base.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
			base.MaximizeBox = false;
			this.MaximumSize = new Size(680, 353);
			this.MinimumSize = new Size(680, 353);
			base.Name = "ProgramWindow";
			base.HelpRequested += new HelpEventHandler(this.OnHelpRequested);
			base.Paint += new PaintEventHandler(this.OnFormPaint);
			this.logoPanel.ResumeLayout(false);
			this.logoPanel.PerformLayout();
			this.controlPanel.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		void IDialogView.Show()
		{
			base.Show();
		}

		/// <summary>
		/// Modal: returns only after the form closes, with the form's DialogResult.
		/// </summary>
		DialogResult IDialogView.ShowDialog()
		{
			return this.ShowDialog();
		}

		/// <summary>
		/// Closes on every StartProgrammEvent, whatever the message holds.
		/// </summary>
		private void OnCloseRequested(StartProgrammEvent message)
		{
			base.Close();
		}

		private sealed class CommandButton
		{
			public Button button;

			public IToolbarCommand command;

			public CommandButton()
			{
			}

			/// <summary>
			/// Refreshes both text and enabled state on any property change, without checking which
			/// property changed.
			/// </summary>
			internal void OnCommandPropertyChanged(object sender, PropertyChangedEventArgs e)
			{
				this.button.Text = this.command.Text;
				this.button.Enabled = this.command.IsEnabled;
			}

			/// <summary>
			/// Runs the command on the UI thread that raised the click.
			/// </summary>
			internal void OnButtonClick(object sender, EventArgs e)
			{
				this.command.Execute();
			}
		}
	}
}
