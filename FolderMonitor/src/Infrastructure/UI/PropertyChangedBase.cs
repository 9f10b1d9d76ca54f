using FolderMonitor.Annotations;
using FolderMonitor.Engine.Infrastructure;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace FolderMonitor.Infrastructure.UI
{
    /// <summary>
    /// Provides behavior common to UI objects
    /// whose appearance changes with their state.
    /// </summary>
    public class PropertyChangedBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised when the target object's properties are changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the change notification for the specified property name.
        /// </summary>
        /// <param name="propertyName">Name of the target property</param>
        [NotifyPropertyChangedInvocator]
        protected virtual void NotifyOfPropertyChange(
            [CallerMemberName]
            string propertyName = null)
        {
            // The handler is copied to a local first, so a subscriber removed on another thread
            // between the null check and the call cannot cause a null reference.
            var handler = PropertyChanged;
            if(handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises the change notification for a given lambda expression.
        /// </summary>
        /// <param name="property">Lambda expression.</param>
        protected virtual void NotifyOfPropertyChange<TProperty>(Expression<Func<TProperty>> property)
        {
            // Only the member name from the lambda body is used, so () => IsEnabled raises
            // "IsEnabled". Unlike a string literal, this name follows a property rename.
            var propertyName = Extensions.GetMemberInfo(property).Name;
            NotifyOfPropertyChange(propertyName);
        }


    }
}
