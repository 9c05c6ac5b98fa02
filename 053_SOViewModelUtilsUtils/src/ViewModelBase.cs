using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SO.ViewModelUtils
{
    /// <summary>
    /// Base of the view models: tells the views through PropertyChanged when a property takes a new value.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and raises PropertyChanged with the property's name, unless the value is the same.
        /// </summary>
        /// <returns>whether the value changed</returns>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}
