/*
 * Base for bindable models that keeps property values in a dictionary keyed by property name and
 * raises PropertyChanged when Set stores a new value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Newtonsoft.Json;

namespace AppCore.ModelBase
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        [JsonIgnore]
        private readonly Dictionary<string, object> propertyValues;

        public ViewModelBase()
        {
            propertyValues = new Dictionary<string, object>();
        }


        public event PropertyChangedEventHandler PropertyChanged;

        public object CommandParameter { get; set; }

        public ICommand Command { get; set; }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The first Set for a name always stores, notifies and returns true, even for a default
        /// value. Later calls notify only when the default equality comparer for T reports a
        /// change.
        /// </summary>
        protected bool Set<T>(T value, string[] alsoInform = null, [CallerMemberName] string propertyName = null)
        {            
            if(propertyValues.ContainsKey(propertyName))
            {
                if (!EqualityComparer<T>.Default.Equals((T)propertyValues[propertyName], value))
                {                   
                    propertyValues[propertyName] = value;
                    OnPropertyChanged(propertyName);
                    
                    // Extra names are announced only on this change path, not on the first store.
                    if (alsoInform != null)
                        foreach (string prop in alsoInform)
                            OnPropertyChanged(prop);

                    return true;
                }
                else
                    return false;
            }
            else
            {
                propertyValues.Add(propertyName, value);
                OnPropertyChanged(propertyName);
                return true;
            }
        }



        protected T Get<T>([CallerMemberName] string propertyName = null)
        {
            // Before any Set, the default of T is returned, such as false for Spinner.IsVissible;
            // reading with a T that differs from the stored type throws InvalidCastException.
            if (propertyValues.ContainsKey(propertyName))
                return (T)propertyValues[propertyName];
            return default(T);
        }
    }
}
