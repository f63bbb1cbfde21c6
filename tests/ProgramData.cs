/*
 * Builds the program's data-access singletons over a fresh temp folder without running their own
 * constructors, and tears them down again. Each manager is allocated uninitialized, gets only its
 * ADrcContextManager base constructor, has its file name and file object set by reflection, is
 * opened, and is then stored in its type's static m_Instance field. Globals always come first;
 * races and competitors follow only when asked for. Dispose clears the contexts, unloads the
 * globals file, nulls every m_Instance field and deletes the folder, so the next test starts
 * without singletons.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using SyreDor.DataAccess;
using Xunit;

namespace SyreDor.Tests
{
    /// <summary>
    /// Tests that install the program's data singletons (DRCAccessGlobals, DRCAccessRace, DRCAccessCompetitors) run one at a time.
    /// </summary>
    [CollectionDefinition("DRCAccessGlobals")]
    public class DrcAccessGlobalsCollection
    {
    }

    /// <summary>
    /// The program's data-access singletons over a temp data folder. Their constructors read
    /// App.DRCSwimmingDataFolder, and App (a WPF Application) can't load under Mono: each one is
    /// set up here as its constructor does, then used through its own API. Users are in the
    /// collection "DRCAccessGlobals".
    /// </summary>
    internal sealed class ProgramData : IDisposable
    {
        /// <summary>
        /// Broad enough to reach private, protected and static members; every reflective lookup
        /// below uses it.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// Dispose clears all three fields whether or not races and competitors were installed.
        /// </summary>
        private static readonly Type[] s_Singletons = { typeof(DRCAccessGlobals), typeof(DRCAccessRace), typeof(DRCAccessCompetitors) };
        private readonly bool m_RacesAndCompetitors;

        /// <summary>
        /// The GUID in "N" form (32 hex digits, no dashes) keeps folders of separate instances
        /// apart.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "SyreDorData" + Guid.NewGuid().ToString("N"));

        /// <summary>The Globals file, and with racesAndCompetitors the races and competitors files too.</summary>
        public ProgramData(bool racesAndCompetitors = true)
        {
            m_RacesAndCompetitors = racesAndCompetitors;
            Directory.CreateDirectory(Folder);

            DRCAccessGlobals globals = New<DRCAccessGlobals>();
            Set(typeof(DRCAccessGlobals), globals, "GlobalsDrcFileName", new CustomDataWrapper<string>(Path.Combine(Folder, "Globals"), null));
            Set(typeof(DRCAccessGlobals), globals, "GlobalsDrcFile", new MvvmExtQuantumAQFT_GLOBALS());
            // Name and file object are both in place before OpenGlobals runs on them.
            globals.OpenGlobals();
            Set(typeof(DRCAccessGlobals), globals, "CurrentMeetDrcFileName", new CustomDataWrapper<string>());
            Install(globals);
            if (!racesAndCompetitors)
            {
                return;
            }

            DRCAccessRace races = New<DRCAccessRace>();
            // races must be an instance of DRCAccessRaceTemp, so it is DRCAccessRace or one of its
            // bases; private members of a base are only found by looking them up on the base type
            // itself.
            Set(typeof(DRCAccessRaceTemp), races, "DrcFileName", new CustomDataWrapper<string>(Path.Combine(Folder, "DRCRaces.data"), null));
            Set(typeof(DRCAccessRaceTemp), races, "DrcFile", new MvvmExtQuantumAQFT_RACES());
            races.Open();
            Install(races);

            DRCAccessCompetitors competitors = New<DRCAccessCompetitors>();
            Set(typeof(DRCAccessCompetitors), competitors, "DrcFileName", new CustomDataWrapper<string>());
            Set(typeof(DRCAccessCompetitors), competitors, "DrcFile", new MvvmExtQuantumAQFT_COMPETITORS());
            // The handler is attached before the name is assigned, so setting Value on the next
            // line is what calls Open; in the other order Open would never run.
            competitors.DrcFileName.PropertyChanged += (sender, args) => { competitors.Open(); };
            competitors.DrcFileName.Value = Path.Combine(Folder, "DRCCompetitors");
            Install(competitors);
        }

        public void Dispose()
        {
            // Cleared through Instance while the m_Instance fields still point at the managers;
            // they are nulled further down.
            DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx = null;
            // The globals file is only reachable by reflection; its data is unloaded and disposed
            // here.
            var globalsFile = (MvvmExtQuantumAQFT_GLOBALS)typeof(DRCAccessGlobals).GetProperty("GlobalsDrcFile", Any).GetValue(DRCAccessGlobals.Instance);
            globalsFile.Data.UnLoad();
            globalsFile.Data.Dispose();
            // Race and competitor instances are only touched when the constructor installed them.
            if (m_RacesAndCompetitors)
            {
                DRCAccessRace.Instance.RaceContext = null;
                DRCAccessCompetitors.Instance.CompetitorsContext = null;
            }
            foreach (Type t in s_Singletons)
                t.GetField("m_Instance", Any).SetValue(null, null);
            // Recursive delete; an IOException, such as a file still in use, is swallowed so
            // cleanup does not fail the test.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }

        private static T New<T>() where T : ADrcContextManager
        {
            // Allocates without running any constructor, so the subclass constructors never run.
            T manager = (T)FormatterServices.GetUninitializedObject(typeof(T));
            // Runs the parameterless base constructor, public or not, on that same object to set
            // up what the base class sets up.
            typeof(ADrcContextManager).GetConstructor(Any, null, Type.EmptyTypes, null).Invoke(manager, null);
            return manager;
        }

        private static void Set(Type declaring, object target, string property, object value)
        {
            // The declaring type is passed in because the property may be private to a base class
            // of target's runtime type.
            declaring.GetProperty(property, Any).SetValue(target, value);
        }

        private static void Install<T>(T manager)
        {
            // typeof(T) is the manager's own type, so this writes that type's static m_Instance
            // field.
            typeof(T).GetField("m_Instance", Any).SetValue(null, manager);
        }
    }
}
