using System.Collections.Generic;
using System.Data;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using Utility;

/// <summary>
/// Defines the converting of data for the Service and Trouble Sr. Power Supply feature.
/// </summary>
internal class SrPowerSupplyFeatureConverter : IFeatureConversion
{
    /// <inheritdoc />
    public bool ConversionPossible(FeatureData data, int targetVersion)
    {
        // Only versions 1 and 2 are known; anything outside that range, on either side, refuses
        // conversion.
        if (data.FeatureVersion < 1 || data.FeatureVersion > 2 || targetVersion < 1 || targetVersion > 2)
        {
            return false;
        }

        // Downgrading is the only direction that can lose settings, so only it is checked against
        // the stored items.
        if (data.FeatureVersion > targetVersion && targetVersion == 1)
        {
            return IsDowngradePossible(data);
        }

        return true;
    }

    /// <inheritdoc />
    public void ConvertData(FeatureData data, int targetVersion, List<string> warnings)
    {
        // Equal versions also go through ConvertToLater, which does nothing unless the target is
        // above 1.
        if (data.FeatureVersion <= targetVersion)
        {
            ConvertToLater(data, targetVersion);
        }
        else if (data.FeatureVersion > targetVersion)
        {
            ConvertToEarlier(data, targetVersion);
        }
    }

    /// <summary>
    /// Determines whether the feature can be taken back to the earlier version without losing settings.
    /// </summary>
    /// <param name="data">The feature data.</param>
    /// <returns>True if the feature is disabled or holds none of the later items; otherwise, false.</returns>
    private static bool IsDowngradePossible(FeatureData data)
    {
        // A disabled feature may drop the later items because they have no effect; the Enabled
        // table must then hold at least one row with a bool, or the cast or index throws.
        // Otherwise all four later items must be absent, and even one of them present blocks the
        // downgrade.
        return (data.ItemData.ContainsKey(FeatureSet.SrPowerSupply.Enabled) && (bool)data.ItemData[FeatureSet.SrPowerSupply.Enabled].FeatureData.Rows[0][FeatureSet.SrPowerSupply.Enabled] == false)
                    || (!data.ItemData.ContainsKey(FeatureSet.SrPowerSupply.SrPsuCurrentSelect)
                    && !data.ItemData.ContainsKey(FeatureSet.SrPowerSupply.SrPsuAutoDisable)
                    && !data.ItemData.ContainsKey(FeatureSet.SrPowerSupply.SrPsuHeartBeat)
                    && !data.ItemData.ContainsKey(FeatureSet.SrPowerSupply.SrPsuLastGasp));
    }

    /// <summary>
    /// Conversion of data to a later version.
    /// </summary>
    /// <param name="data">The data to be converted.</param>
    /// <param name="targetVersion">The target version.</param>
    private static void ConvertToLater(FeatureData data, int targetVersion)
    {
        if (targetVersion > 1)
        {
            // The version is raised before the items are added, and the four later options default
            // to off.
            data.FeatureVersion = 2;
            AddCurrentSelect(data);
            AddAutoDisable(data);
            AddHeartbeat(data);
            AddLastGasp(data);
        }
    }

    /// <summary>
    /// Conversion of data to an earlier version.
    /// </summary>
    /// <param name="data">The data to be converted.</param>
    /// <param name="targetVersion">The target version.</param>
    private static void ConvertToEarlier(FeatureData data, int targetVersion)
    {
        if (data.FeatureVersion == 2 && targetVersion < 2)
        {
            // The version number is lowered and the later items are dropped. ConversionPossible
            // must approve the downgrade first so nothing that matters is lost.
            RemoveItems(data);
        }
    }

