/*
 * Connects the SR power supply feature to the plugin host through IFeaturePlugin. It reports the
 * feature id, gives out a PowerSupplyMonitor script for item reads and writes, and creates the
 * view model. It also fills the view model from device properties and wraps it in a data handler.
 */
namespace FeatureSrPowerSupply
{
    using CommLayer;
    using DeviceLayerInterface;
    using FeatureGenerics.DataHandler;
    using FeatureGenerics.Interfaces;
    using FeatureGenerics.Scripts;
    using FeatureGenerics.ViewModel;
    using NetworkLayout;
    using Utility;

    /// <summary>
    /// Class for 'FeatureSrPowerSupply'.
    /// </summary>
    public class FeatureSrPowerSupply : IFeaturePlugin
    {
        /// <inheritdoc />
        public string FeatureId
        {
            get
            {
                return FeatureSet.SrPowerSupply.FeatureId;
            }
        }

        /// <inheritdoc />
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null)
        {
            // Both are served by PowerSupplyMonitor, which reads and writes the enabled state and
            // the settings alike; the data handler reads the settings only with this script.
            if (scriptId == ScriptConstants.GetItems)
            {
                // Each call creates a new monitor bound to the given communication manager, so no
                // script state carries over between calls.
                return new PowerSupplyMonitor(commManager);
            }
            else if (scriptId == ScriptConstants.SetItems)
            {
                return new PowerSupplyMonitor(commManager);
            }

            // Any other script id gets null, so callers must handle a missing script.
            return null;
        }

        /// <inheritdoc />
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null)
        {
            // The featureId, readableName and special-parameter arguments are ignored. The id and
            // short name always come from FeatureSet.
            return new SrPowerSupplyViewModel(FeatureSet.SrPowerSupply.FeatureId, FeatureSet.SrPowerSupply.ShortName, featureVersion, null);
        }

        /// <inheritdoc />
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            SrPowerSupplyPropertyMapper.LoadFromDeviceProperties(properties, viewModel);
        }

        /// <inheritdoc />
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The as cast hands the handler null when the view model is of another type.
            return new SrPowerSupplyDataHandler(viewModel as SrPowerSupplyViewModel);
        }
    }
}
