// Stand-in for the host program's NetworkLayout library: a node of the device network.
namespace NetworkLayout
{
    /// <summary>
    /// A device on the network; the device stand-in keeps its memory banks per node.
    /// </summary>
    public class NetworkNode
    {
    }
}
