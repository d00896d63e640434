using System.ComponentModel;

namespace QuareTix.Lm.Commands
{
    /// <summary>
    /// A command of the button bar of the licence dialog
    /// </summary>
    internal interface IToolbarCommand : INotifyPropertyChanged
    {
        string Text { get; set; }
        string ToolTip { get; set; }
        bool IsEnabled { get; set; }
        bool IsVisible { get; set; }
        bool IsSmall { get; set; }
        void Execute();
    }

    /// <summary>
    /// Base of the commands: raises PropertyChanged when text or state change, so the button follows
    /// </summary>
    internal abstract class CommandBase : IToolbarCommand
    {
        private bool _isEnabled = true;
        private string _text;
        private string _toolTip;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled == value) return;
                _isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                if (_text == value) return;
                _text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        public string ToolTip
        {
            get { return _toolTip; }
            set
            {
                if (_toolTip == value) return;
                _toolTip = value;
                OnPropertyChanged(nameof(ToolTip));
            }
        }

        public bool IsVisible { get; set; } = true;

        public bool IsSmall { get; set; }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public abstract void Execute();
    }
}
