/*
 * Exposes the settings of one IO setup entry to a property grid through three parameter classes,
 * one each for Splash, LST files and Hytek. None of them holds its own copy of a setting: each
 * property reads and writes its parent entry through GetParameter and SetParameter, keyed by the
 * name of a PRM enum member and given a per-setting default. Booleans are stored as
 * invariant-culture strings, and text values are stored as given. Each constructor assigns Parent
 * before reading every property, because all getters dereference it. The LST class also has a test
 * pair: setting TestCommand raises a change notice for TestResults, and reading TestResults runs a
 * file check.
 */
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows;

using SyreDor.Class;
using SyreDor.IOs;
using SyreDor.Views;
using SyreDor.Views.Configuration.IOSetup;

using DradeZa.Drc.Data.QuantumAQ;

namespace SyreDor.IOsParams
{
    [TDisplayName("IOParamsTitle_Splash", "Splash Interface Parameters")]
    class IODH_SplashParams : IParams
    {
        /// <summary>
        /// The member names become the storage keys through nameof, so renaming a member changes
        /// its key and leaves values stored under the old name unread.
        /// </summary>
        public enum PRM
        {
            FilesPath,
            UseClubNames,
            UseClubCodeNames,
            FirstNameBeforeLastName,
            AutoSetReactionTimeInWater,
            SpyEnable
        }

        [Browsable(false)]
        public string Info
        {
            get
            {
                // Every property getter dereferences Parent, so without this guard Info would
                // throw for a parentless instance instead of returning an empty string.
                if (Parent != null)
                {
                    string filePath = FilesPath;
                    return string.Format("{0}", filePath);
                }
                return "";
            }
            // The empty setter discards assignments, so Info always reflects the stored path.
            set { }
        }

        /// <summary>
        /// Parent must be set first, since the reads below all go through it; the values read are
        /// discarded, so the only effect is one GetParameter call for each setting.
        /// </summary>
        public IODH_SplashParams(MvvmExtCstIOSetupOneEntry parent)
        {
            Parent = parent;
            string filePath = FilesPath;
            bool autoSetRTInWater = AutoSetRTInWater;
            bool firstNameBeforeLastName = FirstNameBeforeLastName;
            bool useClubCodeNames = UseClubCodeNames;
            bool useClubNames = UseClubNames;
            bool spyEnable = SpyEnable;
        }

        [Browsable(false)]
        public MvvmExtCstIOSetupOneEntry Parent { get; set; }

        [TCategory("IOParams_Splash_Options_C", "1:Options")]
        [TDisplayName("IOParams_Splash_FilesPath_N", "a:Path for the Files")]
        [TDescription("IOParams_Splash_FilesPath_D",
            "Enter the path for the shared folder \n" +
            "It is recommended to use a folder on the local drive.")]
        [Editor(typeof(FolderNamePicker), typeof(FolderNamePicker))]
        public string FilesPath
        {
            // The path is kept as raw text with an empty default; nothing here checks that the
            // folder exists.
            get { return Parent.GetParameter(nameof(PRM.FilesPath), ""); }
            set { Parent.SetParameter(nameof(PRM.FilesPath), value, false); }
        }

