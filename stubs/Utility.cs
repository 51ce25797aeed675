// Stand-in for the host program's Utility library: only the members that the plug-in uses.
using Utility.FeatureSet;

/// <summary>
/// The names of the features and of their items.
/// </summary>
public static class FeatureSet
{
    public static readonly SrPowerSupplyFeature SrPowerSupply = new SrPowerSupplyFeature();
}

namespace Utility
{
    /// <summary>
    /// The privileges of the signed-in user.
    /// </summary>
    public class PrivilegesData
    {
    }
}

namespace Utility.FeatureSet
{
    /// <summary>
    /// The names that every feature has: its id, its short name and its item names.
    /// </summary>
    public class FeatureDefinition
    {
        public FeatureDefinition(string featureId, string shortName)
        {
            FeatureId = featureId;
            ShortName = shortName;
        }

        public string FeatureId { get; }

        public string ShortName { get; }

        public string Enabled { get; } = "Enabled";

        public string Values { get; } = "Values";
    }

    /// <summary>
    /// The names of the SR power supply feature and of its four settings.
    /// </summary>
    public class SrPowerSupplyFeature : FeatureDefinition
    {
        public SrPowerSupplyFeature()
            : base("SrPowerSupply", "SR Power Supply")
        {
        }

        public string SrPsuCurrentSelect { get; } = "SrPsuCurrentSelect";

        public string SrPsuAutoDisable { get; } = "SrPsuAutoDisable";

        public string SrPsuHeartBeat { get; } = "SrPsuHeartBeat";

        public string SrPsuLastGasp { get; } = "SrPsuLastGasp";
    }
}
