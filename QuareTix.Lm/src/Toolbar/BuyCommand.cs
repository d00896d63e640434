/*
 * Toolbar button that starts a process from the web shop link it was given, and takes its enabled
 * state from ButtonEnabledEvent messages on EventAggregator.Instance. The label and the tooltip
 * share one resource string.
 */
using QuareTix.Lm;
using QuareTix.Lm.Commands;
using QuareTix.Lm.Properties;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;

namespace QuareTix.Lm.Utilities
{
	internal class BuyCommand : CommandBase
	{
		private readonly string webshopLink;

		private PropertyChangedEventHandler propertyChanged;

		public BuyCommand(string link)
		{
			webshopLink = link;
			ToolTip = Resources.BuyCommand_BuyCommand_Kaufen;
			Text = Resources.BuyCommand_BuyCommand_Kaufen;
			// Every constructed instance subscribes, so each new layout array that ToolbarCommands
			// builds adds another handler.
			EventAggregator.Instance.Subscribe<ButtonEnabledEvent>(OnVisibilityChanged);
		}

		/// <summary>
		/// This uses the same compare-and-swap retry loop as ToolbarCommandBase, applied to this
		/// class's own field.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
					propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, value2, propertyChangedEventHandler2);
				}
				while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
			}
			remove
			{
				PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
					propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, value2, propertyChangedEventHandler2);
				}
				while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
			}
		}

		public override void Execute()
		{
			try
			{
				// Any exception is caught and dropped, so a link that cannot be opened leaves the
				// click with no visible effect and Execute still returns normally.
				Process.Start(webshopLink);
			}
			catch (Exception)
			{
			}
		}

		private void OnVisibilityChanged(ButtonEnabledEvent message)
		{
			// Valid maps directly to IsEnabled; IsVisible is left unchanged.
			IsEnabled = message.Valid;
		}
	}
}