        [TCategory("IOParams_Splash_Options_C", "1:Options")]
        [TDisplayName("IOParams_Splash_UseClubNames_N", "c:Use Club Names")]
        [TDescription("IOParams_Splash_UseClubNames_D",
            "Read the club names, instead of the nation")]
        public bool UseClubNames
        {
            get { return Parent.GetParameter(nameof(PRM.UseClubNames), true); }
            // bool.ToString with the invariant culture always yields "True" or "False", so the
            // stored text does not depend on the user's locale.
            set { Parent.SetParameter(nameof(PRM.UseClubNames), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [TCategory("IOParams_Splash_Options_C", "1:Options")]
        [TDisplayName("IOParams_Splash_FirstNameBeforeLastName_N", "d:Firstname before lastname")]
        [TDescription("IOParams_Splash_FirstNameBeforeLastName_D", "Format of the names.")]
        public bool FirstNameBeforeLastName
        {
            get { return Parent.GetParameter(nameof(PRM.FirstNameBeforeLastName), true); }
            set { Parent.SetParameter(nameof(PRM.FirstNameBeforeLastName), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        /// <summary>
        /// Hidden from the grid by Browsable(false) but still stored and read like the visible
        /// options, with a default of true.
        /// </summary>
        [Browsable(false)]
        public bool AutoSetRTInWater
        {
            get { return Parent.GetParameter(nameof(PRM.AutoSetReactionTimeInWater), true); }
            set { Parent.SetParameter(nameof(PRM.AutoSetReactionTimeInWater), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [Browsable(false)]
        public bool UseClubCodeNames
        {
            // Unlike the club-name and name-order options, this defaults to false.
            get { return Parent.GetParameter(nameof(PRM.UseClubCodeNames), false); }
            set { Parent.SetParameter(nameof(PRM.UseClubCodeNames), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [Browsable(false)]
        public bool SpyEnable
        {
            get { return Parent.GetParameter(nameof(PRM.SpyEnable), false); }
            set { Parent.SetParameter(nameof(PRM.SpyEnable), value.ToString(CultureInfo.InvariantCulture), false); }
        }
    }

    [TDisplayName("IOParamsTitle_LSTFiles", "LST files Interface Parameters")]
    class IODH_LstFilesParams : IParams, INotifyPropertyChanged
    {
        public enum PRM
        {
            FilesPath,
            SessionMask,
            DoNotImportHeatsWithX,
            SaveResultFileOnOfficial,
            AutoSetReactionTimeInWater,
            RemoveEmptyHeats
        }

        [Browsable(false)]
        public string Info
        {
            get
            {
                // Parent is checked before FilesPath and SessionMask are read, since both getters
                // dereference it.
                if (Parent != null)
                {
                    string directory = FilesPath;
                    string filter = SessionMask;
                    // Joins path and mask with a backslash; for example "C:\Meet" and "S01" give
                    // "C:\Meet\S01", while an empty mask leaves a trailing backslash, "C:\Meet\".
                    return string.Format("{0}\\{1}", directory, filter);
                }
                return "";
            }
            set { }
        }

        public IODH_LstFilesParams(MvvmExtCstIOSetupOneEntry parent)
        {
            // Assigned before the reads below, including Info, which reads FilesPath and
            // SessionMask through Parent.
            Parent = parent;
            string filesPath = FilesPath;
            string info = Info;
            string sessionMask = SessionMask;
            bool autoSetRTInWater = AutoSetRTInWater;
            bool doNotImportHeatsWithX = DoNotImportHeatsWithX;
            bool saveResultFileOnOfficial = SaveResultFileOnOfficial;
        }

        [Browsable(false)]
        public MvvmExtCstIOSetupOneEntry Parent { get; set; }

        [TCategory("IOParams_LstFiles_Options_C", "1:Options")]
        [TDisplayName("IOParams_LstFiles_FilesPath_N", "a:Path for the Files")]
        [TDescription("IOParams_LstFiles_FilesPath_D",
                      "Enter the path for the shared folder \n" +
                      "It is recommended to use a folder on the local drive.")]
        [Editor(typeof(FolderNamePicker), typeof(FolderNamePicker))]
        public string FilesPath
        {
            get { return Parent.GetParameter(nameof(PRM.FilesPath), ""); }
            set { Parent.SetParameter(nameof(PRM.FilesPath), value, false); }
        }

        [TCategory("IOParams_LstFiles_Options_C", "1:Options")]
        [TDisplayName("IOParams_LstFiles_SessionMask_N", "b:Mask for the session number")]
        [TDescription("IOParams_LstFiles_SessionMask_D",
                    "The session mask is added to the file path in order to find the shared folder.\n" +
                    "If the file path is complete, session mask can be left empty.")]
        public string SessionMask
        {
            get { return Parent.GetParameter(nameof(PRM.SessionMask), ""); }
            // Stored as given; an empty mask is allowed when FilesPath already names the full
            // folder.
            set { Parent.SetParameter(nameof(PRM.SessionMask), value, false); }
        }

        [TCategory("IOParams_LstFiles_Options_C", "1:Options")]
        [TDisplayName("IOParams_LstFiles_SaveResults_N", "c:Save Results on Official")]
        [TDescription("IOParams_LstFiles_SaveResults_D",
                    "The reults are saved when the \"Official\" button is pressed.")]
        public bool SaveResultFileOnOfficial
        {
            get { return Parent.GetParameter(nameof(PRM.SaveResultFileOnOfficial), false); }
            set { Parent.SetParameter(nameof(PRM.SaveResultFileOnOfficial), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [Browsable(false)]
        public bool DoNotImportHeatsWithX
        {
            get { return Parent.GetParameter(nameof(PRM.DoNotImportHeatsWithX), false); }
            set { Parent.SetParameter(nameof(PRM.DoNotImportHeatsWithX), value.ToString(CultureInfo.InvariantCulture), false); }
        }
        [Browsable(false)]
        public bool AutoSetRTInWater
        {
            get { return Parent.GetParameter(nameof(PRM.AutoSetReactionTimeInWater), true); }
            set { Parent.SetParameter(nameof(PRM.AutoSetReactionTimeInWater), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [TCategory("IOParams_LstFiles_Options_C", "1:Options")]
        [TDisplayName("IOParams_LstFiles_RemoveEmptyHeats_N", "d:Remove empty heats")]
        [TDescription("IOParams_LstFiles_RemoveEmptyHeats_D",
                    "After imports, all the heats that have no entries will be removed.")]
        public bool RemoveEmptyHeats
        {
            get { return Parent.GetParameter(nameof(PRM.RemoveEmptyHeats), false); }
            set { Parent.SetParameter(nameof(PRM.RemoveEmptyHeats), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        /// <summary>
        /// Backs TestCommand; zero means no test has been requested, and TestResults then returns
        /// an empty string without touching the files.
        /// </summary>
        int currentTest;
        [TCategory("IOParams_LstFile_Test_C", "4:Tests")]
        [TDisplayName("IOParams_LstFile_Test_N", "a:Test Command")]
        [TDescription("IOParams_LstFile_Test_D", "Check if the required files exits.\n")]
        [Editor(typeof(IOParamsTestStartStopView), typeof(IOParamsTestStartStopView))]
        public int TestCommand
        {
            get { return currentTest; }
            set
            {
                // The value is stored before the event fires, so a handler that re-reads
                // TestResults sees the new state.
                currentTest = value;
                // Copying the delegate to a local first means a handler removed between the null
                // check and the call cannot cause a null dereference.
                var ev = PropertyChanged;
                // The notice names TestResults rather than TestCommand, so the grid re-reads the
                // results row, and that read is what runs the check.
                ev?.Invoke(this, new PropertyChangedEventArgs("TestResults"));
            }
        }

        /// <summary>
        /// <seealso cref="IOParamsTestStartStopView"/>
        /// </summary>
        [TCategory("IOParams_LstFile_Test_C", "4:Tests")]
        [TDisplayName("IOParams_LstFile_TestResults_N", "b:Test Results")]
        [TDescription("IOParams_LstFile_TestResults_D", "Results of the test.")]
        [ReadOnly(true)]
        public string TestResults
        {
            get
            {
                // The check is not cached: each read while currentTest is nonzero runs the file
                // test again.
                if (currentTest == 0) return "";

                // The as cast yields null when the parent's IO object is not an IODH_LstFiles, and
                // the result then stays empty.
                var ioSetup = Parent.MyIOSCB as IODH_LstFiles;
                string result = "";

                if (ioSetup != null)
                {
                    // The folder comes from the IO object's DetermineDHPath, not from Info, and
                    // the text returned by the test is shown as the result.
                    result = LSTDHFiles.TestDHListFiles(ioSetup.DetermineDHPath());
                }

                return result;
            }
        }

        /// <summary>
        /// Raised only by the TestCommand setter; the stored options change without notice.
        /// </summary>
        [Browsable(false)]
        public event PropertyChangedEventHandler PropertyChanged;
    }

    [TDisplayName("IOParamsTitle_Hytek", "Hytek Interface Parameters")]
    class IODH_HytekParams : IParams
    {
        public enum PRM
        {
            FilesPath,
            DataSet,
            AutoSetReactionTimeInWater,
            AddEmptyFieldInResults,
        }

        [Browsable(false)]
        public string Info
        {
            get
            {
                // Parent is checked before FilesPath is read, since that getter dereferences it.
                if (Parent != null)
                {
                    return string.Format("{0}", FilesPath);
                }
                return "";
            }
            set { }
        }

        /// <summary>
        /// Reads only FilesPath and AutoSetRTInWater; DataSet and AddEmptyFieldInResults are first
        /// read when something asks for them.
        /// </summary>
        public IODH_HytekParams(MvvmExtCstIOSetupOneEntry parent)
        {
            Parent = parent;
            string filesPath = FilesPath;
            bool autoSetRTInWater = AutoSetRTInWater;
        }

        [Browsable(false)]
        public MvvmExtCstIOSetupOneEntry Parent { get; set; }

        [Browsable(false)]
        public bool AutoSetRTInWater
        {
            get { return Parent.GetParameter(nameof(PRM.AutoSetReactionTimeInWater), true); }
            set { Parent.SetParameter(nameof(PRM.AutoSetReactionTimeInWater), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [Browsable(false)]
        public bool AddEmptyFieldInResults
        {
            // Hidden from the grid like AutoSetRTInWater, with a default of true.
            get { return Parent.GetParameter(nameof(PRM.AddEmptyFieldInResults), true); }
            set { Parent.SetParameter(nameof(PRM.AddEmptyFieldInResults), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [TCategory("IOParams_Hytek_Options_C", "1:Options")]
        [TDisplayName("IOParams_Hytek_FilesPath_N", "a:Path for the files")]
        [TDescription("IOParams_Hytek_FilesPath_D",
            "Enter the path for the shared folder \n" +
            "It is recommended to use a folder on the local drive.")]
        [Editor(typeof(FolderNamePicker), typeof(FolderNamePicker))]
        public string FilesPath
        {
            get { return Parent.GetParameter(nameof(PRM.FilesPath), ""); }
            set { Parent.SetParameter(nameof(PRM.FilesPath), value, false); }
        }

        [TCategory("IOParams_Hytek_Options_C", "1:Options")]
        [TDisplayName("IOParams_Hytek_Dataset_N", "b:Dataset number")]
        [TDescription("IOParams_Hytek_Dataset_D",
            "Enter the dataset number for Hy-Tek Meet Manager\n" +
            "This is a number between 1 and 999.")]
        public string DataSet
        {
            // The dataset number is kept as text with a default of "1", and the setter stores the
            // entered string unchanged, so any parsing to a number happens where the value is
            // used.
            get { return Parent.GetParameter(nameof(PRM.DataSet), "1"); }
            set { Parent.SetParameter(nameof(PRM.DataSet), value, false); }
        }
    }
}
