/*
 * Exposes the settings of one Splash I/O entry as typed properties that keep no values of their
 * own: each one reads and writes a named parameter on the parent setup entry. Every getter calls
 * Parent.GetParameter with a PRM member name as the key and a default value. Every setter writes
 * the value back through Parent.SetParameter as an invariant-culture string. Only UseClubNames and
 * FirstNameBeforeLastName carry localized category, name and description attributes; the rest are
 * marked Browsable(false). Parent must be set before any property other than Info is used, because
 * those accessors dereference it without a null check.
 */
using SyreDor.Class;
using SyreDor.IOs;
using SyreDor.Views.Configuration.IOSetup;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.Translation;
using System.ComponentModel;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using static SyreDor.IOsParams.IOSCB_SITBParams;


namespace SyreDor.IOsParams
{
    [TDisplayName("IOParamsTitle_Splash", "Splash Interface Parameters")]
    internal class IODH_SplashTCPParams : IParams
    {
        /// <summary>
        /// Enum of the params to access easily the IOParams object
        /// </summary>
        public enum PRM
        {
            /// <summary>
            /// Each member's name, turned into a string by ToString, is the key its value is stored
            /// under. Renaming a member therefore changes the key and leaves values already saved
            /// under the old name unread. The numeric values are not used in this class.
            /// </summary>
            UseClubNames = 0,
            UseClubCodeNames,
            FirstNameBeforeLastName,
            AutoSetReactionTimeInWater,

            SpyEnable,
            UDPListenPort,
            UDPSendPort,
            TCPListenPort,
            TCPMyIPAddress
        }
        [Browsable(false)]
        public string Info
        {
            get
            {
                // Returns an empty string when there is no parent or the parent's MyIOSCB is not
                // set. Otherwise it asks MyIOSCB to UpdateInfo first and then returns
                // Parent.Info.Value.
                if (Parent?.MyIOSCB != null)
                {
                    Parent.MyIOSCB.UpdateInfo();
                    return Parent.Info.Value;
                }
                return "";
            }
            set { throw new System.NotImplementedException(); }
        }

        public IODH_SplashTCPParams(MvvmExtCstIOSetupOneEntry parent)
        {
            // Parent is assigned first because every property read below goes through it.
            Parent = parent;
            // Each read runs GetParameter once with its key and default while the object is being
            // built, and the results are discarded. The port and address properties are not read
            // here.
            _ = AutoSetRTInWater;
            _ = FirstNameBeforeLastName;
            _ = UseClubCodeNames;
            _ = UseClubNames;
            _ = SpyEnable;
        }
        [System.ComponentModel.Browsable(false)]
        public MvvmExtCstIOSetupOneEntry Parent { get; set; }

        [TCategory("IOParams_Splash_Options_C", "1:Options")]
        [TDisplayName("IOParams_Splash_UseClubNames_N", "c:Use Club Names")]
        [TDescription("IOParams_Splash_UseClubNames_D", "Read the club names, instead of the nation")]
        public bool UseClubNames
        {
            // Defaults to true when nothing is stored under this key.
            get { return Parent.GetParameter(IODH_SplashTCPParams.PRM.UseClubNames.ToString(), true); }
            // Passes false as the third SetParameter argument, as all the option setters here do;
            // the port and address setters pass true.
            set { Parent.SetParameter(IODH_SplashTCPParams.PRM.UseClubNames.ToString(), value.ToString(System.Globalization.CultureInfo.InvariantCulture), false); }
        }
        [TCategory("IOParams_Splash_Options_C", "1:Options")]
        [TDisplayName("IOParams_Splash_FirstNameBeforeLastName_N", "d:Firstname before lastname")]
        [TDescription("IOParams_Splash_FirstNameBeforeLastName_D", "Format of the names.")]
        public bool FirstNameBeforeLastName
        {
            get { return Parent.GetParameter(IODH_SplashTCPParams.PRM.FirstNameBeforeLastName.ToString(), true); }
            set { Parent.SetParameter(IODH_SplashTCPParams.PRM.FirstNameBeforeLastName.ToString(), value.ToString(System.Globalization.CultureInfo.InvariantCulture), false); }
        }


        /// <summary>
        /// The property name and its key differ: AutoSetRTInWater is stored under
        /// AutoSetReactionTimeInWater, which defaults to true.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool AutoSetRTInWater
        {
            get { return Parent.GetParameter(IODH_SplashTCPParams.PRM.AutoSetReactionTimeInWater.ToString(), true); }
            set { Parent.SetParameter(IODH_SplashTCPParams.PRM.AutoSetReactionTimeInWater.ToString(), value.ToString(System.Globalization.CultureInfo.InvariantCulture), false); }
        }

        [System.ComponentModel.Browsable(false)]
        public bool UseClubCodeNames
        {
            // Unlike the other name options, this one defaults to false.
            get { return Parent.GetParameter(IODH_SplashTCPParams.PRM.UseClubCodeNames.ToString(), false); }
            set { Parent.SetParameter(IODH_SplashTCPParams.PRM.UseClubCodeNames.ToString(), value.ToString(System.Globalization.CultureInfo.InvariantCulture), false); }
        }
        [System.ComponentModel.Browsable(false)]
        public bool SpyEnable
        {
            get { return Parent.GetParameter(IODH_SplashTCPParams.PRM.SpyEnable.ToString(), false); }
            set { Parent.SetParameter(IODH_SplashTCPParams.PRM.SpyEnable.ToString(), value.ToString(System.Globalization.CultureInfo.InvariantCulture), false); }
        }
        [System.ComponentModel.Browsable(false)]
        public int TCPListenPort
        {
            // The default listen port is 2608 when nothing is stored. The UDP defaults below are
            // 2607 for sending and 2606 for listening.
            get { return Parent.GetParameter(IODH_SplashTCPParams.PRM.TCPListenPort.ToString(), 2608); }
            set { Parent.SetParameter(IODH_SplashTCPParams.PRM.TCPListenPort.ToString(), value.ToString(System.Globalization.CultureInfo.InvariantCulture), true); }
        }
        [System.ComponentModel.Browsable(false)]
        public string TCPMyIPAddress
        {
            // Defaults to an empty string. On a string, ToString with a culture returns the same
            // string, so the setter stores the value as given.
            get { return Parent.GetParameter(IODH_SplashTCPParams.PRM.TCPMyIPAddress.ToString(), ""); }
            set { Parent.SetParameter(IODH_SplashTCPParams.PRM.TCPMyIPAddress.ToString(), value.ToString(System.Globalization.CultureInfo.InvariantCulture), true); }
        }
        [System.ComponentModel.Browsable(false)]
        public int UDPSendPort
        {
            get { return Parent.GetParameter(IODH_SplashTCPParams.PRM.UDPSendPort.ToString(), 2607); }
            set { Parent.SetParameter(IODH_SplashTCPParams.PRM.UDPSendPort.ToString(), value.ToString(System.Globalization.CultureInfo.InvariantCulture), true); }
        }
        [System.ComponentModel.Browsable(false)]
        public int UDPListenPort
        {
            get { return Parent.GetParameter(IODH_SplashTCPParams.PRM.UDPListenPort.ToString(), 2606); }
            set { Parent.SetParameter(IODH_SplashTCPParams.PRM.UDPListenPort.ToString(), value.ToString(System.Globalization.CultureInfo.InvariantCulture), true); }
        }
    }
}
