using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.ViewModel;
using SyreDor.Class;
using SyreDor.ViewModels;
using Xunit;

namespace SyreDor.Tests
{
    /// <summary>
    /// The timing view's Close / NextHeat buttons reach the time table through TestScripts.SendGenericCmd, under
    /// the name the time table registers; leaving the race screen takes it out. The time table's own handlers log
    /// through the timer window (AQDebug.TimerLogMessage -> StTimerShell, a WPF Window) and heats build a WPF
    /// CollectionView, so under Mono the handler bodies are replaced by recorders: what runs is the program's
    /// registration, its command names and its leave-view path.
    /// </summary>
    [Collection("DRCAccessGlobals")]
    public class TestScriptsTests : IDisposable
    {
        // The time table registers the schedule entries of the races file when it is made.
        private readonly ProgramData m_Data = new ProgramData();
        public void Dispose()
        {
            m_Data.Dispose();
        }

        [Fact]
        public void TimingButtonsReachTheRegisteredTimeTableUntilItLeavesTheRaceScreen()
        {
            TimeTableViewModel vm = NewTimeTable();
            var got = new List<string>();
            vm.ShortCutsCommand.ExecuteDelegate = o => got.Add("ShortCuts " + o);
            vm.ButtonsCommand.ExecuteDelegate = o => got.Add("Buttons " + o);
            try
            {
                // The strings TimingViewModel.OnButtons sends for NextHeat, OpenNextRace and Close.
                TestScripts.Instance.SendGenericCmd("TimeTableViewModel", "ShortCutsCommand:OpenNextHeat");
                TestScripts.Instance.SendGenericCmd("TimeTableViewModel", "ShortCutsCommand:OpenNextRace");
                TestScripts.Instance.SendGenericCmd("TimeTableViewModel", "ButtonsCommand:CloseHeat");
                Assert.Equal(new[] { "ShortCuts OpenNextHeat", "ShortCuts OpenNextRace", "Buttons CloseHeat" }, got);

                AQTasksAccess.Instance.AQPostMessage(DRCMsg.QuantumUIHomeEvent.ToString(), 0, 0, null, this);
                TimeAndMessageTests.Flush();
                TestScripts.Instance.SendGenericCmd("TimeTableViewModel", "ShortCutsCommand:OpenNextHeat");
                Assert.Equal(3, got.Count);
            }
            finally
            {
                vm.UnregisterMessages();
            }
        }

        /// <summary>
        /// The constructor's design-mode check reads WPF's DesignerProperties (not loadable under Mono): the view model
        /// is made by its base constructor and its own ExtendedConstructor, which is what the constructor runs outside
        /// a designer.
        /// </summary>
        private static TimeTableViewModel NewTimeTable()
        {
            var vm = (TimeTableViewModel)FormatterServices.GetUninitializedObject(typeof(TimeTableViewModel));
            typeof(ViewModelBase).GetConstructor(Type.EmptyTypes).Invoke(vm, null);
            typeof(TimeTableViewModel).GetMethod("ExtendedConstructor", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(vm, null);
            return vm;
        }
    }
}
