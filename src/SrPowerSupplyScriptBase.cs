/*
 * Serves as the base for SR power supply scripts: it owns a one-column bool table named Enabled in
 * FeatureData and queues enabled reads and writes, while subclasses build and handle the actual
 * messages.
 */
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using System.Data;
using Utility;

internal abstract class SrPowerSupplyScriptBase : FeatureScript
{
    protected SrPowerSupplyScriptBase(CommLayer.ICommunicationManager commManager)
        : base(commManager)
    {
        // Created in the constructor so the table exists before any queue call clears it or
        // SetEnabledValue adds to it.
        var table = new DataTable(FeatureSet.SrPowerSupply.Enabled);
        table.Columns.Add(FeatureSet.SrPowerSupply.Enabled, typeof(bool));
        FeatureData.Add(FeatureSet.SrPowerSupply.Enabled, table);
    }

    internal void QueueReadEnabled(NetworkNode node)
    {
        // Clearing before queuing drops the previous result, so Rows[0] afterwards holds only the
        // value from this request.
        FeatureData[FeatureSet.SrPowerSupply.Enabled].Clear();
        QueueAction(() => ReadSrPowerSupplyEnabledMessage(node), FeatureSet.SrPowerSupply.Enabled, ReadWriteStatus.Read, node);
    }

    internal void QueueWriteEnabled(bool enabled, NetworkNode node)
    {
        FeatureData[FeatureSet.SrPowerSupply.Enabled].Clear();
        QueueAction(() => WriteEnabledAt(enabled, node), FeatureSet.SrPowerSupply.Enabled, ReadWriteStatus.Write, node);
    }

    protected void SetEnabledValue(bool enabled)
    {
        // Each call appends a row; only the clear in the queue methods keeps the table at a single
        // row.
        FeatureData[FeatureSet.SrPowerSupply.Enabled].Rows.Add(enabled);
    }

    protected abstract void ReadSrPowerSupplyEnabledMessage(NetworkNode node);
    protected abstract void HandleMessage(CommunicationMessage message);
    protected abstract void WriteEnabledAt(bool enabled, NetworkNode node);
}
