/*
 * Holds the shared Globals data file and, on request, the file of one meet, and hands out a
 * GlobalsContext for whichever is current. The constructor opens the Globals file in the data
 * folder, and GlobalsCtx builds its context lazily. ChangeDrcFile switches to a meet file:
 * assigning null to CurrentMeetGlobalsCtx disposes the previous meet context and closes its file,
 * and only then is the new file opened and every registered context initialized on it. While no
 * meet is loaded, CurrentMeetGlobalsCtx falls back to the Globals context.
 */
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Drc.Data.QuantumAQ;
using System;
using SyreDor.Class;
using System.IO;
using DradeZa.Drc.Data;

namespace SyreDor.DataAccess {
    public class DRCAccessGlobals : ADrcContextManager {
        /// <summary>
        /// Created on first use of Instance.
        /// </summary>
        private static DRCAccessGlobals m_Instance;

        private MvvmExtQuantumAQFT_GLOBALS CurrentMeetDrcFile { get; set; }
        public CustomDataWrapper<string> CurrentMeetDrcFileName { get; private set; }

        private MvvmExtQuantumAQFT_GLOBALS GlobalsDrcFile { get; set; }
        public CustomDataWrapper<string> GlobalsDrcFileName { get; private set; }

        public static DRCAccessGlobals Instance {
            get {
                if (m_Instance == null) {
                    m_Instance = new DRCAccessGlobals();
                }
                return m_Instance;
            }
        }

        private GlobalsContext m_GlobalsContext;

        // used to load a specific meet
        private DRCAccessGlobals(string fileName): this() {
            CurrentMeetDrcFileName.Value = fileName;            
        }

        // used to create from scratch
        private DRCAccessGlobals() : base() {
            GlobalsDrcFileName = new CustomDataWrapper<string>();
            GlobalsDrcFileName.Value = Path.Combine(App.DRCSwimmingDataFolder, "Globals");

            GlobalsDrcFile = new MvvmExtQuantumAQFT_GLOBALS();
            
            // Cleared so that GlobalsCtx builds its context from the Globals file opened next.
            m_GlobalsContext = null;
            OpenGlobals();

            // no open meet...
            CurrentMeetDrcFile = null;
            CurrentMeetDrcFileName = new CustomDataWrapper<string>();
        }

        /// <summary>
        /// Releases the previous meet first, then opens the new one.
        /// </summary>
        public void ChangeDrcFile(string newFile) {
            // Le reset a null du context avant ext necessaire!!!
            // forcage des refs
            CurrentMeetGlobalsCtx = null;
            CurrentMeetDrcFile = new MvvmExtQuantumAQFT_GLOBALS();
            CurrentMeetDrcFileName.Value = newFile;

            // Open relies on CurrentMeetDrcFile having just been set above, because it calls
            // IsOpen on it without a null check.
            Open();

            foreach (var ctx in DrcContexts) {
                ctx.Initialize(CurrentMeetDrcFile, newFile);
                AQDebugAccess.Instance.DebugMessage(DebugCategory.Context, "Ctx.Initialize {0}", ctx.MyType);
            }
        }

        public void Close() {
            if (CurrentMeetDrcFile == null) {
                return;
            }
            CurrentMeetDrcFile.Data.UnLoad();
            CurrentMeetDrcFile.Data.Dispose();
            CurrentMeetDrcFile = null;
        }

        public void Open() {
            // With no meet name there is nothing to open, for example after the setter below has
            // cleared it.
            if (CurrentMeetDrcFileName.Value == null) {
                return;
            }
            if (!CurrentMeetDrcFile.IsOpen()) {
                // Needed to ensure GetType() -> QuantumAQFT_GLOBALS is equal to typof(QuantumAQFT_GLOBALS)
                int ret = CurrentMeetDrcFile.Open(CurrentMeetDrcFileName.Value, "A1_0", "A2_0", "LF#", "Globals", true);
                // A negative return code from Open is treated as failure and turned into an
                // exception that carries the code.
                if (ret < 0) {
                    throw new Exception("Unable to open Drc data file Error code: " + ret);
                }
            }
        }

        public void OpenGlobals() {
            if (!GlobalsDrcFile.IsOpen()) {
                // Needed to ensure GetType() -> QuantumAQFT_GLOBALS is equal to typof(QuantumAQFT_GLOBALS)
                int ret = GlobalsDrcFile.Open(GlobalsDrcFileName.Value, "A1_0", "A2_0", "LF#", "Globals", true);
                if (ret < 0) {
                    throw new Exception("Unable to open Drc data file Error code: " + ret);
                }
            }
        }

        public GlobalsContext CurrentMeetGlobalsCtx {
            get {
                // Both the file and its name must be set; otherwise the shared Globals context is
                // returned instead.
                if (CurrentMeetDrcFile != null && CurrentMeetDrcFileName.Value != null) {
                    var ctx = GetContext<GlobalsContext>(CurrentMeetDrcFile, CurrentMeetDrcFileName);
                    // Marks the context as belonging to a meet, so the setter is allowed to
                    // dispose it.
                    ctx.IAmTheGlobalCtx = false;
                    return ctx;
                } else {
                    return GlobalsCtx;
                }
            }
            set {
                // Only null does anything here; any other assigned value is ignored.
                if (value == null) {
                    var ctx = CurrentMeetGlobalsCtx;
                    if (ctx == null) {
                        return;
                    }
                    // to avoid recursive call
                    if (ctx.IAmTheGlobalCtx) {
                        return;
                    }

                    // release before...
                    if (ctx != null) {
                        ctx.Distances = null;
                        ctx.Categories = null;
                        ctx.Params = null;
                        ctx.PoolConfig = null;
                        ctx.Rounds = null;
                        ctx.Status = null;
                        ctx.Styles = null;
                        ctx.Dispose();
                    }

                    // must clear before close, otherwise field will be null and will not be able to unlock it
                    // the same check as if value == null
                    CurrentMeetDrcFileName.Value = null;
                    Close();
                    CurrentMeetDrcFile = null;
                }
            }
        }

        /// <summary>
        /// Built once and cached. It is flagged as the Globals context, so the meet setter never
        /// releases it.
        /// </summary>
        public GlobalsContext GlobalsCtx {
            get {
                if (m_GlobalsContext == null) {
                    m_GlobalsContext = new GlobalsContext();
                    m_GlobalsContext.Initialize(GlobalsDrcFile, GlobalsDrcFileName);
                    m_GlobalsContext.IAmTheGlobalCtx = true;
                }
                return m_GlobalsContext;
            }
        }
    }
}
