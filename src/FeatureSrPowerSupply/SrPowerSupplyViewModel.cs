using FeatureGenerics.ViewModel;

namespace FeatureSrPowerSupply
{
    /// <summary>
    /// The ViewModel for the SR Power Supply feature.
    /// </summary>
    public sealed class SrPowerSupplyViewModel : SrPowerSupplyViewModelData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SrPowerSupplyViewModel"/> class.
        /// </summary>
        public SrPowerSupplyViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base (featureId, readableName, featureVersion, featureIdExtension)
        {
            // Subscribes in the constructor so the view model raises change events from the start.
            SubscribeEvents();
        }

        public override void Copy(FeatureViewModel model)
        {
            // Events are off during the copy so copying each value does not raise its own change;
            // one change is raised at the end instead.
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();

            InvokeViewModelChanged(false);
        }
    }
}
