/*
 * Tests saving and loading feature data through IFileDataHandler, with no device involved. Saving
 * checks which items GetFeatureData writes for a given feature version and set of supported flags.
 * Loading checks how SetFeatureData treats data of the same version, an older version, a newer
 * version or an unknown version. NewModel sets all four Has flags to the same value, and every
 * handler under test reports ErrorMessage into _errors. A refusal is expected as a null result
 * together with one recorded error.
 */
using System.Collections.Generic;

using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureSrPowerSupply;
using Xunit;

public class FeatureDataTests
{
    private readonly IFeaturePlugin _plugin = new FeatureSrPowerSupply.FeatureSrPowerSupply();
    private readonly List<string> _errors = new List<string>();

    [Fact]
    public void SavingVersion2AddsAnItemForEachSupportedSetting()
    {
        var model = NewModel(2);
        model.HasCurrentSelect = true;
        model.HasHeartBeat = true;
        var handler = Handler(model);

        Assert.True(handler.IsDataValidForSaving());
        var data = handler.GetFeatureData(true);

        Assert.Equal(2, data.FeatureVersion);
        // The order counts: Enabled comes first, then only the supported settings in their fixed
        // order, and unsupported AutoDisable and LastGasp get no item.
        Assert.Equal(new[] { FeatureSet.SrPowerSupply.Enabled, FeatureSet.SrPowerSupply.SrPsuCurrentSelect, FeatureSet.SrPowerSupply.SrPsuHeartBeat }, data.ItemData.Keys);
    }

    [Fact]
    public void SavingVersion1GivesOnlyTheEnabledItem()
    {
        var model = NewModel(1);
        model.HasCurrentSelect = true;

        // Version 1 saves only the Enabled item, even though a setting is marked as supported.
        Assert.Equal(new[] { FeatureSet.SrPowerSupply.Enabled }, Handler(model).GetFeatureData(true).ItemData.Keys);
    }

    [Fact]
    public void LoadingWhatWasSavedKeepsTheValues()
    {
        var model = NewModel(2, enabled: true, supported: true);
        model.CurrentSelect.Value = true;
        model.HeartBeat.Value = true;
        var handler = Handler(model);

        // A round trip through the same handler, with both enabled and configuration loading
        // allowed.
        var loaded = (SrPowerSupplyViewModelData)handler.SetFeatureData(handler.GetFeatureData(true), true, true);

        Assert.True(loaded.FeatureEnabled);
        Assert.Equal(new[] { true, false, true, false }, new[] { loaded.CurrentSelect.Value, loaded.AutoDisable.Value, loaded.HeartBeat.Value, loaded.LastGasp.Value });
        Assert.Empty(_errors);
    }

    [Fact]
    public void LoadingVersion1IntoVersion2TurnsTheSettingsOff()
    {
        var target = NewModel(2);
        target.CurrentSelect.Value = true;

        // Version 1 data carries only Enabled, so the target's CurrentSelect of true is reset to
        // false and not kept.
        var loaded = (SrPowerSupplyViewModelData)Handler(target).SetFeatureData(Saved(NewModel(1, enabled: true)), true, true);

        Assert.True(loaded.FeatureEnabled);
        Assert.Equal(new[] { false, false, false, false }, new[] { loaded.CurrentSelect.Value, loaded.AutoDisable.Value, loaded.HeartBeat.Value, loaded.LastGasp.Value });
    }

    [Fact]
    public void LoadingVersion2IntoVersion1NeedsTheFeatureOffOrNoLaterItems()
    {
        var handler = Handler(NewModel(1));

        var disabledWithLaterItems = Saved(NewModel(2, enabled: false, supported: true));
        // A disabled version 2 model saves only Enabled, even with every setting supported, as the
        // next line checks, so it loads into version 1.
        Assert.False(handler.SetFeatureData(disabledWithLaterItems, true, true).FeatureEnabled);
        Assert.Equal(new[] { FeatureSet.SrPowerSupply.Enabled }, disabledWithLaterItems.ItemData.Keys);
        // An enabled model with no supported settings also saves only Enabled and loads.
        Assert.True(handler.SetFeatureData(Saved(NewModel(2, enabled: true)), true, true).FeatureEnabled);
        Assert.Empty(_errors);

        // Enabled together with later items cannot go into version 1: the result is null and one
        // error is recorded.
        Assert.Null(handler.SetFeatureData(Saved(NewModel(2, enabled: true, supported: true)), true, true));
        Assert.Single(_errors);
    }

    [Fact]
    public void LoadingRefusesDataWithoutEnabledOrOfAnUnknownVersion()
    {
        var handler = Handler(NewModel(2));
        var withoutEnabled = Saved(NewModel(2));
        withoutEnabled.ItemData.Remove(FeatureSet.SrPowerSupply.Enabled);
        var unknownVersion = Saved(NewModel(2));
        // Version 3 counts as unknown here; each of the two refusals adds one error.
        unknownVersion.FeatureVersion = 3;

        Assert.Null(handler.SetFeatureData(withoutEnabled, true, true));
        Assert.Null(handler.SetFeatureData(unknownVersion, true, true));
        Assert.Equal(2, _errors.Count);
    }

    private SrPowerSupplyViewModel NewModel(int version, bool enabled = false, bool supported = false)
    {
        var model = (SrPowerSupplyViewModel)_plugin.GetViewModel(version);
        model.FeatureEnabled = enabled;
        // The chained assignment gives all four Has flags the same value.
        model.HasCurrentSelect = model.HasAutoDisable = model.HasHeartBeat = model.HasLastGasp = supported;
        return model;
    }

    private IFileDataHandler Handler(SrPowerSupplyViewModel model)
    {
        var handler = _plugin.GetDataHandler(model);
        handler.ErrorMessage += (message, exception) => _errors.Add(message);
        return (IFileDataHandler)handler;
    }

    private FeatureData Saved(SrPowerSupplyViewModel model)
    {
        // This handler has no error subscription, so _errors only holds errors from the handler
        // under test.
        return ((IFileDataHandler)_plugin.GetDataHandler(model)).GetFeatureData(true);
    }
}
