using System.ComponentModel;

namespace JalvoTo.Calculator.Data
{
    /// <summary>
    /// Base for bindable classes that raise their own change notifications.
    /// </summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
