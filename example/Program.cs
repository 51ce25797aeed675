// Does the host program's part: loads the plug-in, fills its view model from the device's
// properties, reads and writes the device's memory bank, and saves and loads the feature data.
using System;
using System.Linq;

using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Stubs;

var device = new DeviceStandIn();
var node = new NetworkNode();
IFeaturePlugin plugin = new FeatureSrPowerSupply.FeatureSrPowerSupply();

// All four Has flags are set, and SrPsuEnabled fills FeatureEnabled; the four value properties
// stay null, so the model keeps its own values, which are false at first.
var properties = new DevicePropertiesStandIn { HasSrPsuCurrentSelect = true, HasSrPsuAutoDisable = true, HasSrPsuHeartBeat = true, HasSrPsuLastGasp = true, SrPsuEnabled = true };
// The cast to the concrete view model gives typed access to CurrentSelect and HeartBeat further
// down.
var viewModel = (FeatureSrPowerSupply.SrPowerSupplyViewModel)plugin.GetViewModel(2);
plugin.InitializeViewModel(properties, viewModel);
Print("From the device properties", viewModel);

// The handler clones the view model into TempModel, and reads fill that clone, while Model stays
// the one the host edits.
var dataHandler = plugin.GetDataHandler(viewModel);
dataHandler.ErrorMessage += (message, exception) => Console.WriteLine($"Error: {message}");

// Each new script is subscribed to by the handler, so a read's FeatureDataReceived reaches it and
// fills TempModel.
dataHandler.Script = plugin.GetScript(ScriptConstants.GetItems, device);
dataHandler.ReadNode = node;
dataHandler.ReadEnabled();
dataHandler.ReadConfiguration();
Print("Read from the device", dataHandler.TempModel);

viewModel.CurrentSelect.Value = true;
viewModel.HeartBeat.Value = true;
dataHandler.Script = plugin.GetScript(ScriptConstants.SetItems, device);
dataHandler.WriteNode = node;
dataHandler.WriteEnabled();
dataHandler.WriteConfiguration();
var bank = device.GetMemoryBank(node, dataHandler.Script.UsedMemoryBanks()[0]);
Console.WriteLine($"Memory bank: {BitConverter.ToString(bank.Data)}, locked: {bank.Locked}");

var fileDataHandler = (IFileDataHandler)dataHandler;
var featureData = fileDataHandler.GetFeatureData(true);
Console.WriteLine($"Saved version {featureData.FeatureVersion}: {string.Join(", ", featureData.ItemData.Keys)}");
// SetFeatureData returns a fresh view model built from the saved tables, leaving the handler's
// models alone.
Print("Loaded", fileDataHandler.SetFeatureData(featureData, true, true));

static void Print(string title, FeatureViewModel model)
{
    Console.WriteLine($"{title}: enabled {model.FeatureEnabled}, {string.Join(", ", model.Parameters.Values.Select(parameter => $"{parameter.DisplayName} {parameter.Value}"))}");
}
