/*
 * Fluent helpers that attach WinForms data bindings from pairs of property lambdas, binding the
 * control member to the source member with updates pushed on every change. BindProperty wipes the
 * control's existing bindings before adding one, while AndProperty only adds, so a chain starts
 * with BindProperty and continues with AndProperty, each returning the control.
 */
using FolderMonitor.Engine.Infrastructure;
using System;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace FolderMonitor.Infrastructure.UI
{
    public static class BindingExtensions
    {
        public static T BindProperty<T, TControlProperty, TSource>(
            this T control, 
            Expression<Func<TControlProperty>> controlProperty, 
            TSource source,
            Expression<Func<TControlProperty>> sourceProperty) where T : Control
        {
            return InnerBindProperty(control, controlProperty, source, sourceProperty, true);
        }

        public static T AndProperty<T, TControlProperty, TSource>(
            this T control,
            Expression<Func<TControlProperty>> controlProperty,
            TSource source,
            Expression<Func<TControlProperty>> sourceProperty) where T : Control
        {
            return InnerBindProperty<T, TControlProperty, TSource>(control, controlProperty, source, sourceProperty, false);
        }

        private static T InnerBindProperty<T, TControlProperty, TSource>(
            this T control,
            Expression<Func<TControlProperty>> controlProperty,
            TSource source,
            Expression<Func<TControlProperty>> sourceProperty,
            bool clearBindings) where T : Control
        {
            if (clearBindings)
            {
                control.DataBindings.Clear();
            }
            // Only each expression's member Name is used, via GetMemberInfo, so the lambdas are
            // never compiled or run; formatting is off and OnPropertyChanged writes control edits
            // back to the source on every change rather than on validation.
            control.DataBindings.Add(controlProperty.GetMemberInfo().Name, source, sourceProperty.GetMemberInfo().Name, false, DataSourceUpdateMode.OnPropertyChanged);
            return control;
        }
    }
}
