using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Caliburn.Micro;
using JalvoTo.Models;

namespace JalvoTo.ViewModels
{
    /// <summary>
    /// Base of the view models. The Update*Properties methods and NotifyOfPropertyChange raise
    /// PropertyChanged without going through the virtual OnPropertyChanged, so overrides that
    /// recalculate on every change are not re-entered by a refresh.
    /// </summary>
    public abstract class BaseViewModel : PropertyChangedBase
    {
        /// <summary>
        /// The number of LongRunningOperations open on this view model.
        /// </summary>
        private int _busyCount;

        public void IncrementBusyCount()
        {
            _busyCount++;
        }

        public void DecrementBusyCount()
        {
            _busyCount--;
        }

        public new virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Refreshes every property marked WriteableProperty or ReadOnlyProperty.
        /// </summary>
        public void UpdateAllProperties()
        {
            UpdateWriteableProperties();
            UpdateReadonlyProperties();
        }

        public void UpdateReadonlyProperties()
        {
            NotifyMarkedProperties(typeof(ReadOnlyPropertyAttribute));
        }

        public void UpdateWriteableProperties()
        {
            NotifyMarkedProperties(typeof(WriteablePropertyAttribute));
        }

        /// <summary>
        /// Does nothing here; view models that load data on opening override it.
        /// </summary>
        public virtual Task InitializeAsync()
        {
            return Task.CompletedTask;
        }

        private void NotifyMarkedProperties(Type attributeType)
        {
            foreach (var property in GetType().GetProperties())
            {
                if (property.IsDefined(attributeType, true))
                {
                    NotifyOfPropertyChange(property.Name);
                }
            }
        }
    }
}
