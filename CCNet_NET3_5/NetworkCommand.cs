/*
 * Holds one edit to a network as a command type plus up to three integer arguments, and can
 * describe itself as text or apply itself to a CCNetwork. ExecuteMe routes the arguments to the
 * matching network method by command type. After any command, even a failed one or a skip, it
 * re-checks attractors and recalculates positions.
 */
namespace CCNet_NET3_5
{
    public class NetworkCommand
    {
        int ValueA;
        int ValueB;
        int ValueC;
        CommandTypes CommandType;

        /// <summary>
        /// Unused arguments default to -1, which reads as false wherever a value is tested with
        /// &gt; 0.
        /// </summary>
        public NetworkCommand(CommandTypes iCommandType, int iValueA = -1, int iValueB = -1, int iValueC = -1)
        {
            ValueA = iValueA;
            ValueB = iValueB;
            ValueC = iValueC;
            CommandType = iCommandType;
        }

        /// <summary>
        /// ValueA is a node ID for RemoveNode and SetThreshold and an edge ID for the edge
        /// commands. ValueB and ValueC are endpoints or the new value.
        /// </summary>
        public override string ToString()
        {
            switch (CommandType)
            {
                case CommandTypes.AddNode:
                    return "Adding a New Node.";
                case CommandTypes.RemoveNode:
                    return "Removing Node (" + ValueA + ").";
                case CommandTypes.AddEdge:
                    return "Adding a New Edge (" + ValueA + ", " + ValueB + ").";
                case CommandTypes.RemoveEdge:
                    return "Removing Edge (" + ValueA + ").";
                case CommandTypes.RerouteEdge:
                    return "Rerouting Edge (" + ValueA + ") to (" + ValueB + ", " + ValueC + ").";
                case CommandTypes.SetThreshold:
                    return "Setting Threshold Of Node (" + ValueA + ") to : " + ValueB + ".";
                case CommandTypes.SetExcitatory:
                    return "Setting Edge (" + ValueA + ") to : " + (ValueB > 0 ? "Excitatory." : "Inhibitory.");
                case CommandTypes.SkipTurn:
                    return "Skipping Turn.";
                default:
                    return "Not a Recognized command type. This is a Bug...";
            }
        }

        public CommandTypes GetCommandType()
        {
            return CommandType;
        }

        /// <summary>
        /// Returns the network method's success flag. SkipTurn always succeeds and an unknown type
        /// always fails. AddNode uses ValueA &gt; 0, AddEdge uses ValueC &gt; 0 and SetExcitatory
        /// uses ValueB &gt; 0 as their flags.
        /// </summary>
        public bool ExecuteMe(CCNetwork CurrNetwork)
        {
            bool Result = false;
            switch (CommandType)
            {
                case CommandTypes.AddNode:
                    Result = CurrNetwork.AddNode(ValueA > 0);
                    break;
                case CommandTypes.RemoveNode:
                    Result = CurrNetwork.RemoveNode(ValueA);
                    break;
                case CommandTypes.AddEdge:
                    Result = CurrNetwork.AddEdge(ValueA, ValueB, ValueC > 0);
                    break;
                case CommandTypes.RemoveEdge:
                    Result = CurrNetwork.RemoveEdge(ValueA);
                    break;
                case CommandTypes.RerouteEdge:
                    Result = CurrNetwork.ReconnectEdge(ValueA, ValueB, ValueC);
                    break;
                case CommandTypes.SetThreshold:
                    Result = CurrNetwork.SetNodeThreshold(ValueA, ValueB);
                    break;
                case CommandTypes.SetExcitatory:
                    Result = CurrNetwork.SetEdgeExcitatory(ValueA, ValueB > 0);
                    break;
                case CommandTypes.SkipTurn:
                    Result = true;
                    break;
                default:
                    Result = false;
                    break;
            }

            // Runs even when the command returned false, so attractor data and layout are
            // refreshed after every call.
            CurrNetwork.CheckAttractorsExistence(true);
            CurrNetwork.CalculatePositions();
            return Result;
        }

        #region CommandTypes
        public enum CommandTypes
        {
            AddNode,
            RemoveNode,
            AddEdge,
            RemoveEdge,
            RerouteEdge,
            SetThreshold,
            SetExcitatory,
            SkipTurn
        }
        #endregion
    }
}
