/*
 * Code-behind of a window that takes a new SelectDebugMessagesViewModel as data context, except in
 * the designer, where the constructor returns right after InitializeComponent.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using System.Windows;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for SelectDebugMessagesView.xaml
    /// </summary>
    public partial class SelectDebugMessagesView : Window
    {
        public SelectDebugMessagesView()
        {
            this.InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new SelectDebugMessagesViewModel();
        }
    }
}
