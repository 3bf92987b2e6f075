/*
 * Groups network states that drain into the same loop. States are added as a trajectory is walked
 * and linked to their successor, and states from groups that ran into this one are absorbed; the
 * closed loop is then extracted. AddNewState and Merge fill AllStates, and FindCycle must run only
 * after every state and its NextState link is set, since it follows those links. The State objects
 * are the same instances held in the network's state table, so writes to NextState,
 * PreviousStates, AttractorID and BelongsInCycle here show up there too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CCNet
{
    [Serializable]
    class Attractor
    {
        /// <summary>
        /// Position of this attractor in the network's attractor list; Merge stamps it onto every
        /// state it takes over.
        /// </summary>
        public int ID;
        /// <summary>
        /// Keyed by the state's ID, which is the bit pattern of excited nodes.
        /// </summary>
        public Dictionary<int, State> AllStates;
        /// <summary>
        /// State IDs of the loop in stepping order; empty until FindCycle runs, and cleared again
        /// by Merge.
        /// </summary>
        public List<int> Cycle; //If len(Cycle) == 1: fixed point

        public Attractor(int iID)
        {
            ID = iID;
            AllStates = new Dictionary<int, State>();
            Cycle = new List<int>();
        }

        /// <summary>
        /// Each state is written as four hex digits plus a comma, with the trailing comma kept; the
        /// cycle [3, 12] gives "0003,000C,". When isCycle is false, states come out in dictionary
        /// enumeration order, not in stepping order.
        /// </summary>
        public string GetSequenceString(bool isCycle)
        {
            if (isCycle)
            {
                StringBuilder CycleString = new StringBuilder();
                foreach (int State in Cycle)
                {
                    CycleString.AppendFormat("{0:X4}", AllStates[State].ID).Append(",");
                }
                return CycleString.ToString();
            }
            else
            {
                StringBuilder CycleString = new StringBuilder();
                foreach (State State in AllStates.Values)
                {
                    CycleString.AppendFormat("{0:X4}", State.ID).Append(",");
                }
                return CycleString.ToString();
            }
        }

        /// <summary>
        /// A state already present is ignored and keeps its old links. A given PreviousState must
        /// already be in AllStates, or the lookup throws; it then gets a forward link, and the new
        /// state gets a backward one.
        /// </summary>
        public void AddNewState(State NewState, int? PreviousState)
        {
            if (!AllStates.ContainsKey(NewState.ID))
            {
                AllStates.Add(NewState.ID, NewState);

                //add invormation to the previous state
                if (PreviousState != null)
                {
                    AllStates[(int)PreviousState].NextState = NewState.ID;
                    NewState.PreviousStates.Add((int)PreviousState);
                }
            }
        }

        /// <summary>
        /// Only states not yet present are taken over, and they are relabelled with this ID.
        /// Because the State objects are shared, the other attractor sees the new labels too. Cycle
        /// is cleared, so FindCycle must run again.
        /// </summary>
        public void Merge(Attractor Other)
        {
            //start merge
            foreach (KeyValuePair<int, State> State in Other.AllStates)
            {
                if (!AllStates.ContainsKey(State.Key))
                {
                    State.Value.AttractorID = ID;
                    AllStates.Add(State.Key, State.Value);
                }
            }

            Cycle = new List<int>();
        }

        /// <summary>
        /// Walking starts from a trajectory's first state, which has no predecessor, because
        /// following NextState from there must run into the loop. The for loop ends at its first
        /// pass, so only CycleStates[0] is walked.
        /// </summary>
        public void FindCycle()
        {
            Cycle = new List<int>();

            //start from the states without previous
            List<int> CycleStates = new List<int>();

            foreach (State CurrState in AllStates.Values)
            {
                if (CurrState.PreviousStates.Count == 0)
                {
                    CycleStates.Add(CurrState.ID);
                }
            }

            if (CycleStates.Count == 0)
            {
                // Every state has a predecessor, so the group is the loop itself and any state
                // will do; this needs at least one state.
                CycleStates.Add(AllStates.Values.ToList<State>()[0].ID);
            }
            //if there are no 0 state, it's the only cycle

            for (int CurrCycleState = 0; CurrCycleState < CycleStates.Count; CurrCycleState++)
            {
                Dictionary<int, bool> Sequence = new Dictionary<int, bool>();
                int CurrState = CycleStates[CurrCycleState];

                // Sequence is only a visited set. For 5→7→2→7, it visits 5, 7 and 2, then hits 7
                // again, so CurrState = 7 lies on the loop.
                while (!Sequence.ContainsKey(CurrState))
                {
                    Sequence.Add(CurrState, false);
                    CurrState = AllStates[CurrState].NextState;
                }                
                Cycle.Add(CurrState);
                AllStates[Cycle[Cycle.Count - 1]].BelongsInCycle = true;

                // The loop is closed by appending successors until the next one would be Cycle[0].
                // For a fixed point 7→7 the body never runs, and Cycle = [7].
                while (Cycle[0] != AllStates[Cycle[Cycle.Count - 1]].NextState)
                {
                    Cycle.Add(AllStates[Cycle[Cycle.Count - 1]].NextState);
                    AllStates[Cycle[Cycle.Count - 1]].BelongsInCycle = true;
                }
                break;
            }
        }
    }
}
