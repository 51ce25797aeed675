// Stand-in for the host program's DeviceLayerInterface library: the device properties that the plug-in reads.
namespace DeviceLayerInterface
{
    /// <summary>
    /// The properties a device reports.
    /// </summary>
    public interface IDeviceProperties
    {
    }
}

namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The SR power supply properties a device reports; null where the device reports nothing.
    /// </summary>
    public interface IPropertiesSrPowerSupply
    {
        bool? HasSrPsuCurrentSelect { get; }

        bool? HasSrPsuAutoDisable { get; }

        bool? HasSrPsuHeartBeat { get; }

        bool? HasSrPsuLastGasp { get; }

        bool? SrPsuEnabled { get; }

        bool? SrPsuCurrentSelect { get; }

        bool? SrPsuAutoDisable { get; }

        bool? SrPsuHBEnable { get; }

        bool? SrPsuLastGaspEnable { get; }
    }
}
