/*
 * Tests the view model the plug-in creates and how it is filled and compared. The tests cover its
 * defaults and display names, Clone and Copy, EqualsViewModelFromDevice, and InitializeViewModel
 * from device properties. OtherFeatureViewModel and OtherDeviceProperties are minimal foreign
 * types, used to see that the plug-in refuses or skips what is not its own. Values reads the four
 * settings in a fixed order: current select, auto disable, heart beat, last gasp.
 */
using System;
using System.Collections.Generic;

using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using FeatureSrPowerSupply;
using Stubs;
using Xunit;

public class ViewModelTests
{
    private readonly IFeaturePlugin _plugin = new FeatureSrPowerSupply.FeatureSrPowerSupply();

    [Fact]
    public void GetViewModelGivesTheFeatureWithEverythingOffAndNamedSettings()
    {
        var model = NewModel();

        Assert.Equal(FeatureSet.SrPowerSupply.FeatureId, model.FeatureId);
        Assert.Equal(FeatureSet.SrPowerSupply.ShortName, model.ReadableName);
        Assert.Equal(2, model.FeatureVersion);
        Assert.False(model.FeatureEnabled);
        Assert.Equal(new[] { false, false, false, false }, Values(model));
        Assert.Equal(new[] { "Current select", "Auto disable", "Heart beat", "Last gasp" }, new[] { model.CurrentSelect.DisplayName, model.AutoDisable.DisplayName, model.HeartBeat.DisplayName, model.LastGasp.DisplayName });
    }

    [Fact]
    public void CloneHasItsOwnParametersAndCopyTakesValuesAndFlagsOfTheSameFeatureOnly()
    {
        var model = NewModel();
        // The clone must have its own Parameter objects, so setting the clone's HeartBeat leaves
        // the original false.
        var clone = (SrPowerSupplyViewModelData)model.Clone();
        clone.HeartBeat.Value = true;
        Assert.False(model.HeartBeat.Value);

        var source = NewModel();
        source.FeatureEnabled = true;
        source.CurrentSelect.Value = true;
        source.HeartBeat.Value = true;
        source.HasCurrentSelect = true;
        source.HasHeartBeat = true;
        // The base Copy takes only FeatureEnabled and parameter values, but the Has flags are
        // expected to come across as well.
        model.Copy(source);

        Assert.True(model.FeatureEnabled);
        Assert.Equal(new[] { true, false, true, false }, Values(model));
        Assert.Equal(new[] { true, false, true, false }, new[] { model.HasCurrentSelect, model.HasAutoDisable, model.HasHeartBeat, model.HasLastGasp });
        // Copying from another feature's model must throw ArgumentException.
        Assert.Throws<ArgumentException>(() => model.Copy(new OtherFeatureViewModel()));
    }

    [Fact]
    public void EqualsViewModelFromDeviceComparesWhatItsFlagsSelect()
    {
        var model = NewModel();
        var fromDevice = (SrPowerSupplyViewModelData)model.Clone();
        fromDevice.FeatureEnabled = true;
        // With only compareEnable set, the differing FeatureEnabled makes them unequal; comparing
        // only configuration ignores it.
        Assert.False(model.EqualsViewModelFromDevice(fromDevice, true, false));
        Assert.True(model.EqualsViewModelFromDevice(fromDevice, false, true));

        fromDevice.FeatureEnabled = false;
        // Now only LastGasp differs, so the result turns on the configuration flag alone.
        fromDevice.LastGasp.Value = true;
        Assert.True(model.EqualsViewModelFromDevice(fromDevice, true, false));
        Assert.False(model.EqualsViewModelFromDevice(fromDevice, false, true));
        // A foreign model is unequal even with both flags off, so the type is checked whatever the
        // flags say.
        Assert.False(model.EqualsViewModelFromDevice(new OtherFeatureViewModel(), false, false));
    }

    [Fact]
    public void InitializeViewModelCopiesWhatThePropertiesReportAndKeepsTheRest()
    {
        var model = NewModel();
        // AutoDisable is set beforehand while SrPsuAutoDisable stays null, to show that a null
        // property keeps the model's value.
        model.AutoDisable.Value = true;
        var properties = new DevicePropertiesStandIn
        {
            HasSrPsuCurrentSelect = true,
            HasSrPsuAutoDisable = false,
            HasSrPsuHeartBeat = true,
            SrPsuEnabled = true,
            SrPsuCurrentSelect = true,
            SrPsuHBEnable = false,
            SrPsuLastGaspEnable = true,
        };

        _plugin.InitializeViewModel(properties, model);

        Assert.True(model.FeatureEnabled);
        // HasSrPsuAutoDisable false and the null HasSrPsuLastGasp both leave their flags false.
        Assert.Equal(new[] { true, false, true, false }, new[] { model.HasCurrentSelect, model.HasAutoDisable, model.HasHeartBeat, model.HasLastGasp });
        // CurrentSelect comes from SrPsuCurrentSelect, AutoDisable keeps its earlier true,
        // HeartBeat comes from SrPsuHBEnable, and LastGasp comes from SrPsuLastGaspEnable.
        Assert.Equal(new[] { true, true, false, true }, Values(model));
    }

    [Fact]
    public void InitializeViewModelSkipsOtherPropertiesAndRefusesANullOrForeignModel()
    {
        var model = NewModel();
        // Properties without IPropertiesSrPowerSupply are skipped without an exception, and the
        // model stays untouched.
        _plugin.InitializeViewModel(new OtherDeviceProperties(), model);
        Assert.False(model.FeatureEnabled);

        var properties = new DevicePropertiesStandIn { SrPsuEnabled = true };
        // A null model throws ArgumentException, while a foreign model throws InvalidCastException
        // with a message containing OtherFeature.
        Assert.Throws<ArgumentException>(() => _plugin.InitializeViewModel(properties, null));
        var exception = Assert.Throws<InvalidCastException>(() => _plugin.InitializeViewModel(properties, new OtherFeatureViewModel()));
        Assert.Contains("OtherFeature", exception.Message);
    }

    private static bool[] Values(SrPowerSupplyViewModelData model)
    {
        return new[] { model.CurrentSelect.Value, model.AutoDisable.Value, model.HeartBeat.Value, model.LastGasp.Value };
    }

    private SrPowerSupplyViewModel NewModel()
    {
        return (SrPowerSupplyViewModel)_plugin.GetViewModel(2);
    }

    private class OtherDeviceProperties : IDeviceProperties
    {
    }

    private class OtherFeatureViewModel : FeatureViewModel
    {
        public OtherFeatureViewModel()
            : base("OtherFeature", "Other feature", 1, null)
        {
            // The base constructor never builds Parameters, so the subclass has to call this;
            // otherwise Copy, Validate and the comparison would meet a null dictionary.
            InitializeParameterDictionary();
        }

        public override object Clone() => new OtherFeatureViewModel();

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration) => false;

        public override void InitializeParameterDictionary() => Parameters = new Dictionary<string, Parameter>();
    }
}
