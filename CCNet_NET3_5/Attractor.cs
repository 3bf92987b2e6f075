using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CCNet_NET3_5
{
    /// <summary>
    /// Attractor describes the state cycled by the Continuum Computer Network (CCNet).
    /// </summary>
    [Serializable]
    class Attractor
    {
        #region DEFINITIONS

        public Int32 ID;
        public Dictionary<Int32, State> AllStates;
        public List<Int32> Cycle;

        #endregion DEFINITIONS

        #region CONSTRUCTORS

        /// <summary>
        /// Initializes a new instance of the <see cref="Attractor"/> class.
        /// </summary>
        /// <param name="iID">The ID of the attractor.</param>
        public Attractor(Int32 iID)
        {
            ID = iID;
            AllStates = new Dictionary<Int32, State>();
            Cycle = new List<Int32>();
        }

        #endregion CONSTRUCTORS

        #region METHODS 

        /// <summary>
        /// Gets a string representation of the states belonging to this attractor.
        /// </summary>
        /// <param name="isCycle">
        /// a value indicating whether to include only the states that comprise the
        /// cycle of the attractor. The cycle is the states that are both periodic and
        /// non-repeating while the rest are considered transients on the path to reach
        /// the attractor.
        /// </param>
        /// <returns>String representation of this attractor list sequence.</returns>
        public string GetSequenceString(Boolean isCycle)
        {
            if (isCycle)
            {
                StringBuilder sb = new StringBuilder();
                foreach (Int32 CycleState in Cycle)
                    sb.AppendFormat("{0:X4}", this.AllStates[CycleState].ID).Append(",");
                return sb.ToString();
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                foreach (State state in this.AllStates.Values)
                    sb.AppendFormat("{0:X4}", state.ID).Append(",");
                return sb.ToString();
            }
        }

        /// <summary>
        /// Adds new states to this attractor and set the transitions and transients.
        /// </summary>
        /// <param name="NewState">State object of the new state to add.</param>
        /// <param name="PreviousState">previous state.</param>
        public void AddNewState(State NewState, Int32? PreviousState)
        {
            if (!AllStates.ContainsKey(NewState.ID))
            {
                AllStates.Add(NewState.ID, NewState);
                if (PreviousState != null)
                {
                    // The predecessor must already be stored under its ID, or the indexer throws.
                    // A state that is already present keeps its links and gets no new predecessor
                    // here.
                    AllStates[(Int32)PreviousState].NextState = NewState.ID;
                    NewState.PreviousStates.Add((Int32)PreviousState);
                }
            }
        }

        /// <summary>
        /// Merges another attractor into this one.
        /// </summary>
        /// <param name="Other">the attractor to be merged with this one.</param>
        public void Merge(Attractor Other)
        {
            foreach (KeyValuePair<Int32, State> item in Other.AllStates)
            {
                if (!this.AllStates.ContainsKey(item.Key))
                {
                    // The merged states are relabelled to this attractor's ID so that state
                    // lookups agree with the list of attractors.
                    item.Value.AttractorID = this.ID;
                    this.AllStates.Add(item.Key, item.Value);
                }
            }
            // The old cycle is cleared because the merged states may have changed it. FindCycle
            // has to run again before Cycle can be read.
            this.Cycle = new List<int>();
        }

        /// <summary>
        /// finds the cycle among the state list and sets them as "InCycle" in the
        /// BelongsInCycle property of the states.
        /// </summary>
        public void FindCycle()
        {
            Cycle = new List<int>();
            List<int> StartPositions = new List<int>();

            // collect the states without predecessors as start points
            foreach (State CurrentState in AllStates.Values)
                if (CurrentState.PreviousStates.Count == 0)
                    StartPositions.Add(CurrentState.ID);

            // if no one is found pick up the first state
            if (StartPositions.Count == 0)
                StartPositions.Add(AllStates.Values.ToList()[0].ID);

            // Only the first start point is walked. Any start point reaches the same cycle,
            // because every state in one attractor leads into a single cycle.
            int i = 0; // 1-st cycle is the main path
            {
                Dictionary<Int32, Boolean> TempPositions = new Dictionary<int, bool>();
                Int32 StartID = StartPositions[i];
                
                // first run until a repeat to isolate the stable cycle
                while (!TempPositions.ContainsKey(StartID))
                {
                    // Every state reached from the start point is marked once; the first state
                    // found already marked is the entry into the cycle, since each state has
                    // exactly one NextState.
                    TempPositions.Add(StartID, false);
                    StartID = AllStates[StartID].NextState;
                }

                Cycle.Add(StartID);
                AllStates[Cycle[Cycle.Count - 1]].BelongsInCycle = true;
            }

            // now run again to get all cycles IDs
            while (Cycle[0] != AllStates[Cycle[Cycle.Count - 1]].NextState)
            {
                Cycle.Add(AllStates[Cycle[Cycle.Count - 1]].NextState);
                AllStates[Cycle[Cycle.Count - 1]].BelongsInCycle = true;
            }
        }

        #endregion METHODS 
    }
}
