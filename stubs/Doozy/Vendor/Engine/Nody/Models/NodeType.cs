namespace Doozy.Engine.Nody.Models
{
    /// <summary> Type of node </summary>
    public enum NodeType
    {
        /// <summary>
        /// Start is 0, so an unset node type reads Start.
        /// </summary>
        Start,      //entry point for a graph - executes first
        Enter,      //fire event
        Exit,       //fire event and execute action
        SubGraph,   //sub-graph
        General,    //general node
        Global      //global attractor event - can connect to all nodes
    }
}
