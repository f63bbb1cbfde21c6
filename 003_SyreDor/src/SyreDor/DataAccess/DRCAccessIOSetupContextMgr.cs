/*
 * Manages the IOSetup data file as a single instance and gives out its IOSetupContext. The
 * constructor subscribes to changes of the file name so that a new name opens the file.
 * ChangeDrcFile and LoadIOSetup therefore set the name instead of calling Open themselves.
 * ChangeDrcFile closes the current data, replaces the file object, sets the name and then
 * initializes every registered context on the new file.
 */
using System;
using System.IO;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Drc.Data.QuantumAQ;
using SyreDor.Class;

namespace SyreDor.DataAccess {
    public class DRCAccessIOSetupContextMgr : ADrcContextManager {
        private static DRCAccessIOSetupContextMgr m_Instance;

        private MvvmExtQuantumAQFT_IOSETUP DrcFile { get; set; }
        public CustomDataWrapper<string> DrcFileName { get; private set; }

        public static DRCAccessIOSetupContextMgr Instance {
            get {
                return m_Instance ?? (m_Instance = new DRCAccessIOSetupContextMgr());
            }
        }

        public void ChangeDrcFile(string newFile) {
            // Close unloads and disposes the old data but keeps the reference, which is replaced
            // on the next line.
            Close();
            DrcFile = new MvvmExtQuantumAQFT_IOSETUP();
            DrcFileName.Value = newFile;

            foreach (var ctx in DrcContexts) {
                ctx.Initialize(DrcFile, newFile);
            }
        }

        private DRCAccessIOSetupContextMgr() {
            DrcFileName = new CustomDataWrapper<string>();
            DrcFile = new MvvmExtQuantumAQFT_IOSETUP();            

            // if value actualized
            DrcFileName.PropertyChanged += (sender, args) => { Open(); };
        }

        public void Close() {
            if (DrcFile == null) {
                return;
            }

            DrcFile.Data.UnLoad();
            DrcFile.Data.Dispose();
        }

        public void Open() {
            if (!DrcFile.IsOpen()) {
                // Opening uses the "IOSetup" label and the same header arguments as the Globals
                // file.
                int ret = DrcFile.Open(DrcFileName.Value, "A1_0", "A2_0", "LF#", "IOSetup", true);
                if (ret < 0) {
                    throw new Exception("Unable to open Drc data file Error code: " + ret);
                }
            }
        }

        public void LoadIOSetup() {
            // Sets the IOSetup path under the data folder, which opens the file through the
            // name-change subscription.
            DRCAccessIOSetupContextMgr.Instance.DrcFileName.Value = Path.Combine(App.DRCSwimmingDataFolder, "IOSetup");

            foreach (var io in DRCAccessIOSetupContextMgr.Instance.IOSetupContext.IOs) {
            }
        }

        public IOSetupContext IOSetupContext {
            get {
                // The base manager's GetContext resolves the context for this file and name.
                return GetContext<IOSetupContext>(DrcFile, DrcFileName);
            }
        }
    }
}