    /// <summary>
    /// Sets the feature back to the earlier version and removes the items it does not know.
    /// </summary>
    /// <param name="data">The data containing this feature.</param>
    private static void RemoveItems(FeatureData data)
    {
        data.FeatureVersion = 1;
        data.ItemData.Remove(FeatureSet.SrPowerSupply.SrPsuCurrentSelect);
        data.ItemData.Remove(FeatureSet.SrPowerSupply.SrPsuAutoDisable);
        data.ItemData.Remove(FeatureSet.SrPowerSupply.SrPsuHeartBeat);
        data.ItemData.Remove(FeatureSet.SrPowerSupply.SrPsuLastGasp);
    }

    /// <summary>
    /// Adds a bool item, with a data table, to a data handler.
    /// </summary>
    /// <param name="data">The data for the feature.</param>
    private static void AddCurrentSelect(FeatureData data)
    {
        // The guard keeps an existing value, so upgrading data that already holds this item does
        // not overwrite it or throw on a duplicate key.
        if (!data.ItemData.ContainsKey(FeatureSet.SrPowerSupply.SrPsuCurrentSelect))
        {
            DataTable dataTable = new DataTable(FeatureSet.SrPowerSupply.SrPsuCurrentSelect);
            dataTable.Columns.Add(FeatureSet.SrPowerSupply.SrPsuCurrentSelect, typeof(bool));
            // The single row holds false, so the new option starts off.
            dataTable.Rows.Add(false);
            FeatureItemData item = new FeatureItemData() { ItemName = FeatureSet.SrPowerSupply.SrPsuCurrentSelect, FeatureData = dataTable };
            data.ItemData.Add(item.ItemName, item);
        }
    }

    /// <summary>
    /// Adds a bool item, with a data table, to a data handler.
    /// </summary>
    /// <param name="data">The data for the feature.</param>
    private static void AddHeartbeat(FeatureData data)
    {
        if (!data.ItemData.ContainsKey(FeatureSet.SrPowerSupply.SrPsuHeartBeat))
        {
            DataTable dataTable = new DataTable(FeatureSet.SrPowerSupply.SrPsuHeartBeat);
            dataTable.Columns.Add(FeatureSet.SrPowerSupply.SrPsuHeartBeat, typeof(bool));
            dataTable.Rows.Add(false);
            FeatureItemData item = new FeatureItemData() { ItemName = FeatureSet.SrPowerSupply.SrPsuHeartBeat, FeatureData = dataTable };
            data.ItemData.Add(item.ItemName, item);
        }
    }

    /// <summary>
    /// Adds a bool item, with a data table, to a data handler.
    /// </summary>
    /// <param name="data">The data for the feature.</param>
    private static void AddLastGasp(FeatureData data)
    {
        if (!data.ItemData.ContainsKey(FeatureSet.SrPowerSupply.SrPsuLastGasp))
        {
            DataTable dataTable = new DataTable(FeatureSet.SrPowerSupply.SrPsuLastGasp);
            dataTable.Columns.Add(FeatureSet.SrPowerSupply.SrPsuLastGasp, typeof(bool));
            dataTable.Rows.Add(false);
            FeatureItemData item = new FeatureItemData() { ItemName = FeatureSet.SrPowerSupply.SrPsuLastGasp, FeatureData = dataTable };
            data.ItemData.Add(item.ItemName, item);
        }
    }

    /// <summary>
    /// Adds a bool item, with a data table, to a data handler.
    /// </summary>
    /// <param name="data">The data for the feature.</param>
    private static void AddAutoDisable(FeatureData data)
    {
        if (!data.ItemData.ContainsKey(FeatureSet.SrPowerSupply.SrPsuAutoDisable))
        {
            DataTable dataTable = new DataTable(FeatureSet.SrPowerSupply.SrPsuAutoDisable);
            dataTable.Columns.Add(FeatureSet.SrPowerSupply.SrPsuAutoDisable, typeof(bool));
            dataTable.Rows.Add(false);
            FeatureItemData item = new FeatureItemData() { ItemName = FeatureSet.SrPowerSupply.SrPsuAutoDisable, FeatureData = dataTable };
            data.ItemData.Add(item.ItemName, item);
        }
    }
}
