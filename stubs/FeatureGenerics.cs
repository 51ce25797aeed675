// Stand-in for the host program's FeatureGenerics library: the base classes and interfaces of a
// feature plug-in, with only the members that the plug-in and its host use.
namespace FeatureGenerics
{
    using System;

    /// <summary>
    /// The messages shared by the features.
    /// </summary>
    public static class FeatureGenericStrings
    {
        public const string Validator_ViewModelIsNull = "The view model is null.";

        public const string Validator_ViewModelTypeIncorrect = "The view model is not of the expected type: {0}.";

        public const string DataHandler_Error_FeatureDataIsInvalid = "The data of feature {0} is invalid.";

        public const string DataHandler_Error_WhileLoadingFeatureValues = "The values of feature {0} could not be loaded.";

        public const string DataHandler_Error_LoadedDataIsNotValid = "The loaded data of feature {0} is not valid.";
    }

    /// <summary>
    /// A setting of a feature, with an id, a display name and a value.
    /// </summary>
    public class Parameter
    {
        private object _value;

        public Parameter(string id, string displayName)
        {
            Id = id;
            DisplayName = displayName;
        }

        public event EventHandler ValueChanged;

        public string Id { get; }

        public string DisplayName { get; }

        public object Value
        {
            get => _value;
            set
            {
                if (!Equals(_value, value))
                {
                    _value = value;
                    ValueChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }

    /// <summary>
    /// A setting whose value is of type <typeparamref name="T"/>.
    /// </summary>
    public class Parameter<T> : Parameter
    {
        public Parameter(string id, string displayName)
            : base(id, displayName)
        {
            base.Value = default(T);
        }

        public new T Value
        {
            get => (T)base.Value;
            set => base.Value = value;
        }
    }
}

namespace FeatureGenerics.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The settings of a feature as the host shows them: its enabled state and its parameters.
    /// </summary>
    public abstract class FeatureViewModel : ICloneable
    {
        protected bool _enabled;

        private bool _eventsSubscribed;

        protected FeatureViewModel(string featureId, string readableName, int featureVersion, int? featureIdExtension)
        {
            FeatureId = featureId;
            ReadableName = readableName;
            FeatureVersion = featureVersion;
            FeatureIdExtension = featureIdExtension;
        }

        /// <summary>
        /// Raised when the model changes; the argument tells whether a single value was edited.
        /// </summary>
        public event EventHandler<bool> ViewModelChanged;

        public string FeatureId { get; }

        public string ReadableName { get; }

        public int FeatureVersion { get; }

        public int? FeatureIdExtension { get; }

        public Dictionary<string, Parameter> Parameters { get; protected set; }

        public bool IsValid { get; private set; } = true;

        public bool FeatureEnabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                if (_eventsSubscribed)
                {
                    InvokeViewModelChanged(true);
                }
            }
        }

        public abstract object Clone();

        public abstract bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration);

        public abstract void InitializeParameterDictionary();

        public virtual void Copy(FeatureViewModel model)
        {
            FeatureEnabled = model.FeatureEnabled;
            foreach (var parameter in Parameters)
            {
                parameter.Value.Value = model.Parameters[parameter.Key].Value;
            }
        }

        public void Validate()
        {
            IsValid = Parameters.Values.All(parameter => parameter.Value != null);
        }

        protected bool EqualsWithParams(FeatureViewModel other, bool compareEnable, bool compareParameters)
        {
            return (!compareEnable || FeatureEnabled == other.FeatureEnabled)
                && (!compareParameters || Parameters.All(parameter => Equals(parameter.Value.Value, other.Parameters[parameter.Key].Value)));
        }

        protected void InvokeViewModelChanged(bool valueEdited)
        {
            ViewModelChanged?.Invoke(this, valueEdited);
        }

        protected void SubscribeEvents()
        {
            _eventsSubscribed = true;
            foreach (var parameter in Parameters.Values)
            {
                parameter.ValueChanged += OnParameterValueChanged;
            }
        }

        protected void UnsubscribeEvents()
        {
            _eventsSubscribed = false;
            foreach (var parameter in Parameters.Values)
            {
                parameter.ValueChanged -= OnParameterValueChanged;
            }
        }

        private void OnParameterValueChanged(object sender, EventArgs e)
        {
            InvokeViewModelChanged(true);
        }
    }
}

