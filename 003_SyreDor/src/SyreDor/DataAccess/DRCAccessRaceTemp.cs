using System;
using System.IO;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Drc.Data.QuantumAQ;
using System.Windows.Threading;
using SyreDor.Class;
using DradeZa.Drc.Data;


namespace SyreDor.DataAccess {
    /// <summary>
    /// Manages one race data file and gives out its RaceContext. The constructor opens the default
    /// DRCRaces.data in the data folder. ChangeDrcFile first assigns null to RaceContext, which
    /// disposes the context, clears the name and closes the file. It then opens the requested file,
    /// or the default one when no name is given, and initializes every registered context on it.
    /// </summary>
    public class DRCAccessRaceTemp : ADrcContextManager {

        private MvvmExtQuantumAQFT_RACES DrcFile { get; set; }
        public CustomDataWrapper<string> DrcFileName { get; private set; }

        public void ChangeDrcFile(string newFile) {
            // Le reset a null du context avant ext necessaire!!!
            RaceContext = null;
            DrcFile = new MvvmExtQuantumAQFT_RACES();

            bool defaultFirstCompet = false;
            // A null or empty name selects the default file, and contexts are then told so through
            // defaultFirstCompet.
            if (string.IsNullOrEmpty(newFile)) {
                newFile = Path.Combine(App.DRCSwimmingDataFolder, "DRCRaces.data");
                defaultFirstCompet = true;
            }
            DrcFileName.Value = newFile;
    
            // Open needs DrcFile and DrcFileName set as above, because the setter has just nulled
            // both.
            Open();
            foreach (var ctx in DrcContexts) {
                ctx.Initialize(DrcFile, newFile, defaultFirstCompet);
            }
        }

        public void Reset() {
            // Resetting means reopening the default race file with defaultFirstCompet set to true.
            ChangeDrcFile("");
        }

        public DRCAccessRaceTemp() {
            DrcFileName = new CustomDataWrapper<string>();
            DrcFile = new MvvmExtQuantumAQFT_RACES();


            DrcFileName.Value = Path.Combine(App.DRCSwimmingDataFolder, "DRCRaces.data");
            Open();
        }

        public void Close() {
            if (DrcFile == null) { return; }
            DrcFile.Data.UnLoad();
            DrcFile.Data.Dispose();
            DrcFile = null;
        }

        public void Open() {
            if (!DrcFile.IsOpen()) {
                // Unlike the other data files, this one uses "A2_1" and passes extra size
                // arguments.
                int ret = DrcFile.Open(DrcFileName.Value, "A1_0", "A2_1", "LF#", "Races", true, null, 1024, 1024); // Size offset Now Increase
                if (ret < 0) {
                    throw new Exception("Unable to open Drc data file Error code: " + ret);
                }
            }
        }

        public RaceContext RaceContext {
            get {
                return GetContext<RaceContext>(DrcFile, DrcFileName);
            }
            set {
                // Only null triggers the release; any other value is ignored.
                if (value == null) {
                    var ctx = RaceContext;
                    if (ctx != null) {
                        // Entries are cleared before Dispose, and the name is cleared before
                        // Close, in the same order as the Globals meet release.
                        ctx.ScheduleEntries = null;
                        ctx.Dispose();
                    }
                    DrcFileName.Value = null;                    
                    Close();
                    DrcFile = null;
                }
            }
        }
    }
}
