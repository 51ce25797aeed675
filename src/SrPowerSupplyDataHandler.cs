/*
 * Moves the SR power supply settings between the view model, saved feature files and the device.
 * GetFeatureData packs the enabled flag, and for feature versions above 1 each option that is
 * present, into one-row, one-column bool DataTables keyed by item name. SetFeatureData runs the
 * converter on loaded data and copies the values into a clone of the current model. The read and
 * write methods queue work on the script through ExecuteReadWriteFunction, and
 * HandleFeatureDataReceived copies the tables the script received into the temporary model rather
 * than the live one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using FeatureSrPowerSupply;
using Utility;

internal class SrPowerSupplyDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    public SrPowerSupplyDataHandler(SrPowerSupplyViewModel model)
        : base(model, FeatureSet.SrPowerSupply)
    {
    }

    /// <summary>
    /// Typed views of the base Model and TempModel; these explicit casts throw InvalidCastException
    /// if either holds a different view model type.
    /// </summary>
    private SrPowerSupplyViewModelData Data => (SrPowerSupplyViewModelData) Model;
    private SrPowerSupplyViewModelData TemporaryStorage => (SrPowerSupplyViewModelData) TempModel;

    public bool IsDataValidForSaving()
    {
        // Saving depends only on the model's own IsValid flag; no table content is checked here.
        return Model.IsValid;
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
        var featureData = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

        // An invalid model raises an error message and returns the FeatureData carrying only id,
        // extension and version, with no items added by this method.
        if (!Model.IsValid)
        {
            string errorMessage = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);

            InvokeErrorMessage(errorMessage, null);
            return featureData;
        }

        var enabledDataTable = new DataTable();

        // The column is named like the item, so the loader can later read the value back as
        // Rows[0][Enabled].
        enabledDataTable.Columns.Add(FeatureSet.SrPowerSupply.Enabled, typeof(bool));
        enabledDataTable.Rows.Add(Model.FeatureEnabled);

        FeatureItemData enabledItemData = new FeatureItemData
        {
            ItemName = FeatureSet.SrPowerSupply.Enabled,
            FeatureData = enabledDataTable
        };

        featureData.ItemData.Add(enabledItemData.ItemName, enabledItemData);

        // Version 1 stores only the enabled flag; each option is written only when the version is
        // above 1 and its Has flag is set, so a saved file may lack some options.
        if (Model.FeatureVersion > 1)
        {
            if (Data.HasCurrentSelect)
            {
                DataTable currentSelectDataTable =
                    new DataTable(FeatureSet.SrPowerSupply.SrPsuCurrentSelect);

                currentSelectDataTable.Columns.Add(
                    FeatureSet.SrPowerSupply.SrPsuCurrentSelect, typeof(bool));

                currentSelectDataTable.Rows.Add(Data.CurrentSelect.Value);

                FeatureItemData currentSelectItemData = new FeatureItemData
                {
                    ItemName = FeatureSet.SrPowerSupply.SrPsuCurrentSelect,
                    FeatureData = currentSelectDataTable
                };

                featureData.ItemData.Add(currentSelectItemData.ItemName, currentSelectItemData);
            }

            if (Data.HasAutoDisable)
            {
                DataTable autoDisableDataTable = new DataTable(FeatureSet.SrPowerSupply.SrPsuAutoDisable);
                autoDisableDataTable.Columns.Add(FeatureSet.SrPowerSupply.SrPsuAutoDisable, typeof(bool));
                autoDisableDataTable.Rows.Add(Data.AutoDisable.Value);

                FeatureItemData autoDisableItemData = new FeatureItemData
                {
                    ItemName = FeatureSet.SrPowerSupply.SrPsuAutoDisable,
                    FeatureData = autoDisableDataTable
                };

                featureData.ItemData.Add(autoDisableItemData.ItemName, autoDisableItemData);
            }

            if (Data.HasHeartBeat)
            {
                DataTable heartBeatDataTable = new DataTable(FeatureSet.SrPowerSupply.SrPsuHeartBeat);
                heartBeatDataTable.Columns.Add(FeatureSet.SrPowerSupply.SrPsuHeartBeat, typeof(bool));
                heartBeatDataTable.Rows.Add(Data.HeartBeat.Value);

                FeatureItemData heartBeatItemData = new FeatureItemData
                {
                    ItemName = FeatureSet.SrPowerSupply.SrPsuHeartBeat,
                    FeatureData = heartBeatDataTable
                };

                featureData.ItemData.Add(heartBeatItemData.ItemName, heartBeatItemData);
            }

            if (Data.HasLastGasp)
            {
                DataTable lastGaspDataTable = new DataTable(FeatureSet.SrPowerSupply.SrPsuLastGasp);
                lastGaspDataTable.Columns.Add(FeatureSet.SrPowerSupply.SrPsuLastGasp, typeof(bool));
                lastGaspDataTable.Rows.Add(Data.LastGasp.Value);

                FeatureItemData lastGaspItemData = new FeatureItemData
                {
                    ItemName = FeatureSet.SrPowerSupply.SrPsuLastGasp,
                    FeatureData = lastGaspDataTable
                };

                featureData.ItemData.Add(lastGaspItemData.ItemName, lastGaspItemData);
            }
        }

        return featureData;
    }

    /// <summary>
    /// Converts the loaded data to the correct feature version. Please note, somehow the loaded data will be altered.
    /// </summary>
    /// <seealso cref="FeatureViewModel" />
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // The enabled item is required for every version; without it an error is raised and null
        // is returned.
        if (!data.ItemData.ContainsKey(FeatureSet.SrPowerSupply.Enabled))
        {
            string errorMessage = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues,
                FeatureId);
            InvokeErrorMessage(errorMessage, null);

            return null;
        }

        // The conversion target is the current model's version, not the version stored in the
        // loaded data.
        int featureVersion = Model.FeatureVersion;

        IFeatureConversion converter = new SrPowerSupplyFeatureConverter();

        if (!converter.ConversionPossible(data, featureVersion))
        {
            InvokeErrorMessage(
                string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues,
                    data.FeatureId, data.FeatureVersion),
                null);

            return null;
        }

        var errors = new List<string>();
        try
        {
            // Any exception thrown during conversion is reported as invalid loaded data and makes
            // the method return null.
            converter.ConvertData(data, featureVersion, errors);
        }
        catch (Exception)
        {
            InvokeErrorMessage(
                string.Format(FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, data.FeatureId),
                null);
            return null;
        }

        // Values start from a clone of the live model, so anything not allowed to load keeps its
        // current value and the live model is not changed here.
        var result = (SrPowerSupplyViewModelData) Data.Clone();

        FeatureItemData dataItem = data.ItemData[FeatureSet.SrPowerSupply.Enabled];

        if (allowLoadingEnabled)
        {
            result.FeatureEnabled = (bool) dataItem.FeatureData.Rows[0][FeatureSet.SrPowerSupply.Enabled];
        }

        FeatureItemData settingDataItem;
        // For versions above 1 all four option items are looked up by key, each read from row 0 of
        // a column named like the item.
        if (allowLoadingConfiguration && Model.FeatureVersion > 1)
        {
            settingDataItem = data.ItemData[FeatureSet.SrPowerSupply.SrPsuCurrentSelect];
            result.CurrentSelect.Value =
                (bool) settingDataItem.FeatureData.Rows[0][FeatureSet.SrPowerSupply.SrPsuCurrentSelect];

            settingDataItem = data.ItemData[FeatureSet.SrPowerSupply.SrPsuAutoDisable];
            result.AutoDisable.Value =
                (bool) settingDataItem.FeatureData.Rows[0][FeatureSet.SrPowerSupply.SrPsuAutoDisable];

            settingDataItem = data.ItemData[FeatureSet.SrPowerSupply.SrPsuHeartBeat];
            result.HeartBeat.Value =
                (bool) settingDataItem.FeatureData.Rows[0][FeatureSet.SrPowerSupply.SrPsuHeartBeat];

            settingDataItem = data.ItemData[FeatureSet.SrPowerSupply.SrPsuLastGasp];
            result.LastGasp.Value = 
                (bool)settingDataItem.FeatureData.Rows[0][FeatureSet.SrPowerSupply.SrPsuLastGasp];
        }

        // Validate runs on the filled clone before it is handed back.
        result.Validate();

        return result;
    }

    public override void ReadEnabled()
    {
        // Enabled reads and writes pass the Enabled name to ExecuteReadWriteFunction, the same
        // name HandleFeatureDataReceived checks for when the result arrives.
        ExecuteReadWriteFunction(InternalRead, FeatureSet.SrPowerSupply.Enabled);
    }

    public override void WriteEnabled()
    {
        ExecuteReadWriteFunction(InternalWrite, FeatureSet.SrPowerSupply.Enabled);
    }

    public override void ReadConfiguration()
    {
        // Configuration reads and writes only act when Script is a PowerSupplyMonitor; for any
        // other script nothing is queued and no error is raised.
        var script = Script as PowerSupplyMonitor;
        if (script != null)
        {
            ExecuteReadWriteFunction(() => script.RefreshFeatureData(ReadNode), FeatureSet.SrPowerSupply.Values);
        }
    }

    public override void WriteConfiguration()
    {
        var script = Script as PowerSupplyMonitor;
        if (script != null)
        {
            // Payload order is current select, auto disable, heart beat, last gasp; Convert.ToByte
            // gives 1 for true and 0 for false, so true, false, true, true becomes {1, 0, 1, 1}.
            // The bytes are taken when this method runs, not when the queued action executes.
            var data = new byte[4];
            data[0] = Convert.ToByte(Data.CurrentSelect.Value);
            data[1] = Convert.ToByte(Data.AutoDisable.Value);
            data[2] = Convert.ToByte(Data.HeartBeat.Value);
            data[3] = Convert.ToByte(Data.LastGasp.Value);

            ExecuteReadWriteFunction(() =>
            {
                script.QueueFeatureWrite(data, WriteNode);
            }, FeatureSet.SrPowerSupply.Values);
        }
    }

    public override void HandleFeatureDataReceived(string featureName)
    {
        // Received values go into TemporaryStorage, not Model; each table is read at row 0, so a
        // table with no rows throws IndexOutOfRangeException.
        if (featureName == FeatureSet.SrPowerSupply.Enabled)
        {
            DataTable table = Script.GetData(featureName);
            TemporaryStorage.FeatureEnabled = (bool) table.Rows[0][FeatureSet.SrPowerSupply.Enabled];
        }
        else if (featureName == FeatureSet.SrPowerSupply.Values)
        {
            // A Values reply is spread over four tables, one per option, each fetched from the
            // script by that option's name.
            DataTable currentSelectTable =
                Script.GetData(FeatureSet.SrPowerSupply.SrPsuCurrentSelect);
            TemporaryStorage.CurrentSelect.Value =
                (bool) currentSelectTable.Rows[0][FeatureSet.SrPowerSupply.SrPsuCurrentSelect];

            DataTable autoDisableTable =
                Script.GetData(FeatureSet.SrPowerSupply.SrPsuAutoDisable);
            TemporaryStorage.AutoDisable.Value =
                (bool) autoDisableTable.Rows[0][FeatureSet.SrPowerSupply.SrPsuAutoDisable];

            DataTable heartBeatTable =
                Script.GetData(FeatureSet.SrPowerSupply.SrPsuHeartBeat);
            TemporaryStorage.HeartBeat.Value =
                (bool) heartBeatTable.Rows[0][FeatureSet.SrPowerSupply.SrPsuHeartBeat];

            DataTable lastGaspTable =
                Script.GetData(FeatureSet.SrPowerSupply.SrPsuLastGasp);
            TemporaryStorage.LastGasp.Value =
                (bool)lastGaspTable.Rows[0][FeatureSet.SrPowerSupply.SrPsuLastGasp];
        }
    }

    /// <summary>
    /// Both helpers cast Script to SrPowerSupplyScriptBase and throw InvalidCastException for any
    /// other script type.
    /// </summary>
    private void InternalRead()
    {
        ((SrPowerSupplyScriptBase) Script).QueueReadEnabled(ReadNode);
    }

    /// <summary>
    /// The written value comes from the live Model, not from TemporaryStorage.
    /// </summary>
    private void InternalWrite()
    {
        ((SrPowerSupplyScriptBase) Script).QueueWriteEnabled(Model.FeatureEnabled, WriteNode);
    }
}
