/*
 * Checks that GetScript gives GetItems and SetItems scripts that both use only bank 6, and null
 * for any other script id.
 */
using System.Collections.Generic;

using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using Stubs;
using Xunit;

public class ScriptTests
{
    private readonly IFeaturePlugin _plugin = new FeatureSrPowerSupply.FeatureSrPowerSupply();

    [Fact]
    public void GetScriptServesGetItemsAndSetItemsOnTheFeatureBankAndNothingElse()
    {
        var device = new DeviceStandIn();

        Assert.Equal(new List<ushort> { 6 }, _plugin.GetScript(ScriptConstants.GetItems, device).UsedMemoryBanks());
        Assert.Equal(new List<ushort> { 6 }, _plugin.GetScript(ScriptConstants.SetItems, device).UsedMemoryBanks());
        // An unknown id gives null and does not throw.
        Assert.Null(_plugin.GetScript("OtherItems", device));
    }
}
