/*
 * Base for toolbar buttons: it holds the label, tooltip, enabled, visible, size and shortcut state
 * that a toolbar reads, and leaves Execute to each subclass. Text, ToolTip and IsEnabled raise
 * PropertyChanged through OnPropertyChanged only when the new value differs from the stored one.
 * IsSmall, IsVisible and ShortcutKeys are plain stores with no notification. Subscribers attach
 * through a lock-free event accessor.
 */
using QuareTix.Lm.Commands;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace Menus
{
	internal abstract class ToolbarCommandBase : IToolbarCommand, INotifyPropertyChanged
	{
		/// <summary>
		/// The constructor sets this field directly, so a new command starts enabled without
		/// raising a change.
		/// </summary>
		private bool isEnabled;

		private string toolTip;

		private string text;

		private PropertyChangedEventHandler propertyChanged;

		private bool isSmall;

		private bool isVisible;

		private Keys shortcutKeys;

		public bool IsEnabled
		{
			get
			{
				return isEnabled;
			}
			set
			{
				if (isEnabled != value)
				{
					isEnabled = value;
					// The property name comes from the string table, and assigning the current
					// value again skips this call, so repeated identical sets raise nothing.
					OnPropertyChanged(StringResources.StringTable.GetString(-35255568 << 3 ^ -282047634));
				}
			}
		}

		public bool IsSmall
		{
			get
			{
				return isSmall;
			}
			set
			{
				isSmall = value;
			}
		}

		public bool IsVisible
		{
			get
			{
				return isVisible;
			}
			set
			{
				isVisible = value;
			}
		}

		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				if (text != value)
				{
					text = value;
					OnPropertyChanged(StringResources.StringTable.GetString(unchecked(1044184145 - 578652925) ^ 465529936));
				}
			}
		}

		public string ToolTip
		{
			get
			{
				return toolTip;
			}
			set
			{
				if (toolTip != value)
				{
					toolTip = value;
					OnPropertyChanged(StringResources.StringTable.GetString(unchecked(-1452341188 - -925860106) ^ -526478250));
				}
			}
		}

		public Keys ShortcutKeys
		{
			get
			{
				return shortcutKeys;
			}
			set
			{
				shortcutKeys = value;
			}
		}

		/// <summary>
		/// Add and remove swap the delegate with Interlocked.CompareExchange and retry if another
		/// thread changed the field between the read and the swap, so a concurrent subscription is
		/// not lost.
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
					propertyChangedEventHandler = Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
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
					propertyChangedEventHandler = Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
				}
				while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
			}
		}

		protected ToolbarCommandBase()
		{
			isEnabled = true;
			// IsVisible and IsSmall raise no notifications, so going through their setters here
			// has the same effect as writing the fields.
			IsVisible = true;
			IsSmall = false;
		}

		protected virtual void OnPropertyChanged(string propertyName)
		{
			// Copying the delegate to a local first means an unsubscribe on another thread after
			// the null check cannot leave a null delegate to invoke.
			PropertyChangedEventHandler handler = propertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public abstract void Execute();
	}
}
