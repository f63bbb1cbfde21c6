/*
 * Holds one set of values for a view: integer pulse counts, a lane number, a module status and
 * several boolean flags, each in its own CustomDataWrapper. The constructor creates every wrapper,
 * except in the designer, where it returns first and leaves all of them null. Loading the
 * framework element only defers to the base view model.
 */
using DradeZa.Quantum.UILib.Helpers;
using System.Windows;

using DradeZa.Drc.DataDirectAcces;
using DradeZa.Wpf.Framework.ViewModel;
using DradeZa.Wpf.Framework.UI;

using System.Security.Cryptography;
using System.ComponentModel;

namespace SyreDor.ViewModels
{
    public class OneSideContacts : ViewModelBase, INotifyPropertyChanged
    {
        public OneSideContacts()
        {
            // In the designer, this early return skips creating the wrappers, so bindings to these
            // properties see null there.
            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }
            // This runs before the wrappers below are assigned, so any code added to it finds
            // every wrapper property still null.
            ExtendedConstructor();
            ShowTP = new CustomDataWrapper<bool>();
            ShowPF = new CustomDataWrapper<bool>();
            ShowB1 = new CustomDataWrapper<bool>();
            ShowB2 = new CustomDataWrapper<bool>();
            ShowB3 = new CustomDataWrapper<bool>();
            B1PulsesCount = new CustomDataWrapper<int>();
            B2PulsesCount = new CustomDataWrapper<int>();
            B3PulsesCount = new CustomDataWrapper<int>();
            TouchpadPulsesCount = new CustomDataWrapper<int>();
            PlatformPulsesCount = new CustomDataWrapper<int>();
            ModuleStatus = new CustomDataWrapper<int>();
            Lane = new CustomDataWrapper<int>();
            TouchpadShortCut = new CustomDataWrapper<bool>();

        }

        #region ExtendedConstructor for new properties

        private void ExtendedConstructor()
        {

        }

        #endregion


        #region Contact


        /// <summary>
        /// These auto-properties raise no PropertyChanged, so if a wrapper is replaced after a view
        /// has bound to it, that view is not told of the change.
        /// </summary>
        public CustomDataWrapper<int> B1PulsesCount { get; set; } 
        public CustomDataWrapper<int> B2PulsesCount { get; set; } 
        public CustomDataWrapper<int> B3PulsesCount { get; set; } 

        public CustomDataWrapper<int>TouchpadPulsesCount { get; set; } 
        public CustomDataWrapper<int>PlatformPulsesCount { get; set; } 
        public CustomDataWrapper<int>Lane { get; set; }
        public CustomDataWrapper<int> ModuleStatus { get; set; }
        public CustomDataWrapper<bool> TouchpadShortCut { get; set; }
        public CustomDataWrapper<bool> ShowTP { get; set; }
        public CustomDataWrapper<bool> ShowPF { get; set; }
        public CustomDataWrapper<bool> ShowB1 { get; set; }
        public CustomDataWrapper<bool> ShowB2 { get; set; }
        public CustomDataWrapper<bool> ShowB3 { get; set; }
        #endregion
        
        protected override void OnFrameworkElementLoaded()
        {        
            // This only forwards to the base and adds no load-time work of its own.
            base.OnFrameworkElementLoaded();
        }
    }
}
