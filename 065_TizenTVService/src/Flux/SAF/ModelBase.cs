/*
 * Gives model classes property change notification. A derived property setter calls SetProperty,
 * which writes the backing field. When the write counts as a change, SetProperty raises the
 * standard PropertyChanged event with the property's name. Only null values and primitive types
 * are compared, so any other non-null value is always written and always notifies.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.Flux.SAF
{
    public class PropertyChangedEventArgs : EventArgs
    {
        public PropertyChangedEventArgs(string propertyName, object obj = null)
        {
            PropertyName = propertyName;
            Parameter = obj;
        }

        public virtual string PropertyName { get; }
        public virtual object Parameter { get; }
    }

    public class ModelBase : INotifyPropertyChanged
    {
        public int Type { get; set; } =0 ;

        public event PropertyChangedEventHandler PropertyChanged;
  
        /// <summary>
        /// Returns true when the field was written. CallerMemberName fills propertyName with the
        /// calling property's name. For example, setting an int property from 5 to 5 returns false
        /// and raises nothing. Setting a string property to an equal string still writes and
        /// notifies, because string is not primitive.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            SAFLogger.Log("SetProperty, field = " + field?.ToString() + ", value = " + value?.ToString()+",propertyName = "+propertyName);

            // Null is handled first because value.GetType() below cannot be called on null.
            if(value == null)
            {
                if (field == null)
                {
                    SAFLogger.Log("field and value both null");
                    return false;
                }
                else
                {
                    SAFLogger.Log("value is null but field is not null");
                    field = value;
                    if (propertyName != null)
                        RaisePropertyChanged(propertyName, value);
                    return true;
                }
            }

            var type = value.GetType();
            // IsPrimitive is true for types such as bool, int and double, but false for string,
            // decimal, enums and other structs.
            bool isPrim = type.GetTypeInfo().IsPrimitive;

            if (isPrim && object.Equals(field, value))
            {
                SAFLogger.Log("isPrim= true, and field = value");
                return false;
            }

            field = value;
            if (propertyName != null)
                RaisePropertyChanged(propertyName,null);

            return true;
        }

        /// <summary>
        /// The event is built from System.ComponentModel args, which carry only the property name.
        /// </summary>
        public void RaisePropertyChanged(string propertyName, object parameter = null)
        {
            SAFLogger.Log("RaisePropertyChanged, propertyName = " + propertyName);
            // When no handler is subscribed, the null-conditional call does nothing.
            PropertyChanged?.Invoke(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
