using DradeZa.Drc;
using System;
using System.Net.Sockets;
using System.Windows;

namespace SyreDor.Interfaces
{
    /// <summary>
    /// Export contract for data-handling systems; StopExportProcess is settable so a running export
    /// can be asked to stop.
    /// </summary>
    interface IDHExport
    {
        bool IsActive();
        /// <summary>
        /// Callers are expected to check this before calling Export.
        /// </summary>
        bool CanExportHeat();
        bool Export(ViewModels.DHExportOption op, DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCompOneHeat heat);
        /// <summary>
        /// Collected exceptions let a false result be explained after the call.
        /// </summary>
        System.Exception[] GetExceptionArray();
        bool StopExportProcess { get; set; }
    }

    /// <summary>
    /// Import contract for meets and start lists; the Can methods report capability and should be
    /// checked before the matching import call.
    /// </summary>
    interface IDHImport
    {
        bool IsActive();
        bool CanImportCompetitions();
        bool CanImportStartList();
        bool CanStopImportProcess();
        /// <summary>
        /// Returns a bool, so a stop request can report that it did not take effect.
        /// </summary>
        bool StopImportProcess();
        /// <summary>
        /// Races and rounds share one combined id string; the heat id is passed separately.
        /// </summary>
        bool ImportCompetition(DHImportOption op, string raceAndRoundId, string heatId);
        bool ImportStartList(DHImportOption op, string raceAndRoundId, string heatId);
        /// <summary>
        /// Overload taking schedule and heat objects directly instead of their string ids.
        /// </summary>
        bool ImportStartList(DHImportOption op, DradeZa.Drc.Data.QuantumAQ.MvvmExtCstScheduleOneEntry ev, DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCompOneHeat ht);
        System.Exception[] GetExceptionArray();
      }

    /// <summary>
    /// The option decides how much of the meet an import builds; ImportOneHeat needs the whole
    /// schedule.
    /// </summary>
    public enum DHImportOption
    {
            /// <summary>
            /// Import swimmers and meet information
            /// </summary>
            ImportOneMeet,
            /// <summary>
            /// Import swimmers, meet information and start list
            /// </summary>
            ImportOneMeetAndStartList,
            /// <summary>
            /// Import swimmers, meet information and setup only preliminary (empty) races 
            /// </summary>
            ImportOneMeetOnlyEmptyRaces,
            /// <summary>
            /// Import swimmers, meet information, start list and setup only preliminary (empty) races
            /// </summary>
            ImportOneMeetOnlyEmptyRacesAndStartList,
            /// <summary>
            /// Import swimmers and setup only one race, produce start list with that race
            /// </summary>
            ImportOneRace,
            /// <summary>
            /// Import swimmers, meet information, start list and setup only one preliminary or heat race. Entire schedule is required in order to find best suitable setup
            /// </summary>
            ImportOneHeat,
            ImportOneMeetCurrentTimes
    }
}
