using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace JalvoTo.Calculator.Data
{
    /// <summary>
    /// An observable collection that swaps its whole content with a single Reset notification.
    /// </summary>
    public class SmartObservableCollection<T> : ObservableCollection<T>
    {
        public void ReplaceRange(IEnumerable<T> items)
        {
            // Copied first, because the source may be this collection.
            var copy = items.ToList();
            Items.Clear();
            foreach (var item in copy)
            {
                Items.Add(item);
            }
            ForceCollectionChangedEvent();
        }

        public void ForceCollectionChangedEvent()
        {
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
