using System.Collections.Generic;
using System.Linq;

using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureSrPowerSupply;
using NetworkLayout;
using Stubs;
using Xunit;

public class DeviceTests
{
    /// <summary>
    /// The feature's memory bank, the same one ScriptTests expects both scripts to report.
    /// </summary>
    private const ushort Bank = 6;

    private readonly IFeaturePlugin _plugin = new FeatureSrPowerSupply.FeatureSrPowerSupply();
    private readonly DeviceStandIn _device = new DeviceStandIn();
    private readonly NetworkNode _node = new NetworkNode();
    private readonly List<string> _errors = new List<string>();
    private readonly SrPowerSupplyViewModel _model;
    private readonly FeatureDataHandlerBase _handler;

    public DeviceTests()
    {
        _model = (SrPowerSupplyViewModel)_plugin.GetViewModel(2);
        _handler = _plugin.GetDataHandler(_model);
        _handler.ReadNode = _node;
        _handler.WriteNode = _node;
        _handler.ErrorMessage += (message, exception) => _errors.Add(message);
    }

    [Fact]
    public void EnabledStateIsWrittenAndReadBack()
    {
        // The bank is fetched once and keeps its identity, so this reference sees every later
        // write and lock.
        var bank = _device.GetMemoryBank(_node, Bank);

        // On first, then off: the power supply is enabled only once the feature is turned off.
        foreach (var enabled in new[] { true, false })
        {
            _model.FeatureEnabled = enabled;
            Write(_handler.WriteEnabled);
            // The bank must be locked again after every write, whichever state was written.
            Assert.True(bank.Locked);
            Assert.Equal(!enabled, _device.IsPowerSupplyEnabled(_node));
            Read(_handler.ReadEnabled);
            Assert.Equal(enabled, _handler.TempModel.FeatureEnabled);
        }

        Assert.Empty(_errors);
    }

    [Fact]
    public void SettingsAreWrittenInTheirPositionsAndReadBack()
    {
        var bank = _device.GetMemoryBank(_node, Bank);
        _model.CurrentSelect.Value = true;
        _model.HeartBeat.Value = true;

        Write(_handler.WriteConfiguration);
        // The five bytes from offset 4 must match exactly, so a shift in the memory layout fails
        // here.
        Assert.Equal(new byte[] { 0, 1, 0, 1, 0 }, bank.Data.Skip(4).Take(5));
        Assert.True(bank.Locked);

        Read(_handler.ReadConfiguration);
        var read = (SrPowerSupplyViewModelData)_handler.TempModel;
        Assert.Equal(new[] { true, false, true, false }, new[] { read.CurrentSelect.Value, read.AutoDisable.Value, read.HeartBeat.Value, read.LastGasp.Value });
        Assert.Empty(_errors);
    }

    [Fact]
    public void RefusedWriteReachesTheHostAsAnErrorMessage()
    {
        _device.GetMemoryBank(_node, Bank).WriteProtected = true;

        Write(_handler.WriteConfiguration);

        Assert.Single(_errors);
    }

    private void Read(System.Action job)
    {
        // The Script setter subscribes the handler to each new script, and QueueAction raises
        // FeatureDataReceived after a read, which is how TempModel gets filled.
        _handler.Script = _plugin.GetScript(ScriptConstants.GetItems, _device);
        job();
    }

    private void Write(System.Action job)
    {
        _handler.Script = _plugin.GetScript(ScriptConstants.SetItems, _device);
        job();
    }
}
