/*
 * Keeps Unity node and edge objects in step with a CCNetwork model, so that every player or AI
 * edit changes the model and the scene together. Index i in AllNodeObjects, NodesParams, the
 * model's node list and the i-th child of NodeParent all refer to the same node, and edges follow
 * the same rule. Most edit methods record their endpoints, update the lists and visuals, run a
 * NetworkCommand on MyCCNetwork, report its text to GuiMainCtrl.NetworkModified and refresh
 * tooltips. When AIMove is nonzero, an edit also resets GameController.AISkipedCnt and locks the
 * editable flags of the items it touched. Start must run before ConstructNetwork or any edit,
 * because it creates the lists and fetches the sibling components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CCNet;
using UnityEngine.UI;

/// <summary>
/// Must sit on the same GameObject as GlobalUtilities, GameController and GuiMainCtrl, because
/// Start fetches them with GetComponent.
/// </summary>
public class NetworkController : MonoBehaviour {

    /// <summary>
    /// Filled in Start and used to play sounds, show warnings, report edits to the GUI and reset
    /// the AI skip counter.
    /// </summary>
    GlobalUtilities GlobalUtilitiesScript;
    GuiMainCtrl GuiMainScript;
    GameController GameControllerScript;
    Sounds SoundsScript;


    /// <summary>
    /// Found in Start through a fixed child-index path under MainCanvas, so reordering that
    /// hierarchy breaks it. Its ButtonController state picks the tooltip mode in SetTooltips.
    /// </summary>
    GameObject TooltipsButton;
    public GameObject NodePrefab;
    public GameObject NodeParent;
    public GameObject EdgePrefab;
    public GameObject EdgeParent;
    public GameObject PlanePrefab;
    public GameObject PlaneParent;

    /// <summary>
    /// Edge being dragged out by the player. It is null when no drag is in progress or after
    /// KeepTempEdge has adopted it as a real edge.
    /// </summary>
    GameObject TempEdge;

    /// <summary>
    /// Index i must match node or edge i in MyCCNetwork, and the i-th child of NodeParent or
    /// EdgeParent, because the code mixes all three lookups.
    /// </summary>
    List<GameObject> AllNodeObjects;
    List<GameObject> AllEdgeObjects;

    /// <summary>
    /// Per-node flags: [0] existence editable, [1] threshold editable. Per-edge flags: [0]
    /// existence, [1] rerouting, [2] excitation, matching the SetEditable calls in AddNode and
    /// AddEdge.
    /// </summary>
    public List<bool[]> NodesParams;
    public List<bool[]> EdgesParams;

    /// <summary>
    /// Scales the positions read from MyCCNetwork.GetPosition into scene space. For example, (0.2,
    /// -1, 0) with Radius 5 becomes (1, -5, 0).
    /// </summary>
    public float Radius = 5.0f;

    public CCNetwork MyCCNetwork;
    /// <summary>
    /// Read only by FindAllCycles, which checks both [a,b] and [b,a], so links count in either
    /// direction.
    /// </summary>
    bool[,] AdjacencyMatrix;

    /// <summary>
    /// Depth-first walk that collects cycles into Cycles. Each call appends CurrNode to its own
    /// copy of the path. A neighbour already on the path closes a cycle, which is the slice from
    /// that neighbour to CurrNode. Any other neighbour is explored with a fresh copy, so sibling
    /// branches never see each other's nodes. Because links count both ways, the node just left
    /// also qualifies and yields two-node slices. For example, path [0,1,2] at node 2 yields [1,2]
    /// through node 1 and [0,1,2] through node 0. The same cycle can be found again in another
    /// rotation or direction.
    /// </summary>
    void FindAllCycles(List<int> CurrentCycleVisited, List<List<int>> Cycles, int CurrNode) {
        CurrentCycleVisited.Add(CurrNode);
        for (int cnt = 0; cnt < AllNodeObjects.Count; cnt++) {
            if (AdjacencyMatrix[CurrNode, cnt] || AdjacencyMatrix[cnt, CurrNode]) {
                if (CurrentCycleVisited.Contains(cnt)) {
                    int start = CurrentCycleVisited.IndexOf(cnt);
                    // CurrNode was just appended and is never on the path twice, so end is always
                    // the last index.
                    int end = CurrentCycleVisited.IndexOf(CurrNode);
                    Cycles.Add(CurrentCycleVisited.GetRange(start, end - start + 1));
                } else {
                    FindAllCycles(new List<int>(CurrentCycleVisited), Cycles, cnt);
                }
            }
        }
    }


    // Start is called before the first frame update
    void Start() {
        // Fixed child indices: this breaks if the MainCanvas layout changes.
        TooltipsButton = GameObject.Find("MainCanvas").transform.GetChild(1).GetChild(0).GetChild(3).gameObject;
        SoundsScript = GameObject.Find("Main Camera").GetComponent<Sounds>();
        GlobalUtilitiesScript = GetComponent<GlobalUtilities>();
        GameControllerScript = GetComponent<GameController>();
        GuiMainScript = GetComponent<GuiMainCtrl>();
        AllNodeObjects = new List<GameObject>();
        AllEdgeObjects = new List<GameObject>();
        NodesParams = new List<bool[]>();
        EdgesParams = new List<bool[]>();
        // Empty network so that queries have a target before the first ConstructNetwork call.
        MyCCNetwork = new CCNetwork(0, 0, new System.Random(), CCNetwork.NetType.FirstKind);
    }

    /// <summary>
    /// Rebuilds the whole scene for a level. It destroys the old objects, takes the network
    /// returned by CloneMe and the level's per-item flags, then rebuilds visuals with
    /// AddNode(false, ...) and AddEdge, which add no model commands because the model already holds
    /// these items.
    /// </summary>
    public void ConstructNetwork(CCNet.LevelsPack.LevelParams iLevelParams) {

        foreach (GameObject OldNode in AllNodeObjects) {
            Destroy(OldNode);
        }
        foreach (GameObject OldEdge in AllEdgeObjects) {
            Destroy(OldEdge);
        }
        AllNodeObjects = new List<GameObject>();
        AllEdgeObjects = new List<GameObject>();

        // Later edits change this object, not iLevelParams.NetPointer itself.
        MyCCNetwork = iLevelParams.NetPointer.CloneMe();
        NodesParams = iLevelParams.GetNodesParamCopy();
        EdgesParams = iLevelParams.GetEdgesParamCopy();

        // Nodes must exist before edges, because AddEdge reads the endpoint NodeController
        // positions.
        for (int cnt = 0; cnt < MyCCNetwork.GetNodesCount(); cnt++) {
            AddNode(false, false, MyCCNetwork.GetNodeThreshold(cnt), NodesParams[cnt]);
        }

        for (int cnt = 0; cnt < MyCCNetwork.GetEdgesCount(); cnt++) {
            AddEdge(MyCCNetwork.GetEdgeInConnection(cnt), MyCCNetwork.GetEdgeOutConnection(cnt), MyCCNetwork.IsEdgeExcitatory(cnt), EdgesParams[cnt]);
        }


        MyCCNetwork.CalculatePositions();
    }


    /// <summary>
    /// Adds one node visual and returns the model's node count. With Construct true it is a player
    /// action: the AddNode command must succeed first, and ForceOver8 is passed as 1 or -1. With
    /// Construct false the node already exists in the model, and NodeParams (at least two entries)
    /// sets its editability.
    /// </summary>
    public int AddNode(bool Construct, bool ForceOver8 = false, int Threshold = 0, bool[] NodeParams = null, bool SpherePosition = true) {
        CCNet.NetworkCommand CurrCommand = new NetworkCommand(NetworkCommand.CommandTypes.AddNode, ForceOver8 ? 1 : -1, -1, -1);

        // Short-circuiting means ExecuteMe runs only when Construct is true. With Construct false
        // the block always runs.
        if (Construct && CurrCommand.ExecuteMe(MyCCNetwork) || !Construct) {
            AllNodeObjects.Add(Instantiate(NodePrefab, NodeParent.transform));
            AllNodeObjects[AllNodeObjects.Count - 1].name = "N_" + (AllNodeObjects.Count - 1);
            AllNodeObjects[AllNodeObjects.Count - 1].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            AllNodeObjects[AllNodeObjects.Count - 1].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            // The model may move every node when one is added, so all nodes are repositioned, not
            // only the new one.
            if (SpherePosition) {
                for (int cnt = 0; cnt < AllNodeObjects.Count; cnt++) {
                    AllNodeObjects[cnt].GetComponent<NodeController>().Position = new Vector3(MyCCNetwork.GetPosition(cnt)[0] * Radius, MyCCNetwork.GetPosition(cnt)[1] * Radius, MyCCNetwork.GetPosition(cnt)[2] * Radius);
                }
            }

            // Re-aims every edge from its in-node to its out-node after the node moves, using
            // NodeParent children by model index.
            for (int cnt = 0; cnt < AllEdgeObjects.Count; cnt++) {
                Vector3 InNodePos = NodeParent.transform.GetChild(MyCCNetwork.GetEdgeInConnection(cnt)).GetComponent<NodeController>().Position;
                Vector3 OutNodePos = NodeParent.transform.GetChild(MyCCNetwork.GetEdgeOutConnection(cnt)).GetComponent<NodeController>().Position;
                AllEdgeObjects[cnt].GetComponent<EdgeController>().SetPositionNDirection(InNodePos, OutNodePos - InNodePos);
            }

            // StartMe runs before the editable and tooltip setup below.
            AllNodeObjects[AllNodeObjects.Count - 1].GetComponent<NodeController>().StartMe();

            if (Construct) {
                SoundsScript.PlaySoundEffect(Sounds.SoundType.ObjectAddedVariableModified);
                GuiMainScript.NetworkModified(CurrCommand.ToString(), true);
                // Nodes the player adds get existence locked and threshold editable. NodeParams is
                // not read on this path.
                NodesParams.Add(new bool[2] { false, true });
            } else {
                AllNodeObjects[AllNodeObjects.Count - 1].GetComponent<NodeController>().SetEditable(NodeController.EditableType.Existence, NodeParams[0]);
                AllNodeObjects[AllNodeObjects.Count - 1].GetComponent<NodeController>().SetEditable(NodeController.EditableType.Threshold, NodeParams[1]);
            }


            AllNodeObjects[AllNodeObjects.Count - 1].GetComponent<NodeController>().SetTooltipText(AllNodeObjects.Count - 1);
            AllNodeObjects[AllNodeObjects.Count - 1].GetComponent<NodeController>().SetBucketThreshold(Threshold);
            // Refreshes the tooltips so the new node follows the current tooltip mode.
            SetTooltips(false);
        } else {
            SoundsScript.PlaySoundEffect(Sounds.SoundType.ObjectFailedToBeAdded);
            // Reached only when Construct is true and the command failed. The message names the
            // 8-node limit.
            GlobalUtilitiesScript.MySystemInfo.Set("Cannot have more than 8 nodes.", GlobalUtilities.Severities.Warning, true, true);
        }
        return MyCCNetwork.GetNodesCount();
    }


    /// <summary>
    /// Deletes a node and every edge on its in and out ports, then returns the new node count. The
    /// edge indices come from the model before the RemoveNode command runs, so the lists are
    /// trimmed first while those indices still refer to the right items.
    /// </summary>
    public int RemoveNode(int NodeIdx) {
            List<int> NodeEdges = MyCCNetwork.GetNodeInPort(NodeIdx);
            NodeEdges.AddRange(MyCCNetwork.GetNodeOutPort(NodeIdx));
            NodeEdges.Sort();
            // Removes from the highest index down so RemoveAt does not shift indices still
            // waiting. For edges [1,4], edge 4 goes first, then edge 1.
            for (int cnt = NodeEdges.Count - 1; cnt >= 0; cnt--) {
                Destroy(EdgeParent.transform.GetChild(NodeEdges[cnt]).gameObject);
                AllEdgeObjects.RemoveAt(NodeEdges[cnt]);
                EdgesParams.RemoveAt(NodeEdges[cnt]);
            }
            // Renames the edges so that E_i matches the shifted indices.
            for (int cnt = 0; cnt < AllEdgeObjects.Count; cnt++) {
                AllEdgeObjects[cnt].name = "E_" + cnt;
            }


            Destroy(NodeParent.transform.GetChild(NodeIdx).gameObject);
            AllNodeObjects.RemoveAt(NodeIdx);
            NodesParams.RemoveAt(NodeIdx);
            for (int cnt = 0; cnt < AllNodeObjects.Count; cnt++) {
                AllNodeObjects[cnt].name = "N_" + cnt;
            }
            CCNet.NetworkCommand CurrCommand = new NetworkCommand(NetworkCommand.CommandTypes.RemoveNode, NodeIdx, -1, -1);
            CurrCommand.ExecuteMe(MyCCNetwork);
            // Clears the GUI selection, since the node indices have just shifted.
            GuiMainScript.NodeIndxSelected = -1;
            GuiMainScript.NetworkModified(CurrCommand.ToString(), true);
            SetTooltips(false);
        return MyCCNetwork.GetNodesCount();
    }


    /// <summary>
    /// Builds the visual for an edge that already exists in the model. No command runs here, and
    /// EdgeParams needs three flags. The edge is drawn from FromNodeIdx's position toward
    /// ToNodeIdx. The return value is the model's edge count.
    /// </summary>
    public int AddEdge(int FromNodeIdx, int ToNodeIdx, bool Excitatory, bool[] EdgeParams) {

            Vector3 ToPos = AllNodeObjects[ToNodeIdx].transform.GetComponent<NodeController>().Position;            
            Vector3 Direction = ToPos - AllNodeObjects[FromNodeIdx].transform.GetComponent<NodeController>().Position;
            Vector3 FromPos = AllNodeObjects[FromNodeIdx].transform.GetComponent<NodeController>().Position;

            AllEdgeObjects.Add(Instantiate(EdgePrefab, EdgeParent.transform));
            AllEdgeObjects[AllEdgeObjects.Count - 1].name = "E_" + (AllEdgeObjects.Count - 1);
            AllEdgeObjects[AllEdgeObjects.Count - 1].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            AllEdgeObjects[AllEdgeObjects.Count - 1].transform.localScale = new Vector3(0.8f, 1.0f, 0.8f);
            AllEdgeObjects[AllEdgeObjects.Count - 1].GetComponent<Animator>().enabled = true;
            AllEdgeObjects[AllEdgeObjects.Count - 1].GetComponent<EdgeController>().SetPositionNDirection(FromPos, Direction);
            AllEdgeObjects[AllEdgeObjects.Count - 1].GetComponent<EdgeController>().StartMe();
            AllEdgeObjects[AllEdgeObjects.Count - 1].GetComponent<EdgeController>().SetEditable(EdgeController.EditableType.Existence, EdgeParams[0]);
            AllEdgeObjects[AllEdgeObjects.Count - 1].GetComponent<EdgeController>().SetEditable(EdgeController.EditableType.Rerouting, EdgeParams[1]);
            AllEdgeObjects[AllEdgeObjects.Count - 1].GetComponent<EdgeController>().SetEditable(EdgeController.EditableType.Excitation, EdgeParams[2]);
            AllEdgeObjects[AllEdgeObjects.Count - 1].GetComponent<EdgeController>().SetExcitation(Excitatory);
            AllEdgeObjects[AllEdgeObjects.Count - 1].GetComponent<EdgeController>().SetTooltipText(AllEdgeObjects.Count - 1);
            // A To→From edge in the model makes this a two-way pair. The partner's visual is
            // updated only if it is already built. During construction, if edge 3 reverses edge 5,
            // edge 3 becomes OneWay first. When edge 5 is built it becomes OneWay and switches
            // edge 3 to OtherWay.
            int ReverseEdge = MyCCNetwork.GetEdgeID(ToNodeIdx, FromNodeIdx);
            if (ReverseEdge != -1) {
                AllEdgeObjects[AllEdgeObjects.Count - 1].GetComponent<EdgeController>().Alone = EdgeController.AloneTypes.OneWay;
                if (ReverseEdge < AllEdgeObjects.Count) {
                    AllEdgeObjects[ReverseEdge].GetComponent<EdgeController>().Alone = EdgeController.AloneTypes.OtherWay;
                }
            }
        return MyCCNetwork.GetEdgesCount();
    }


    /// <summary>
    /// Deletes an edge and returns the new edge count. Endpoint lookups and the reverse-partner
    /// check read EdgeIdx from the model before ExecuteMe, because afterwards that index names a
    /// different edge or none.
    /// </summary>
    public int RemoveEdge(int EdgeIdx, int AIMove) {

            int ReverseEdge = MyCCNetwork.GetEdgeID(MyCCNetwork.GetEdgeOutConnection(EdgeIdx), MyCCNetwork.GetEdgeInConnection(EdgeIdx));
            if (ReverseEdge != -1) {
                // The surviving partner is drawn alone again and replays its attach animation.
                AllEdgeObjects[ReverseEdge].GetComponent<EdgeController>().Alone = EdgeController.AloneTypes.True;
                AllEdgeObjects[ReverseEdge].GetComponent<Animator>().Play("EdgeAttach");
            }

            CCNet.NetworkCommand CurrCommand = new NetworkCommand(NetworkCommand.CommandTypes.RemoveEdge, EdgeIdx, -1, -1);

            // An AI removal locks both endpoint nodes. Their NodesParams entries lose both flags,
            // while only the threshold lock is pushed to the NodeController.
            if (AIMove != 0) {
                GameControllerScript.AISkipedCnt = 0;
                NodesParams[MyCCNetwork.GetEdgeInConnection(EdgeIdx)] = new bool[2] { false, false };
                NodesParams[MyCCNetwork.GetEdgeOutConnection(EdgeIdx)] = new bool[2] { false, false };
                AllNodeObjects[MyCCNetwork.GetEdgeInConnection(EdgeIdx)].GetComponent<NodeController>().SetEditable(NodeController.EditableType.Threshold, false);
                AllNodeObjects[MyCCNetwork.GetEdgeOutConnection(EdgeIdx)].GetComponent<NodeController>().SetEditable(NodeController.EditableType.Threshold, false);

            }
            EdgesParams.RemoveAt(EdgeIdx);
            CurrCommand.ExecuteMe(MyCCNetwork);
            Destroy(EdgeParent.transform.GetChild(EdgeIdx).gameObject);
            AllEdgeObjects.RemoveAt(EdgeIdx);
            // Renames the edges so that E_i matches the shifted indices.
            for (int cnt = 0; cnt < AllEdgeObjects.Count; cnt++) {
                AllEdgeObjects[cnt].name = "E_" + cnt;
            }

            GuiMainScript.EdgeIndxSelected = -1;
            GuiMainScript.NetworkModified(CurrCommand.ToString(), true, AIMove);
            SetTooltips(false);
        return MyCCNetwork.GetEdgesCount();
    }


    /// <summary>
    /// Always updates the displayed bucket threshold. With ApplyToCCNet false the model is
    /// untouched, and NodeHasBeenClicked later restores the model's value. With it true, a
    /// SetThreshold command is applied and reported.
    /// </summary>
    public void SetNodeThreshold(int NodeID, int NewThreshold, bool ApplyToCCNet, int AIMove) {
        AllNodeObjects[NodeID].GetComponent<NodeController>().SetBucketThreshold(NewThreshold);

        if (ApplyToCCNet) {
            // An AI threshold change locks the node's threshold and all three flags of every edge
            // entering or leaving it.
            if (AIMove != 0) {
                GameControllerScript.AISkipedCnt = 0;
                NodesParams[NodeID][1] = false;
                AllNodeObjects[NodeID].GetComponent<NodeController>().SetEditable(NodeController.EditableType.Threshold, false);

                List<int> In = MyCCNetwork.GetNodeInPort(NodeID);
                List<int> Out = MyCCNetwork.GetNodeOutPort(NodeID);
                for (int cnt = 0; cnt < In.Count; cnt++) {
                    EdgesParams[In[cnt]] = new bool[3] { false, false, false };
                    AllEdgeObjects[In[cnt]].GetComponent<EdgeController>().SetEditable(EdgeController.EditableType.Excitation, false);
                    AllEdgeObjects[In[cnt]].GetComponent<EdgeController>().SetEditable(EdgeController.EditableType.Existence, false);
                    AllEdgeObjects[In[cnt]].GetComponent<EdgeController>().SetEditable(EdgeController.EditableType.Rerouting, false);
                }
                for (int cnt = 0; cnt < Out.Count; cnt++) {
                    EdgesParams[Out[cnt]] = new bool[3] { false, false, false };
                    AllEdgeObjects[Out[cnt]].GetComponent<EdgeController>().SetEditable(EdgeController.EditableType.Excitation, false);
                    AllEdgeObjects[Out[cnt]].GetComponent<EdgeController>().SetEditable(EdgeController.EditableType.Existence, false);
                    AllEdgeObjects[Out[cnt]].GetComponent<EdgeController>().SetEditable(EdgeController.EditableType.Rerouting, false);
                }
            }

            CCNet.NetworkCommand CurrCommand = new NetworkCommand(NetworkCommand.CommandTypes.SetThreshold, NodeID, NewThreshold, -1);
            CurrCommand.ExecuteMe(MyCCNetwork);

            GuiMainScript.NetworkModified(CurrCommand.ToString(), true, AIMove);
        }

    }
    /// <summary>
    /// Same pattern as SetNodeThreshold, for an edge's excitation. It is visual-only unless
    /// ApplyToCCNet is true.
    /// </summary>
    public void SetEdgeExcitation(int EdgeID, bool NewExcitation, bool ApplyToCCNet, int AIMove) {
        AllEdgeObjects[EdgeID].GetComponent<EdgeController>().SetExcitation(NewExcitation);

        if (ApplyToCCNet) {
            // An AI change locks this edge's excitation and the threshold of both of its
            // endpoints.
            if (AIMove != 0) {
                GameControllerScript.AISkipedCnt = 0;
                EdgesParams[EdgeID][2] = false;
                AllEdgeObjects[EdgeID].GetComponent<EdgeController>().SetEditable(EdgeController.EditableType.Excitation, false);
                NodesParams[MyCCNetwork.GetEdgeInConnection(EdgeID)] = new bool[2] { false, false };
                NodesParams[MyCCNetwork.GetEdgeOutConnection(EdgeID)] = new bool[2] { false, false };
                AllNodeObjects[MyCCNetwork.GetEdgeInConnection(EdgeID)].GetComponent<NodeController>().SetEditable(NodeController.EditableType.Threshold, false);
                AllNodeObjects[MyCCNetwork.GetEdgeOutConnection(EdgeID)].GetComponent<NodeController>().SetEditable(NodeController.EditableType.Threshold, false);
            }

            // The bool travels in the command as 1 for excitatory and -1 otherwise.
            CCNet.NetworkCommand CurrCommand = new NetworkCommand(NetworkCommand.CommandTypes.SetExcitatory, EdgeID, NewExcitation ? 1 : -1, -1);
            CurrCommand.ExecuteMe(MyCCNetwork);

            GuiMainScript.NetworkModified(CurrCommand.ToString(), true, AIMove);
        }
    }
    /// <summary>
    /// Moves an existing edge to new endpoints. The visual is re-aimed and the pairing is
    /// recomputed before the RerouteEdge command runs, because the old-partner lookup needs the
    /// model's current endpoints.
    /// </summary>
    public void RerouteEdge(int EdgeID, int NewInNode, int NewOutNode, int AIMove) {
        Vector3 InNodePos = NodeParent.transform.GetChild(NewInNode).GetComponent<NodeController>().Position;
        Vector3 OutNodePos = NodeParent.transform.GetChild(NewOutNode).GetComponent<NodeController>().Position;
        AllEdgeObjects[EdgeID].GetComponent<EdgeController>().SetPositionNDirection(InNodePos, OutNodePos - InNodePos);
        // The old reverse partner and the edge itself draw alone until a new partner is found.
        int OldPartner = MyCCNetwork.GetEdgeID(MyCCNetwork.GetEdgeOutConnection(EdgeID), MyCCNetwork.GetEdgeInConnection(EdgeID));
        if (OldPartner != -1) {
            AllEdgeObjects[OldPartner].GetComponent<EdgeController>().Alone = EdgeController.AloneTypes.True;
        }
        AllEdgeObjects[EdgeID].GetComponent<EdgeController>().Alone = EdgeController.AloneTypes.True;
        int ReverseEdge = MyCCNetwork.GetEdgeID(NewOutNode, NewInNode);
        if (ReverseEdge != -1) {
            AllEdgeObjects[EdgeID].GetComponent<EdgeController>().Alone = EdgeController.AloneTypes.OneWay;
            if (ReverseEdge < AllEdgeObjects.Count) {
                AllEdgeObjects[ReverseEdge].GetComponent<EdgeController>().Alone = EdgeController.AloneTypes.OtherWay;
            }
        }

        // An AI reroute locks this edge's existence and rerouting but leaves excitation editable.
        // It also locks the threshold of both new endpoints.
        if (AIMove != 0) {
            GameControllerScript.AISkipedCnt = 0;
            EdgesParams[EdgeID][0] = false;
            EdgesParams[EdgeID][1] = false;
            AllEdgeObjects[EdgeID].GetComponent<EdgeController>().SetEditable(EdgeController.EditableType.Existence, false);
            AllEdgeObjects[EdgeID].GetComponent<EdgeController>().SetEditable(EdgeController.EditableType.Rerouting, false);
            NodesParams[NewInNode] = new bool[2] { false, false };
            NodesParams[NewOutNode] = new bool[2] { false, false };
            AllNodeObjects[NewInNode].GetComponent<NodeController>().SetEditable(NodeController.EditableType.Threshold, false);
            AllNodeObjects[NewOutNode].GetComponent<NodeController>().SetEditable(NodeController.EditableType.Threshold, false);
        }
        
        CCNet.NetworkCommand CurrCommand = new NetworkCommand(NetworkCommand.CommandTypes.RerouteEdge, EdgeID, NewInNode, NewOutNode);
        CurrCommand.ExecuteMe(MyCCNetwork);
        GuiMainScript.NetworkModified(CurrCommand.ToString(), true, AIMove);
    }

    public int GetNodesCount() {
        return MyCCNetwork.GetNodesCount();
    }


    /// <summary>
    /// Moves only the visual. The model's positions are unchanged, and the next AddNode overwrites
    /// them again.
    /// </summary>
    public void SetNodePosition(int NodeIndx, Vector3 NewPosition) {
        AllNodeObjects[NodeIndx].GetComponent<NodeController>().Position = NewPosition;
    }

    /// <summary>
    /// Forwards a click to the chosen node and unselects every other node and every edge. It
    /// returns true if the node is selected afterwards. Otherwise the bucket threshold is reset
    /// from the model, dropping any visual-only change.
    /// </summary>
    public bool NodeHasBeenClicked(int NodeIndex) {
        for (int cnt = 0; cnt < AllNodeObjects.Count; cnt++) {
            if (cnt == NodeIndex) {
                AllNodeObjects[cnt].GetComponent<NodeController>().HasBeenClicked();
            } else {
                AllNodeObjects[cnt].GetComponent<NodeController>().Unselect();
            }
        }
        for (int cnt = 0; cnt < AllEdgeObjects.Count; cnt++) {
            AllEdgeObjects[cnt].GetComponent<EdgeController>().Unselect();

        }

        if (IsNodeSelected(NodeIndex)) {
            return true;
        }
        AllNodeObjects[NodeIndex].GetComponent<NodeController>().SetBucketThreshold(MyCCNetwork.GetNodeThreshold(NodeIndex));
        return false;
    }

    /// <summary>
    /// Edge counterpart of NodeHasBeenClicked. On deselect it resets the displayed excitation from
    /// the model.
    /// </summary>
    public bool EdgeHasBeenClicked(int EdgeIndex) {
        for (int cnt = 0; cnt < AllEdgeObjects.Count; cnt++) {
            if (cnt == EdgeIndex) {
                AllEdgeObjects[cnt].GetComponent<EdgeController>().HasBeenClicked();
            } else {
                AllEdgeObjects[cnt].GetComponent<EdgeController>().Unselect();
            }
        }
        for (int cnt = 0; cnt < AllNodeObjects.Count; cnt++) {
            AllNodeObjects[cnt].GetComponent<NodeController>().Unselect();
        }

        if (IsEdgeSelected(EdgeIndex)) {
            return true;
        }
        AllEdgeObjects[EdgeIndex].GetComponent<EdgeController>().SetExcitation(MyCCNetwork.IsEdgeExcitatory(EdgeIndex));
        return false;
    }

    public void DeselectEverything() {
        for (int cnt = 0; cnt < AllEdgeObjects.Count; cnt++) {
            AllEdgeObjects[cnt].GetComponent<EdgeController>().Unselect();

        }
        for (int cnt = 0; cnt < AllNodeObjects.Count; cnt++) {
            AllNodeObjects[cnt].GetComponent<NodeController>().Unselect();
        }
        // Also clears the GUI's stored selection, which the click methods leave unchanged.
        GuiMainScript.NodeIndxSelected = -1;
        GuiMainScript.EdgeIndxSelected = -1;
    }


    /// <summary>
    /// Looks the node up by child order under NodeParent, so this relies on that order matching
    /// AllNodeObjects.
    /// </summary>
    public bool IsNodeSelected(int NodeIndex) {
        return NodeParent.transform.GetChild(NodeIndex).GetComponent<NodeController>().IsSelected();
    }

    public bool IsEdgeSelected(int EdgeIndex) {
        return EdgeParent.transform.GetChild(EdgeIndex).GetComponent<EdgeController>().IsSelected();
    }

    /// <summary>
    /// Returns newline-separated hex labels 0..Count-1 for either the states or the attractors.
    /// Width = ceil(log2(Count)/4). For example, Count 16 gives 1 digit ("0".."F"), Count 17 gives
    /// 2 ("00".."10") and Count 256 gives 2 ("00".."FF").
    /// </summary>
    public string GetScrollerData(bool StatesNAttractors) {
        string ToReturn = string.Empty;
        int Count = 0;

        if (StatesNAttractors) {
            Count = MyCCNetwork.GetStatesCount();
        } else {
            Count = MyCCNetwork.GetAttractorsCount();
        }

        int Digits = (int)Mathf.Ceil(Mathf.Log(Count, 2.0f) / 4.0f);
        for (int cnt = 0; cnt < Count; cnt++) {
            ToReturn += cnt.ToString("X" + Digits);
            if (cnt < (Count - 1)) {
                ToReturn += "\n";
            }
        }
        return ToReturn;
    }

    /// <summary>
    /// Puts the model into NewState, then colours each node Active if excited, else Unrestricted.
    /// Edges show Active only when FromStep is true and the edge is excited. The -1 value is passed
    /// with every state.
    /// </summary>
    public void SetVisualToState(int NewState, bool FromStep = false) {

        MyCCNetwork.SetNetToState(NewState);

        for (int cnt = 0; cnt < AllNodeObjects.Count; cnt++) {
            if (MyCCNetwork.IsNodeExcited(cnt)) {
                AllNodeObjects[cnt].GetComponent<NodeController>().SetState(NodeController.NodeStates.Active, -1.0f);
            } else {
                AllNodeObjects[cnt].GetComponent<NodeController>().SetState(NodeController.NodeStates.Unrestricted, -1.0f);
            }
        }
        for (int cnt = 0; cnt < AllEdgeObjects.Count; cnt++) {
            if (MyCCNetwork.IsEdgeExcited(cnt) && FromStep) {
                AllEdgeObjects[cnt].GetComponent<EdgeController>().SetState(EdgeController.EdgeStates.Active, -1.0f);
            } else {
                AllEdgeObjects[cnt].GetComponent<EdgeController>().SetState(EdgeController.EdgeStates.Unrestricted, -1.0f);
            }
        }

    }
    /// <summary>
    /// Colours all items as Energized using the model's cycle trace for the attractor, which is
    /// indexed by node. Each edge takes the mean of its endpoints. For example, 0.2 and 0.6 give
    /// 0.4.
    /// </summary>
    public void SetVisualToAttractor(int Attractor) {
        float[] CurrCycle = MyCCNetwork.GetCycleTrace(Attractor);

        for (int cnt = 0; cnt < AllNodeObjects.Count; cnt++) {
            AllNodeObjects[cnt].GetComponent<NodeController>().SetState(NodeController.NodeStates.Energized, CurrCycle[cnt]);
        }

        for (int cnt = 0; cnt < AllEdgeObjects.Count; cnt++) {
            float NewVal = (CurrCycle[MyCCNetwork.GetEdgeInConnection(cnt)] + CurrCycle[MyCCNetwork.GetEdgeOutConnection(cnt)]) / 2.0f;
            AllEdgeObjects[cnt].GetComponent<EdgeController>().SetState(EdgeController.EdgeStates.Energized, NewVal);
        }
    }

    /// <summary>
    /// Counts the edits still open by reading the controllers' editable flags, not NodesParams or
    /// EdgesParams. A node adds up to 2 and an edge up to 3. For example, three threshold-editable
    /// nodes plus two fully editable edges give 3 + 6 = 9.
    /// </summary>
    public int MovesLeft() {
        int Ret = 0;

        for (int cnt = 0; cnt < AllNodeObjects.Count; cnt++) {
            if (AllNodeObjects[cnt].GetComponent<NodeController>().GetEditable(NodeController.EditableType.Existence)) {
                Ret++;
            }
            if (AllNodeObjects[cnt].GetComponent<NodeController>().GetEditable(NodeController.EditableType.Threshold)) {
                Ret++;
            }
        }

        for (int cnt = 0; cnt < AllEdgeObjects.Count; cnt++) {
            if (AllEdgeObjects[cnt].GetComponent<EdgeController>().GetEditable(EdgeController.EditableType.Existence)) {
                Ret++;
            }
            if (AllEdgeObjects[cnt].GetComponent<EdgeController>().GetEditable(EdgeController.EditableType.Excitation)) {
                Ret++;
            }
            if (AllEdgeObjects[cnt].GetComponent<EdgeController>().GetEditable(EdgeController.EditableType.Rerouting)) {
                Ret++;
            }
        }
        return Ret;
    }


    /// <summary>
    /// Does nothing in the IntroA state. Otherwise button state 0, or ForceHide, hides every
    /// tooltip. State 1 shows only node tooltips, and any other state shows them all.
    /// </summary>
    public void SetTooltips(bool ForceHide = false) {
        if (GameControllerScript.MyGameState == GameController.GameState.IntroA) {
            return;
        }

        int CurrState = TooltipsButton.GetComponent<ButtonController>().MyButtonState.GetState();

        if (CurrState == 0 || ForceHide) {
            for (int cnt = 0; cnt < AllNodeObjects.Count; cnt++) {
                AllNodeObjects[cnt].GetComponent<NodeController>().ShowHideTooltip(false, cnt);
            }
            for (int cnt = 0; cnt < AllEdgeObjects.Count; cnt++) {
                AllEdgeObjects[cnt].GetComponent<EdgeController>().ShowHideTooltip(false, cnt);
            }
        } else if (CurrState == 1) {
            for (int cnt = 0; cnt < AllNodeObjects.Count; cnt++) {
                AllNodeObjects[cnt].GetComponent<NodeController>().ShowHideTooltip(true, cnt);
            }
            for (int cnt = 0; cnt < AllEdgeObjects.Count; cnt++) {
                AllEdgeObjects[cnt].GetComponent<EdgeController>().ShowHideTooltip(false, cnt);
            }
        } else {
            for (int cnt = 0; cnt < AllNodeObjects.Count; cnt++) {
                AllNodeObjects[cnt].GetComponent<NodeController>().ShowHideTooltip(true, cnt);
            }
            for (int cnt = 0; cnt < AllEdgeObjects.Count; cnt++) {
                AllEdgeObjects[cnt].GetComponent<EdgeController>().ShowHideTooltip(true, cnt);
            }
        }
    }



    /// <summary>
    /// Creates TempEdge on first use and stretches it from the start node to the end node when
    /// ToNode is true, or to the finger's local position otherwise. Its Animator is enabled only
    /// once KeepTempEdge adopts it.
    /// </summary>
    public void RedrawTempEdge(int StartNodeindex, Vector3 LocalFingerPosition, bool ToNode, int EndNodeindex) {
        if (TempEdge == null) {
            TempEdge = Instantiate(EdgePrefab, EdgeParent.transform);
            TempEdge.GetComponent<EdgeController>().StartMe();
            TempEdge.transform.localScale = new Vector3(0.8f, 1.0f, 0.8f);
        }

        Vector3 TempDirection;
        if (ToNode) {
            TempDirection = AllNodeObjects[EndNodeindex].transform.GetComponent<NodeController>().Position;
        } else {
            TempDirection = LocalFingerPosition;
        }
        Vector3 Direction = TempDirection - AllNodeObjects[StartNodeindex].transform.GetComponent<NodeController>().Position;
        Vector3 FromPos = AllNodeObjects[StartNodeindex].transform.GetComponent<NodeController>().Position;

        TempEdge.GetComponent<EdgeController>().SetPositionNDirection(FromPos, Direction);

    }

    public void HoveringNode(int NodeIdx, bool IsHovered) {
        AllNodeObjects[NodeIdx].GetComponent<NodeController>().HasBeenHovered(IsHovered);
    }

    /// <summary>
    /// The field keeps the destroyed reference. Unity's null check treats a destroyed object as
    /// null, so the next RedrawTempEdge creates a new edge.
    /// </summary>
    public void DestroyTempEdge() {
        Destroy(TempEdge);
    }

    /// <summary>
    /// Turns the dragged edge into a real one if the AddEdge command succeeds, and returns the edge
    /// count. The temp object becomes the last edge index. If no drag happened (TempEdge null, as
    /// for an AI move), it is first drawn straight between the two nodes. On failure the temp edge
    /// is destroyed.
    /// </summary>
    public int KeepTempEdge(int FromNodeIdx, int ToNodeIdx, int AIMove) {
        CCNet.NetworkCommand CurrCommand = new NetworkCommand(NetworkCommand.CommandTypes.AddEdge, FromNodeIdx, ToNodeIdx, -1);
        if (CurrCommand.ExecuteMe(MyCCNetwork)) {
            SoundsScript.PlaySoundEffect(Sounds.SoundType.ObjectAddedVariableModified);
            if (TempEdge == null) {
                RedrawTempEdge(FromNodeIdx, Vector3.zero, true, ToNodeIdx);
            }
            AllEdgeObjects.Add(TempEdge);
            AllEdgeObjects[AllEdgeObjects.Count - 1].name = "E_" + (AllEdgeObjects.Count - 1);
            AllEdgeObjects[AllEdgeObjects.Count - 1].GetComponent<Animator>().enabled = true;
            // The model already holds the new edge, so a To→From edge found here is always an
            // earlier, fully built one.
            int ReverseEdge = MyCCNetwork.GetEdgeID(ToNodeIdx, FromNodeIdx);
            if (ReverseEdge != -1) {
                AllEdgeObjects[AllEdgeObjects.Count - 1].GetComponent<EdgeController>().Alone = EdgeController.AloneTypes.OneWay;
                AllEdgeObjects[ReverseEdge].GetComponent<EdgeController>().Alone = EdgeController.AloneTypes.OtherWay;
                AllEdgeObjects[ReverseEdge].GetComponent<Animator>().Play("EdgeAttach");
            }
            AllEdgeObjects[AllEdgeObjects.Count - 1].GetComponent<Animator>().Play("EdgeAttach");
            // Cleared so that the next drag builds a new object instead of moving this committed
            // edge.
            TempEdge = null;

            // An AI-made edge locks existence and rerouting but keeps excitation editable, and it
            // locks both endpoint thresholds. A player-made edge stays fully editable.
            if (AIMove != 0) {
                GameControllerScript.AISkipedCnt = 0;
                EdgesParams.Add(new bool[3] { false, false, true });
                AllEdgeObjects[AllEdgeObjects.Count - 1].GetComponent<EdgeController>().SetEditable(EdgeController.EditableType.Existence, false);
                AllEdgeObjects[AllEdgeObjects.Count - 1].GetComponent<EdgeController>().SetEditable(EdgeController.EditableType.Rerouting, false);
                NodesParams[FromNodeIdx] = new bool[2] { false, false };
                NodesParams[ToNodeIdx] = new bool[2] { false, false };
                AllNodeObjects[FromNodeIdx].GetComponent<NodeController>().SetEditable(NodeController.EditableType.Threshold, false);
                AllNodeObjects[ToNodeIdx].GetComponent<NodeController>().SetEditable(NodeController.EditableType.Threshold, false);
            } else {
                EdgesParams.Add(new bool[3] { true, true, true });
            }

            GuiMainScript.NetworkModified(CurrCommand.ToString(), true, AIMove);

            AllEdgeObjects[AllEdgeObjects.Count - 1].GetComponent<EdgeController>().SetTooltipText(AllEdgeObjects.Count - 1);
            SetTooltips(false);
        } else {
            SoundsScript.PlaySoundEffect(Sounds.SoundType.ObjectFailedToBeAdded);
            Destroy(TempEdge);
        }
        return MyCCNetwork.GetEdgesCount();
    }

    /// <summary>
    /// Builds the goal text for the level type. Equal ValueA and ValueB ask for an exact value, and
    /// different values ask for a range. The model's current attractor count, biggest cycle or mean
    /// energy is appended.
    /// </summary>
    public string GetWinConditionString(CCNet.LevelsPack.LevelParams CurrLevel) {
        switch (CurrLevel.MyGameType) {
            case (CCNet.LevelsPack.GameType.SandBox):
                return "Sandbox Level. No Win Condition";
            case (CCNet.LevelsPack.GameType.SetAttractors):
                if (CurrLevel.ValueA == CurrLevel.ValueB) {
                    return string.Format("Make the total cout of the attractors equal to {0}. Current : {1:F2}", CurrLevel.ValueA, MyCCNetwork.GetAttractorsCount());
                } else {
                    return string.Format("Make the total cout of the attractors to be between {0} and {1}. Current : {2:F2}", CurrLevel.ValueA, CurrLevel.ValueB, MyCCNetwork.GetAttractorsCount());
                }
            case (CCNet.LevelsPack.GameType.SetCycleLength):
                if (CurrLevel.ValueA == CurrLevel.ValueB) {
                    return string.Format("Make the length of the biggest cycle equal to {0}. Current : {1:F2}", CurrLevel.ValueA, MyCCNetwork.GetBiggestCycle());
                } else {
                    return string.Format("Make the length of the biggest cycle to be between {0} and {1}. Current : {2:F2}", CurrLevel.ValueA, CurrLevel.ValueB, MyCCNetwork.GetBiggestCycle());
                }
            case (CCNet.LevelsPack.GameType.SetEnergy):
                if (CurrLevel.ValueA == CurrLevel.ValueB) {
                    return string.Format("Make the mean energy of the net equal to {0}. Current : {1:F2}", CurrLevel.ValueA, MyCCNetwork.GetMeanEnergy());
                } else {
                    return string.Format("Make the mean energy of the net to be between {0} and {1}. Current : {2:F2}", CurrLevel.ValueA, CurrLevel.ValueB, MyCCNetwork.GetMeanEnergy());
                }
            case (CCNet.LevelsPack.GameType.OpUPOnAttractors):
                return string.Format("You Play as a Constructor. When the moves finish, have more than one attractors in the Net. Current : {0:F2}", MyCCNetwork.GetAttractorsCount());
            case (CCNet.LevelsPack.GameType.OpDOWNOnAttractors):
                return string.Format("You Play as a Destroyer. When the moves finish, have only one attractor in the Net. Current : {0:F2}", MyCCNetwork.GetAttractorsCount());
            case (CCNet.LevelsPack.GameType.OpUPOnEnergy):
                return string.Format("You Play as a Constructor. When the moves finish, have a non zero mean energy. Current : {0:F2}", MyCCNetwork.GetMeanEnergy());
            case (CCNet.LevelsPack.GameType.OpDOWNOnEnergy):
                return string.Format("You Play as a Destroyer. When the moves finish, have a mean energy of zero. Current : {0:F2}", MyCCNetwork.GetMeanEnergy());
            default:
                return "WTF??!!?";
        }
    }

    /// <summary>
    /// Returns true if Cycles[Index] matches an earlier cycle of more than two nodes. It finds the
    /// current cycle's first node in the earlier cycle, then walks both forward, wrapping the
    /// earlier one. For example, earlier [2,5,7] and current [5,7,2]: start at position 1, match 5
    /// and 7, wrap to 0 and match 2, giving true. The reversed order [2,7,5] does not match.
    /// Lengths are not compared, so [2,3,4] also matches an earlier [1,2,3,4].
    /// </summary>
    bool TriangleDonePreviously(List<List<int>> Cycles, int Index) {
        bool ToReturn = false;

        List<int> MyLastCycle = Cycles[Index];


        for (int cnt = 0; cnt < Index; cnt++) {
            if (Cycles[cnt].Count > 2) {
                if (Cycles[cnt].Contains(MyLastCycle[0])) {
                    int NewIndx = Cycles[cnt].IndexOf(MyLastCycle[0]);
                    for (int cnt2 = 0; cnt2 < MyLastCycle.Count; cnt2++) {
                        // Wraps to the start of the earlier cycle so a rotated match can continue
                        // past its end.
                        if (NewIndx == Cycles[cnt].Count) {
                            NewIndx = 0;
                        }
                        if (Cycles[cnt][NewIndx] != MyLastCycle[cnt2]) {
                            break;
                        } else if (cnt2 == (MyLastCycle.Count - 1)) {
                            ToReturn = true;
                            break;
                        }
                        NewIndx++;
                    }
                }
            }

        }

        return ToReturn;
    }
}
