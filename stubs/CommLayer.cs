// Stand-in for the host program's CommLayer and CommLayerInterface libraries: the link to the devices.
namespace CommLayer
{
    using NetworkLayout;

    /// <summary>
    /// Sends requests to the devices on the network.
    /// </summary>
    public interface ICommunicationManager
    {
        CommunicationMessage ReadMemoryBank(NetworkNode node, ushort bank, byte offset, byte length);

        /// <returns>False when the device refuses the write.</returns>
        bool WriteMemoryBank(NetworkNode node, ushort bank, byte offset, byte[] data);

        void UnlockMemoryBank(NetworkNode node, ushort bank);

        void LockMemoryBank(NetworkNode node, ushort bank);

        void EnablePowerSupply(NetworkNode node);
    }

    /// <summary>
    /// A reply from a device.
    /// </summary>
    public class CommunicationMessage
    {
        public byte[] Data { get; set; }
    }
}

namespace CommLayer.InterfaceProxy
{
    using NetworkLayout;

    /// <summary>
    /// Sends the device interface commands through the communication manager.
    /// </summary>
    public class CommunicationInterfaceProxy
    {
        private readonly ICommunicationManager _commManager;

        public CommunicationInterfaceProxy(ICommunicationManager commManager)
        {
            _commManager = commManager;
        }

        public void EnablePowerSupply(NetworkNode node)
        {
            _commManager.EnablePowerSupply(node);
        }
    }
}

namespace CommLayerInterface
{
    /// <summary>
    /// Whether a queued script action reads from or writes to the device.
    /// </summary>
    public enum ReadWriteStatus
    {
        Read = 2,
        Write = 4,
    }
}
