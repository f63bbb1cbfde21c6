/*
 * Lets a DataGrid call a method on its DataContext, named in XAML, when a selected row is
 * double-clicked. Setting the attached MethodName property creates a handler instance whose
 * constructor hooks each row as the grid loads it and unhooks it as the grid unloads it. The
 * method name is read again at each click, so later changes take effect without rewiring.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SyreDor.AttachedBehaviors {
    public sealed class RowDoubleClickHandler : FrameworkElement {
        public static readonly DependencyProperty MethodNameProperty = DependencyProperty.RegisterAttached("MethodName", typeof(string), typeof(RowDoubleClickHandler),
            new PropertyMetadata((o, e) => {
                var lv = o as DataGrid;
                if (lv != null) {
                    new RowDoubleClickHandler(lv);
                }
            })
        );

        public static void SetMethodName(DataGrid dataGrid, string value) {
            dataGrid.SetValue(MethodNameProperty, value);
        }

        public static string GetMethodName(DataGrid dataGrid) {
            return (string)dataGrid.GetValue(MethodNameProperty);
        }

        public RowDoubleClickHandler(DataGrid dataGrid) {
            // A single delegate is shared by all rows, so the -= on unloading removes exactly what
            // loading added.
            MouseButtonEventHandler handler = new MouseButtonEventHandler((s, args) => {
                DataGridRow row = s as DataGridRow;
                if (row != null && row.IsSelected) {
                    var methodName = GetMethodName(dataGrid);
                    // GetMethod(string) searches only public methods on the DataContext's runtime
                    // type, and throws AmbiguousMatchException if that name is overloaded.
                    MethodInfo dynMethod = dataGrid.DataContext.GetType().GetMethod(methodName);
                    if (dynMethod == null)
                        throw new MissingMethodException(methodName);

                    // The row's bound item is passed as the only argument, so the target method
                    // must take exactly one parameter that accepts it.
                    dynMethod.Invoke(dataGrid.DataContext, new object[] { row.Item });
                }
            });

            // Rows can be created and recycled while scrolling, so handlers follow the grid's
            // loading and unloading events instead of being set once.
            dataGrid.LoadingRow += (s, e) => e.Row.MouseDoubleClick += handler;
            dataGrid.UnloadingRow += (s, e) => e.Row.MouseDoubleClick -= handler;
        }
    }
}
