using System;

using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;

using FeatureGenerics;
using FeatureGenerics.ViewModel;

using FeatureSrPowerSupply;

/// <summary>
/// A range of extension methods for loading the SR Power Supply feature from the Device
/// </summary>
// ReSharper disable once CheckNamespace CS1734
internal static class SrPowerSupplyPropertyMapper
{
    #region Loading Features from Device Interaction

    /// <summary>
    /// Updates the given viewModel to reflect what is in the device properties
    /// </summary>
    /// <param name="properties">
    /// The device properties to read from
    /// </param>
    /// <param name="model">
    /// The model to be updated with data extracted from the device properties
    /// </param>
    internal static void LoadFromDeviceProperties(this IDeviceProperties properties, FeatureViewModel model)
    {
        // A null model is reported as an argument error before the type check, so the type message
        // can safely read model.FeatureId.
        if (model == null)
        {
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        var srPowerSupplyViewModel = model as SrPowerSupplyViewModelData;
        if (srPowerSupplyViewModel == null)
        {
            // The message names the FeatureId of the model that was passed, not the expected type,
            // to show which feature was routed here by mistake.
            throw new InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
        }

        (properties as IPropertiesSrPowerSupply).LoadFromDeviceProperties(srPowerSupplyViewModel);
    }

    /// <summary>
    /// Update the given SrPowerSupplyViewModelData with the contents of the IPropertiesSrPowerSupply
    /// </summary>
    /// <param name="properties">
    /// The properties containing the relevant Feature's info which are to be copied
    /// </param>
    /// <param name="viewModel">
    /// The viewModel to be updated
    /// </param>
    private static void LoadFromDeviceProperties(this IPropertiesSrPowerSupply properties, SrPowerSupplyViewModelData viewModel)
    {
        // A device whose properties lack the SR power supply interface gives null after the cast
        // above and is skipped, leaving the model unchanged. A feature version of zero or below is
        // also skipped.
        if (properties == null || viewModel.FeatureVersion <= 0)
        {
            return;
        }

        // Every load goes through the V2 path, whatever positive feature version the model has.
        properties.LoadPropertiesV2FromDevice(viewModel);
    }

    /// <summary>
    /// Load the support flags and values that the device reports into the view model
    /// </summary>
    /// <param name="properties">The interface whose properties we'll be reading</param>
    /// <param name="viewModel">The view model to put the configuration into</param>
    private static void LoadPropertiesV2FromDevice(this IPropertiesSrPowerSupply properties, SrPowerSupplyViewModelData viewModel)
    {
        // Each value is copied only when the device reported it; a null leaves the model's current
        // value, such as the false default, in place. The support flags are loaded first, and then
        // the values.
        if (properties.HasSrPsuCurrentSelect != null)
        {
            viewModel.HasCurrentSelect = properties.HasSrPsuCurrentSelect.Value;
        }

        if (properties.HasSrPsuAutoDisable != null)
        {
            viewModel.HasAutoDisable = properties.HasSrPsuAutoDisable.Value;
        }

        if (properties.HasSrPsuHeartBeat != null)
        {
            viewModel.HasHeartBeat = properties.HasSrPsuHeartBeat.Value;
        }

        if (properties.HasSrPsuLastGasp != null)
        {
            viewModel.HasLastGasp = properties.HasSrPsuLastGasp.Value;
        }

        if (properties.SrPsuEnabled != null)
        {
            viewModel.FeatureEnabled = properties.SrPsuEnabled.Value;
        }

        if (properties.SrPsuCurrentSelect != null)
        {
            viewModel.CurrentSelect.Value = properties.SrPsuCurrentSelect.Value;
        }

        if (properties.SrPsuAutoDisable != null)
        {
            viewModel.AutoDisable.Value = properties.SrPsuAutoDisable.Value;
        }

        // The device's HB-enable value is loaded into the HeartBeat parameter.
        if (properties.SrPsuHBEnable != null)
        {
            viewModel.HeartBeat.Value = properties.SrPsuHBEnable.Value;
        }

        if (properties.SrPsuLastGaspEnable != null)
        {
            viewModel.LastGasp.Value = properties.SrPsuLastGaspEnable.Value;
        }
    }

    #endregion Loading Features from Device Interaction
}
