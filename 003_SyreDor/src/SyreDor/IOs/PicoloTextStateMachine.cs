/*
 * Drives a display sequence through a fixed table of states and commands. The constructor builds a
 * dictionary keyed by (state, command) pairs. GetNext looks up the pair for CurrentState, and
 * MoveNext stores the result. A pair missing from the table resets CurrentState to Inactive and
 * throws, so callers must catch the exception and carry on from Inactive.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreDor.IOs
{
    public class PicoloTextStateMachine
    {
        // Stores the current state of our state machine
        public PicoloTextState CurrentState { get; set; }

        /// <summary>
        /// Keys compare by value through StateTransition's overrides; a duplicate pair in the
        /// initializer would throw ArgumentException when the machine is constructed.
        /// </summary>
        private Dictionary<StateTransition, PicoloTextState> transitions;

        public SyreDor.IOsParams.IOSCB_CalypsoParams Param { get; set; }

        public void Command(PicoloTextCommand cmd)
        {
        }

        public PicoloTextStateMachine()
        {
            // The machine starts Inactive, where ShowTitle is the only accepted command.
            CurrentState = PicoloTextState.Inactive;

            // Create and populate our table of state transitions
            transitions = new Dictionary<StateTransition, PicoloTextState>
            {
                //The command to move from//The command is                                         //Causes a move to
                { new StateTransition(PicoloTextState.Inactive , PicoloTextCommand.ShowTitle ),   PicoloTextState.Title},
           
                { new StateTransition(PicoloTextState.Title    , PicoloTextCommand.Stop      ),   PicoloTextState.Inactive},             
                { new StateTransition(PicoloTextState.Title    , PicoloTextCommand.ShowStart ),   PicoloTextState.StartList},   
                                            
                                            
                { new StateTransition(PicoloTextState.StartList, PicoloTextCommand.Stop      ),   PicoloTextState.Inactive},                
                { new StateTransition(PicoloTextState.StartList, PicoloTextCommand.WaitStart ),   PicoloTextState.InRace},
                { new StateTransition(PicoloTextState.StartList, PicoloTextCommand.WaitFinish), PicoloTextState.InRace},

                { new StateTransition(PicoloTextState.InRace,    PicoloTextCommand.Stop      ),   PicoloTextState.Inactive},
                { new StateTransition(PicoloTextState.InRace    ,PicoloTextCommand.ShowResultsNum),PicoloTextState.ResultNum},

                { new StateTransition(PicoloTextState.ResultNum,PicoloTextCommand.Stop          ),PicoloTextState.Inactive},
                { new StateTransition(PicoloTextState.ResultNum,PicoloTextCommand.ShowResultsText),PicoloTextState.ResultText},
                { new StateTransition(PicoloTextState.ResultNum,PicoloTextCommand.ShowResultsNum),PicoloTextState.ResultNum},

                { new StateTransition(PicoloTextState.ResultText,PicoloTextCommand.Stop          ),PicoloTextState.Inactive},
                { new StateTransition(PicoloTextState.ResultText,PicoloTextCommand.ShowResultsNum),PicoloTextState.ResultNum},
                { new StateTransition(PicoloTextState.ResultText,PicoloTextCommand.ShowResultsText),PicoloTextState.ResultText},

        };
        }

        /// <summary>
        /// Leaves CurrentState unchanged on success; e.g. StartList with WaitFinish just returns
        /// InRace. On a missing pair, such as Inactive with ShowResultsNum, it sets Inactive and
        /// throws "Invalid transition: Inactive -&gt; ShowResultsNum".
        /// </summary>
        public PicoloTextState GetNext(PicoloTextCommand command)
        {

            var transition = new StateTransition(CurrentState, command);
            PicoloTextState nextState;
            if (!transitions.TryGetValue(transition, out nextState))
            {
                // The old state is kept so the message names where the machine was before the
                // reset.
                var currentState = CurrentState;
                CurrentState = PicoloTextState.Inactive;
                throw new Exception("Invalid transition: " + currentState + " -> " + command);
            }
            return nextState;
        }


        public PicoloTextState MoveNext(PicoloTextCommand command)
        {
            CurrentState = GetNext(command);
            return CurrentState;
        }


        /// <summary>
        /// Lookup key; the fresh instance built in GetNext finds a table entry only because Equals
        /// and GetHashCode compare both fields rather than references.
        /// </summary>
        private class StateTransition
        {
            readonly PicoloTextState CurrentState;
            readonly PicoloTextCommand Command;

            public StateTransition(PicoloTextState currentState, PicoloTextCommand command)
            {
                CurrentState = currentState;
                Command = command;
            }

            public override int GetHashCode()
            {
                // Derived from both fields, so two keys with the same state and command hash
                // alike, as Dictionary needs for keys that Equals treats as equal.
                return 17 + 31 * CurrentState.GetHashCode() + 31 * Command.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                StateTransition other = obj as StateTransition;
                return other != null && this.CurrentState == other.CurrentState && this.Command == other.Command;
            }
        }


    }


}
