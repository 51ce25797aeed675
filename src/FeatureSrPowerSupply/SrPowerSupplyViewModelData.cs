namespace FeatureSrPowerSupply
{
    using System.Collections.Generic;

    using FeatureGenerics;
    using FeatureGenerics.ViewModel;

    using Utility.FeatureSet;

    /// <summary>
    /// View model data for FeatureSrPowerSupply
    /// </summary>
    public class SrPowerSupplyViewModelData : FeatureViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SrPowerSupplyViewModelData"/> class.
        /// </summary>
        /// <param name="featureId">
        /// The featureId
        /// </param>
        /// <param name="readableName">
        /// The readableName
        /// </param>
        /// <param name="featureVersion">
        /// The featureVersion
        /// </param>
        /// <param name="featureIdExtension">
        /// The featureIdExtension
        /// </param>
        public SrPowerSupplyViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // The dictionary must exist before SetDefaultValues runs, because the defaults are
            // written through it; reversing these two calls would fail on the first lookup.
            this.InitializeParameterDictionary();
            this.SetDefaultValues();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SrPowerSupplyViewModelData"/> class.
        /// </summary>
        /// <param name="model">
        /// The model to copy
        /// </param>
        private SrPowerSupplyViewModelData(SrPowerSupplyViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // A copied instance gets its own parameter objects here, so editing the clone's values
            // never changes the source model's parameters.
            this.InitializeParameterDictionary();
            this.HasLastGasp = model.HasLastGasp;
            this.HasHeartBeat = model.HasHeartBeat;
            this.HasAutoDisable = model.HasAutoDisable;
            this.HasCurrentSelect = model.HasCurrentSelect;
            // Flags are set before the base copy, so when the base copy runs the support flags
            // already match the source.
            base.Copy(model);
        }

        /// <summary>
        /// Gets or sets a value indicating whether 'HasCurrentSelect' is supported
        /// </summary>
        /// <remarks>
        /// Containing Application View can use this flag to display/hide 'SwitchPsuOnCurrentSelect' based on feature version
        /// </remarks>
        public bool HasCurrentSelect { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether 'HasAutoDisable' is supported
        /// </summary>
        /// <remarks>
        /// Containing Application View can use this flag to display/hide 'SrPsuAutoDisable' based on feature version
        /// </remarks>
        public bool HasAutoDisable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether 'HasHeartBeat' is supported
        /// </summary>
        /// <remarks>
        /// Containing Application View can use this flag to display/hide 'SrPsuHeartBeat' based on feature version
        /// </remarks>
        public bool HasHeartBeat { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether 'HasLastGasp' is supported
        /// </summary>
        /// <remarks>
        /// Containing Application View can use this flag to display/hide 'SrPsuLastGasp' based on feature version
        /// </remarks>
        public bool HasLastGasp { get; set; }

        /// <summary>
        /// Gets the CurrentSelect.
        /// </summary>
        public Parameter<bool> CurrentSelect => (Parameter<bool>)this.Parameters[FeatureSet.SrPowerSupply.SrPsuCurrentSelect];

        /// <summary>
        /// Gets the AutoDisable.
        /// </summary>
        public Parameter<bool> AutoDisable => (Parameter<bool>)this.Parameters[FeatureSet.SrPowerSupply.SrPsuAutoDisable];

        /// <summary>
        /// Gets the HeartBeat.
        /// </summary>
        public Parameter<bool> HeartBeat => (Parameter<bool>)this.Parameters[FeatureSet.SrPowerSupply.SrPsuHeartBeat];

        /// <summary>
        /// Gets the LastGasp.
        /// </summary>
        public Parameter<bool> LastGasp => (Parameter<bool>)this.Parameters[FeatureSet.SrPowerSupply.SrPsuLastGasp];

        /// <summary>
        /// Makes a clone of the model's data
        /// </summary>
        /// <returns>A cloned instance of the model</returns>
        public override object Clone()
        {
            // A private copy constructor is used so the clone gets its own parameter dictionary
            // rather than sharing this one.
            return new SrPowerSupplyViewModelData(this);
        }

        /// <summary>
        /// Returns a value indicating whether the FeatureViewModel objects are equal.
        /// This only looks at properties that can be set in the device. 
        /// It excludes FeatureVersion 
        /// </summary>
        /// <param name="other">
        /// A FeatureViewModel to compare with the system
        /// </param>
        /// <param name="compareEnable">
        /// A value indicating whether the FeatureEnabled should be compared
        /// </param>
        /// <param name="compareConfiguration">
        /// A value indicating whether the configuration of the feature should be compared 
        /// </param>
        /// <returns>
        /// A value indicating whether the FeatureViewModels are equal
        /// </returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // A null or differently typed model never compares equal, so a mismatched feature
            // reads as a configuration difference.
            var convertedModel = other as SrPowerSupplyViewModelData;
            if (convertedModel == null)
            {
                return false;
            }

            // Support flags are not passed to the comparison; only values that can be set in the
            // device are compared.
            return this.EqualsWithParams(convertedModel, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// Copies the data from the model to the view.
        /// </summary>
        /// <param name="model">
        /// The model containing the data to copy
        /// </param>
        public override void Copy(FeatureViewModel model)
        {
            var srPowerSupplyViewModel = model as SrPowerSupplyViewModelData;
            if (srPowerSupplyViewModel == null)
            {
                throw new System.ArgumentException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, nameof(SrPowerSupplyViewModelData)));
            }

            // The support flags travel with the values, so a copy taken from a device model keeps
            // which options that device reports as supported.
            this.HasCurrentSelect = srPowerSupplyViewModel.HasCurrentSelect;
            this.HasLastGasp = srPowerSupplyViewModel.HasLastGasp;
            this.HasHeartBeat = srPowerSupplyViewModel.HasHeartBeat;
            this.HasAutoDisable = srPowerSupplyViewModel.HasAutoDisable;
            // Parameter values and the enabled state are handled by the base copy; only the four
            // support flags are copied here.
            base.Copy(model);
            // Listeners are told only after every field has been copied, so they never see a
            // half-copied model.
            this.InvokeViewModelChanged(false);
        }

        /// <summary>
        /// The Initialization method for the WithParams FeatureViewModelData class to add the provided parameters to the Dictionary
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // Each call builds fresh parameter objects and replaces any earlier dictionary, so
            // references taken from the old parameters stop tracking this model.
            this.Parameters = new Dictionary<string, Parameter>
            {
                                    { FeatureSet.SrPowerSupply.SrPsuCurrentSelect, new Parameter<bool>(FeatureSet.SrPowerSupply.SrPsuCurrentSelect, Strings.CurrentSelectName) },
                                    { FeatureSet.SrPowerSupply.SrPsuAutoDisable, new Parameter<bool>(FeatureSet.SrPowerSupply.SrPsuAutoDisable, Strings.AutoDisableName) },
                                    { FeatureSet.SrPowerSupply.SrPsuHeartBeat, new Parameter<bool>(FeatureSet.SrPowerSupply.SrPsuHeartBeat, Strings.HeartBeatName) },
                                    { FeatureSet.SrPowerSupply.SrPsuLastGasp, new Parameter<bool>(FeatureSet.SrPowerSupply.SrPsuLastGasp, Strings.LastGaspName) },
            };
        }

        /// <summary>
        /// Initializes the data to the default values
        /// </summary>
        private void SetDefaultValues()
        {
            // The backing field is set directly rather than through FeatureEnabled, so no change
            // is announced while the object is still being built.
            this._enabled = false;
            this.CurrentSelect.Value = false;
            this.AutoDisable.Value = false;
            this.HeartBeat.Value = false;
            this.LastGasp.Value = false;
        }
    }
}
