// Stand-in for the device: its memory banks, its power supply and the properties it reports.
namespace Stubs
{
    using System.Collections.Generic;
    using System.Linq;

    using CommLayer;
    using DeviceLayerInterface;
    using DeviceLayerInterface.FeatureProperties;
    using NetworkLayout;

    /// <summary>
    /// A memory bank of a node: its bytes, and whether it is locked against writes.
    /// </summary>
    public class MemoryBank
    {
        public byte[] Data { get; } = new byte[16];

        public bool Locked { get; internal set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether the bank stays locked when it is unlocked.
        /// </summary>
        public bool WriteProtected { get; set; }
    }

    /// <summary>
    /// The devices on the network, answering the communication manager's requests.
    /// </summary>
    public class DeviceStandIn : ICommunicationManager
    {
        private readonly Dictionary<(NetworkNode, ushort), MemoryBank> _banks = new Dictionary<(NetworkNode, ushort), MemoryBank>();
        private readonly HashSet<NetworkNode> _powerSupplyEnabled = new HashSet<NetworkNode>();

        public MemoryBank GetMemoryBank(NetworkNode node, ushort bank)
        {
            if (!_banks.TryGetValue((node, bank), out var memoryBank))
            {
                memoryBank = new MemoryBank();
                _banks.Add((node, bank), memoryBank);
            }

            return memoryBank;
        }

        public bool IsPowerSupplyEnabled(NetworkNode node)
        {
            return _powerSupplyEnabled.Contains(node);
        }

        public CommunicationMessage ReadMemoryBank(NetworkNode node, ushort bank, byte offset, byte length)
        {
            return new CommunicationMessage { Data = GetMemoryBank(node, bank).Data.Skip(offset).Take(length).ToArray() };
        }

        public bool WriteMemoryBank(NetworkNode node, ushort bank, byte offset, byte[] data)
        {
            var memoryBank = GetMemoryBank(node, bank);
            if (memoryBank.Locked)
            {
                return false;
            }

            data.CopyTo(memoryBank.Data, offset);
            return true;
        }

        public void UnlockMemoryBank(NetworkNode node, ushort bank)
        {
            var memoryBank = GetMemoryBank(node, bank);
            memoryBank.Locked = memoryBank.WriteProtected;
        }

        public void LockMemoryBank(NetworkNode node, ushort bank)
        {
            GetMemoryBank(node, bank).Locked = true;
        }

        public void EnablePowerSupply(NetworkNode node)
        {
            _powerSupplyEnabled.Add(node);
        }
    }

    /// <summary>
    /// The properties a device reports, set by the caller.
    /// </summary>
    public class DevicePropertiesStandIn : IDeviceProperties, IPropertiesSrPowerSupply
    {
        public bool? HasSrPsuCurrentSelect { get; set; }

        public bool? HasSrPsuAutoDisable { get; set; }

        public bool? HasSrPsuHeartBeat { get; set; }

        public bool? HasSrPsuLastGasp { get; set; }

        public bool? SrPsuEnabled { get; set; }

        public bool? SrPsuCurrentSelect { get; set; }

        public bool? SrPsuAutoDisable { get; set; }

        public bool? SrPsuHBEnable { get; set; }

        public bool? SrPsuLastGaspEnable { get; set; }
    }
}
