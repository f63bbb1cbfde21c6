/*
 * Holds the visibility flags for the configuration panels and switches them as a set whenever
 * ConfigurationMode changes. The constructor builds every wrapper, sets the configuration-tab mode
 * and adds the instance under the key "ConfigurationViewModel". In design mode it returns before
 * any of that, leaving all wrappers null.
 */
using DradeZa.Quantum.UILib.Helpers;
using System;
using DradeZa.Quantum.UILib.BaseView;

namespace SyreDor.ViewModels
{

    public class ConfigurationViewModel : DradeZa.Wpf.Framework.ViewModel.ViewModelBase
    {
        private CONFIGURATION_MODE m_configurationMode;

        /// <summary>
        /// Values are explicit, but the setter switches on the names; any other value only updates
        /// the field.
        /// </summary>
        public enum CONFIGURATION_MODE { In_ConfigurationTab = 0, In_RaceTab = 1 }

        public ConfigurationViewModel()
        {
            if (DradeZa.Quantum.UILib.Helpers.DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.ExtendedConstructor();
        }

        private void ExtendedConstructor()
        {
            // The wrappers must exist before ConfigurationMode is assigned below, since its setter
            // writes to every one of them.
            this.ShowTimerConfigView = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<Boolean>();
            this.ShowTimingParamView = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<Boolean>();
            this.ShowPrinterParamView = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<Boolean>();
            this.ShowLanguageMgmtView = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<Boolean>();
            this.ShowTablesView = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<Boolean>();
            this.ShowVersionView = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<Boolean>();

            this.SelectedTabIndex = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<int>();

            this.ConfigurationMode = CONFIGURATION_MODE.In_ConfigurationTab;

            Misc.AddToDictionnary("ConfigurationViewModel", this);
        }




        public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<bool> ShowTimerConfigView { get; private set; }
        public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<bool> ShowTimingParamView { get; private set; }
        public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<bool> ShowPrinterParamView { get; private set; }
        public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<bool> ShowLanguageMgmtView { get; private set; }
        public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<bool> ShowTablesView { get; private set; }
        public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<bool> ShowVersionView { get; private set; }
        public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<int> SelectedTabIndex { get; private set; }



        /// <summary>
        /// Setting the mode rewrites all six flags. Timing and printer views stay visible in both
        /// modes; timer, language and version views show only in the configuration tab, and the
        /// tables view only in the race tab.
        /// </summary>
        public CONFIGURATION_MODE ConfigurationMode
        {
            get { return this.m_configurationMode; }
            set
            {
                this.m_configurationMode = value;
                switch (this.m_configurationMode)
                {
                    case CONFIGURATION_MODE.In_ConfigurationTab:
                        ShowTimerConfigView.Value = true;
                        ShowTimingParamView.Value = true;
                        ShowPrinterParamView.Value = true;
                        ShowLanguageMgmtView.Value = true;
                        ShowTablesView.Value = false;
                        ShowVersionView.Value = true;
                        break;
                    case CONFIGURATION_MODE.In_RaceTab:
                        ShowTimerConfigView.Value = false;
                        ShowPrinterParamView.Value = true;
                        ShowTimingParamView.Value = true;
                        ShowLanguageMgmtView.Value = false;
                        ShowTablesView.Value = true;
                        ShowVersionView.Value = false;
                        // Only race mode moves the selected tab, to index 1; switching back to
                        // configuration mode leaves the index where it is.
                        SelectedTabIndex.Value = 1;
                        break;
                }
            }
        }
    }
}
