/*
 * Shows a status message, a progress bar and a formatted detail text, and lets callers update each
 * of them through Progress, SetMessage, SetDetail and SetCursor. SetMessage can be called from any
 * thread: off the UI thread it hands a MessageUpdate holder to the label's Invoke, which blocks
 * the caller until the UI thread has set the text. Progress and SetDetail write to their controls
 * directly, so they must be called on the UI thread. The Ok and Cancel subscriber lists live in
 * two fields that are updated without locks.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.FormattedLinkLabel;
using Infragistics.Win.UltraWinProgressBar;
using Progress;
using Common;

namespace ProgressViews
{
	internal class ProgressPanel : UserControl, IProgressView, IDisplayable
	{
		private EventHandler okHandler;
		private EventHandler cancelHandler;

		private IContainer components;

		private Label messageLabel;

		private UltraProgressBar progressBar;

		private UltraFormattedLinkLabel detailLinkLabel;

		public ProgressPanel()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Clamps the value to 0..Maximum before assigning it, so out-of-range input never reaches
		/// the bar. With the designer Maximum of 30, an input of 45 becomes 30 and -5 becomes 0.
		/// </summary>
		public void Progress(int value)
		{
			if (this.progressBar.Maximum < value)
			{
				value = this.progressBar.Maximum;
			}
			if (value < 0)
			{
				value = 0;
			}
			this.progressBar.Value = value;
		}

		/// <summary>
		/// Each accessor reads the current delegate list and builds a new list with the handler
		/// added or removed. CompareExchange stores the new list only if the field still holds the
		/// list that was read; otherwise the loop retries with the newer value, so concurrent
		/// subscriptions are not lost.
		/// </summary>
		public event EventHandler OkEvent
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

		public event EventHandler CancelEvent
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

		/// <summary>
		/// Invoke is synchronous, so a worker thread waits here until the label has changed. On the
		/// UI thread the text is set directly.
		/// </summary>
		public void SetMessage(string message)
		{
			ProgressPanel.MessageUpdate update = new ProgressPanel.MessageUpdate();
			update.owner = this;
			update.message = message;
			if (this.messageLabel.InvokeRequired)
			{
				this.messageLabel.Invoke(new MethodInvoker(update.UpdateText));
				return;
			}
			this.messageLabel.Text = update.message;
		}

		public void SetDetail(string detail)
		{
			this.detailLinkLabel.Text = detail;
		}

		/// <summary>
		/// Cursor.Current sets the application's current cursor, not this control's Cursor
		/// property.
		/// </summary>
		public void SetCursor(Cursor cursor)
		{
			Cursor.Current = cursor;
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
		/// Places the three child controls at fixed pixel positions. The bar runs from 0 to 30 in
		/// steps of 1, with its text hidden.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
			this.messageLabel = new Label();
			this.progressBar = new UltraProgressBar();
			this.detailLinkLabel = new UltraFormattedLinkLabel();
			base.SuspendLayout();
			this.messageLabel.AutoSize = true;
			this.messageLabel.Location = new Point(17, 102);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new Size(35, 13);
			this.messageLabel.TabIndex = 0;
			this.messageLabel.Text = "Label1";
			this.progressBar.BorderStyle = UIElementBorderStyle.Solid;
			appearance.BackGradientStyle = GradientStyle.Vertical;
			this.progressBar.FillAppearance = appearance;
			this.progressBar.Location = new Point(20, 123);
			this.progressBar.Maximum = 30;
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new Size(436, 23);
			this.progressBar.Step = 1;
			this.progressBar.TabIndex = 2;
			this.progressBar.Text = "[Formatted]";
			this.progressBar.TextVisible = false;
			this.progressBar.UseAppStyling = false;
			this.progressBar.UseOsThemes = DefaultableBoolean.False;
			this.detailLinkLabel.Location = new Point(15, 168);
			this.detailLinkLabel.Name = "detailLinkLabel";
			this.detailLinkLabel.Size = new Size(450, 83);
			this.detailLinkLabel.TabIndex = 5;
			this.detailLinkLabel.TabStop = true;
			this.detailLinkLabel.Value = "";
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.detailLinkLabel);
			base.Controls.Add(this.progressBar);
			base.Controls.Add(this.messageLabel);
			base.Name = "ProgressControl";
			base.Size = new Size(480, 293);
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		/// <summary>
		/// Explicit interface member, so only callers that hold the panel as IDisplayable reach it;
		/// it forwards to Control.Show.
		/// </summary>
		void IDisplayable.Show()
		{
			base.Show();
		}

		/// <summary>
		/// Carries the target panel and the text across the Invoke call to the UI thread.
		/// </summary>
		private sealed class MessageUpdate
		{
			public ProgressPanel owner;

			public string message;

			public MessageUpdate()
			{
			}

			internal void UpdateText()
			{
				this.owner.messageLabel.Text = this.message;
			}
		}
	}
}