namespace FeatureGenerics.DataHandler
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using FeatureGenerics.Scripts;
    using FeatureGenerics.ViewModel;
    using NetworkLayout;
    using Utility.FeatureSet;

    /// <summary>
    /// A feature's saved data: one table per item.
    /// </summary>
    public class FeatureData
    {
        public FeatureData(string featureId, int? featureIdExtension, int featureVersion)
        {
            FeatureId = featureId;
            FeatureIdExtension = featureIdExtension;
            FeatureVersion = featureVersion;
        }

        public string FeatureId { get; }

        public int? FeatureIdExtension { get; }

        public int FeatureVersion { get; set; }

        public Dictionary<string, FeatureItemData> ItemData { get; } = new Dictionary<string, FeatureItemData>();
    }

    /// <summary>
    /// One item of a feature's saved data.
    /// </summary>
    public class FeatureItemData
    {
        public string ItemName { get; set; }

        public DataTable FeatureData { get; set; }
    }

    /// <summary>
    /// Moves a feature's settings between its view model and a device through a script.
    /// </summary>
    public abstract class FeatureDataHandlerBase
    {
        private FeatureScript _script;

        protected FeatureDataHandlerBase(FeatureViewModel model, FeatureDefinition feature)
        {
            Model = model;
            TempModel = (FeatureViewModel)model?.Clone();
            FeatureId = feature.FeatureId;
        }

        /// <summary>
        /// Raised with a message and the exception behind it, if any, when a job fails.
        /// </summary>
        public event Action<string, Exception> ErrorMessage;

        public FeatureViewModel Model { get; }

        /// <summary>
        /// Gets the model that reads from the device fill.
        /// </summary>
        public FeatureViewModel TempModel { get; }

        public string FeatureId { get; }

        public NetworkNode ReadNode { get; set; }

        public NetworkNode WriteNode { get; set; }

        public FeatureScript Script
        {
            get => _script;
            set
            {
                _script = value;
                if (_script != null)
                {
                    _script.FeatureDataReceived += HandleFeatureDataReceived;
                }
            }
        }

        public abstract void ReadEnabled();

        public abstract void WriteEnabled();

        public abstract void ReadConfiguration();

        public abstract void WriteConfiguration();

        public abstract void HandleFeatureDataReceived(string featureName);

        protected void InvokeErrorMessage(string message, Exception exception)
        {
            ErrorMessage?.Invoke(message, exception);
        }

        protected void ExecuteReadWriteFunction(Action function, string featureName)
        {
            try
            {
                function();
            }
            catch (Exception exception)
            {
                InvokeErrorMessage($"{featureName}: {exception.Message}", exception);
            }
        }
    }
}

namespace FeatureGenerics.Interfaces
{
    using System.Collections.Generic;

    using CommLayer;
    using DeviceLayerInterface;
    using FeatureGenerics.DataHandler;
    using FeatureGenerics.Scripts;
    using FeatureGenerics.ViewModel;
    using NetworkLayout;
    using Utility;

    /// <summary>
    /// What the host loads a feature plug-in through.
    /// </summary>
    public interface IFeaturePlugin
    {
        string FeatureId { get; }

        FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null);

        FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null);

        void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null);

        FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null);
    }

    /// <summary>
    /// Saves and loads a feature's settings as feature data.
    /// </summary>
    public interface IFileDataHandler
    {
        bool IsDataValidForSaving();

        FeatureData GetFeatureData(bool allowSaving);

        FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration);
    }

    /// <summary>
    /// Converts a feature's data between its versions.
    /// </summary>
    public interface IFeatureConversion
    {
        bool ConversionPossible(FeatureData data, int targetVersion);

        void ConvertData(FeatureData data, int targetVersion, List<string> warnings);
    }

    /// <summary>
    /// The features of a device.
    /// </summary>
    public interface IFeatures
    {
    }
}

namespace FeatureGenerics.Scripts
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using CommLayer;
    using CommLayerInterface;
    using NetworkLayout;

    /// <summary>
    /// The ids of the scripts a plug-in serves.
    /// </summary>
    public static class ScriptConstants
    {
        public const string GetItems = "GetItems";

        public const string SetItems = "SetItems";
    }

    /// <summary>
    /// Runs a feature's reads and writes on a device and keeps what it read in tables.
    /// </summary>
    public abstract class FeatureScript
    {
        private readonly ICommunicationManager _commManager;

        protected FeatureScript(ICommunicationManager commManager)
        {
            _commManager = commManager;
        }

        /// <summary>
        /// Raised with the feature name once a read's replies are in its tables.
        /// </summary>
        public event Action<string> FeatureDataReceived;

        protected Dictionary<string, DataTable> FeatureData { get; } = new Dictionary<string, DataTable>();

        public DataTable GetData(string featureName)
        {
            return FeatureData[featureName];
        }

        public abstract List<ushort> UsedMemoryBanks();

        protected void QueueAction(Action action, string featureName, ReadWriteStatus status, NetworkNode node)
        {
            action();
            if (status == ReadWriteStatus.Read)
            {
                FeatureDataReceived?.Invoke(featureName);
            }
        }

        protected void ReadMemoryBank(ushort bank, byte offset, byte length, Action<CommunicationMessage> handler, NetworkNode node)
        {
            handler(_commManager.ReadMemoryBank(node, bank, offset, length));
        }

        protected void WriteMemoryBank(ushort bank, byte offset, byte[] data, NetworkNode node)
        {
            if (!_commManager.WriteMemoryBank(node, bank, offset, data))
            {
                throw new InvalidOperationException($"The device refused the write to memory bank {bank}.");
            }
        }

        protected void UnlockMemoryBank(ushort bank, NetworkNode node)
        {
            _commManager.UnlockMemoryBank(node, bank);
        }

        protected void LockMemoryBank(ushort bank, NetworkNode node)
        {
            _commManager.LockMemoryBank(node, bank);
        }
    }
}
