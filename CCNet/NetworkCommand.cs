/*
 * Represents one move on a CCNetwork as a command type plus up to three integer arguments.
 * ToString turns it into a readable description, and ExecuteMe applies it to a network and then
 * recomputes the network's derived data. Arguments left out default to -1.
 */
namespace CCNet
{
    public class NetworkCommand
    {
        public enum CommandTypes
        {
            /* Add a New Node, ValueA > 0 is passed on to the network */
            AddNode  	= 0,
            /* Remove Node ID    */
            RemoveNode  = 1,
            /* Add New Edge From ID - 1 TO ID - 2 */
            AddEdge  	= 2,
            /* remove the Edge By ID            */
            RemoveEdge  = 3,
            /* Reroute Edge "ValueA" to new Connection To : Node "ValueB" to Node "ValueC" */
            RerouteEdge = 4,
            /* ValueA = Node ID to changed. ValueB = Node NewThreshold */
            SetThreshold= 5,
            /* ValueA = Edge to change, ValueB = +1/-1 = New state for excitatory */
            SetExcitatory=6,
            /// <summary>
            /// SkipTurn changes nothing in the network, and ExecuteMe reports it as successful.
            /// </summary>
            SkipTurn    = 7
        }
        private int ValueA;
        private int ValueB;
        private int ValueC;
        private CommandTypes CommandType;
        /// <summary>
        /// Arguments left out stay -1. AddNode reads ValueA, and AddEdge reads ValueC, as true only
        /// when above 0, so a left-out argument means false.
        /// </summary>
        public NetworkCommand(CommandTypes iCommandType, int iValueA = -1, int iValueB = -1, int iValueC = -1)
        {
            ValueA = iValueA; ValueB = iValueB; ValueC = iValueC; CommandType = iCommandType;
        }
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
        public bool ExecuteMe(CCNetwork CurrNetwork)
        {
            // Returns whether the network call reported success; an unrecognized type returns
            // false.
            bool Ret = false;
            switch (CommandType)
            {
                case CommandTypes.AddNode:
                    Ret = CurrNetwork.AddNode(ValueA > 0);
                    break;
                case CommandTypes.RemoveNode:
                    Ret = CurrNetwork.RemoveNode(ValueA);
                    break;
                case CommandTypes.AddEdge:
                    Ret = CurrNetwork.AddEdge(ValueA, ValueB, ValueC>0);
                    break;
                case CommandTypes.RemoveEdge:
                    Ret = CurrNetwork.RemoveEdge(ValueA);
                    break;
                case CommandTypes.RerouteEdge:
                    Ret = CurrNetwork.ReconnectEdge(ValueA, ValueB, ValueC);
                    break;
                case CommandTypes.SetThreshold:
                    Ret = CurrNetwork.SetNodeThreshold(ValueA, ValueB);
                    break;
                case CommandTypes.SetExcitatory:
                    Ret = CurrNetwork.SetEdgeExcitatory(ValueA, ValueB > 0);
                    break;
                case CommandTypes.SkipTurn:
                    Ret = true;
                    break;
                default:
                    Ret = false;
                    break;
            }
            // Runs after every command, including failed ones and skips, so attractor checking and
            // position calculation happen each turn whatever the result.
            CurrNetwork.CheckAttractorsExistence(true);
            CurrNetwork.CalculatePositions();
            return Ret;
        }
    }
}
