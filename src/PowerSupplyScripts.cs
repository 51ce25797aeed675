/*
 * Reads and writes power-supply settings held in one memory bank of a network node, using the base
 * script's bank helpers. PowerSupplyDriver reads a single enabled flag, decodes it in
 * HandleMessage and passes it to SetEnabledValue. It writes the flag back by unlocking the bank,
 * writing a buffer and locking the bank again. PowerSupplyMonitor adds four boolean features, each
 * kept as a one-column DataTable in FeatureData. RefreshFeatureData clears those tables and queues
 * a read whose handler adds one row to each, while QueueFeatureWrite queues a raw byte write to
 * the same offset.
 */
using System.Collections.Generic;
using System.Data;
using CommLayer;
using CommLayer.InterfaceProxy;
using CommLayerInterface;
using Utility;
using NetworkLayout;

internal class PowerSupplyDriver : SrPowerSupplyScriptBase
{
	private readonly CommunicationInterfaceProxy _commInterfaceProxy;

	public PowerSupplyDriver( ICommunicationManager commManager )
		: base( commManager )
	{
		_commInterfaceProxy = new CommunicationInterfaceProxy( commManager );
	}

	/// <summary>
	/// Every bank call in both classes (unlock, read, write and lock) passes this same constant, so
	/// this is the only bank they touch.
	/// </summary>
	public override List<ushort> UsedMemoryBanks() => new List<ushort> { ( ushort )ConstantProvider.cb( 5 ) };

	protected override void ReadSrPowerSupplyEnabledMessage( NetworkNode node )
	{
		ReadMemoryBank( ( ushort )ConstantProvider.cb( 5 ), ( byte )ConstantProvider.cb( 3 ), ( byte )ConstantProvider.cb( 0 ), HandleMessage, node );
	}

	protected override void HandleMessage( CommunicationMessage message )
	{
		// The flag is true only when the byte equals the exact value WriteEnabledAt writes for
		// true; any other byte reads as disabled.
		var isEnabled = message.Data[ ConstantProvider.cb( 2 ) ] == ConstantProvider.cb( 0 );

		SetEnabledValue( isEnabled );
	}

	protected override void WriteEnabledAt( bool enabled, NetworkNode node )
	{
		if( !enabled )
		{
			_commInterfaceProxy.EnablePowerSupply( node );
		}

		// True maps to the same constant that HandleMessage compares against, so an enabled state
		// written here reads back as enabled.
		var enableValue = enabled ? ConstantProvider.cb( 0 ) : ConstantProvider.cb( 2 );

		// The write sits between unlock and lock, so the bank is locked again whenever the method
		// returns normally.
		UnlockMemoryBank( ( ushort )ConstantProvider.cb( 5 ), node );

		// The buffer length and the index written must stay in step with the offset and index that
		// HandleMessage reads.
		var data = new byte[ ConstantProvider.cb( 0 ) ];
		data[ ConstantProvider.cb( 2 ) ] = ( byte )enableValue;
		WriteMemoryBank( ( ushort )ConstantProvider.cb( 5 ), ( byte )ConstantProvider.cb( 3 ), data, node );

		LockMemoryBank( ( ushort )ConstantProvider.cb( 5 ), node );
	}
}

internal class PowerSupplyMonitor : PowerSupplyDriver
{
	public PowerSupplyMonitor( ICommunicationManager commManager )
		: base( commManager )
	{
		// Each feature gets its own table with one bool column, both named by the feature key, so
		// HandleSettingsMessage can add a row holding a single value.
		var currentSelectTable = new DataTable( FeatureSet.SrPowerSupply.SrPsuCurrentSelect );
		currentSelectTable.Columns.Add( FeatureSet.SrPowerSupply.SrPsuCurrentSelect, typeof( bool ) );
		FeatureData.Add( FeatureSet.SrPowerSupply.SrPsuCurrentSelect, currentSelectTable );

		var autoDisableTable = new DataTable( FeatureSet.SrPowerSupply.SrPsuAutoDisable );
		autoDisableTable.Columns.Add( FeatureSet.SrPowerSupply.SrPsuAutoDisable, typeof( bool ) );
		FeatureData.Add( FeatureSet.SrPowerSupply.SrPsuAutoDisable, autoDisableTable );

		var heartBeatTable = new DataTable( FeatureSet.SrPowerSupply.SrPsuHeartBeat );
		heartBeatTable.Columns.Add( FeatureSet.SrPowerSupply.SrPsuHeartBeat, typeof( bool ) );
		FeatureData.Add( FeatureSet.SrPowerSupply.SrPsuHeartBeat, heartBeatTable );

		var lastGaspTable = new DataTable( FeatureSet.SrPowerSupply.SrPsuLastGasp );
		lastGaspTable.Columns.Add( FeatureSet.SrPowerSupply.SrPsuLastGasp, typeof( bool ) );
		FeatureData.Add( FeatureSet.SrPowerSupply.SrPsuLastGasp, lastGaspTable );
	}

	internal void RefreshFeatureData( NetworkNode node )
	{
		// The tables are emptied before the read is queued so that the handler's Rows.Add starts
		// from empty tables instead of appending to earlier results.
		FeatureData[ FeatureSet.SrPowerSupply.SrPsuCurrentSelect ].Clear();

		FeatureData[ FeatureSet.SrPowerSupply.SrPsuAutoDisable ].Clear();

		FeatureData[ FeatureSet.SrPowerSupply.SrPsuHeartBeat ].Clear();

		FeatureData[ FeatureSet.SrPowerSupply.SrPsuLastGasp ].Clear();

		// Reads and writes are queued under the same feature list but with different
		// ReadWriteStatus values; the bank is read only when the queued action runs.
		QueueAction( () => ReadSettingsMessage( node ), FeatureSet.SrPowerSupply.Values, ( ReadWriteStatus )ConstantProvider.cb( 1 ), node );
	}

	/// <summary>
	/// The values are written as given, starting at the same offset that ReadSettingsMessage reads
	/// from. The caller must lay them out the way the read handler decodes them.
	/// </summary>
	internal void QueueFeatureWrite( byte[] values, NetworkNode node )
	{
		QueueAction( () => SetSrPsuStatus( values, node ), FeatureSet.SrPowerSupply.Values, ( ReadWriteStatus )ConstantProvider.cb( 3 ), node );
	}

	private void ReadSettingsMessage( NetworkNode node )
	{
		// Reads from the same offset that SetSrPsuStatus writes to and hands the reply to
		// HandleSettingsMessage.
		ReadMemoryBank( ( ushort )ConstantProvider.cb( 5 ), ( byte )ConstantProvider.cb( 6 ), ( byte )ConstantProvider.cb( 3 ), HandleSettingsMessage, node );
	}

	private void SetSrPsuStatus( byte[] values, NetworkNode node )
	{
		// This is the same unlock, write and lock sequence as WriteEnabledAt, but the caller's
		// array is passed through unchanged.
		UnlockMemoryBank( ( ushort )ConstantProvider.cb( 5 ), node );
		WriteMemoryBank( ( ushort )ConstantProvider.cb( 5 ), ( byte )ConstantProvider.cb( 6 ), values, node );
		LockMemoryBank( ( ushort )ConstantProvider.cb( 5 ), node );
	}

	private void HandleSettingsMessage( CommunicationMessage message )
	{
		// Each feature sits at its own index in the reply and, as in HandleMessage, is true only
		// when its byte equals that same constant.
		var isCurrentSelectEnabled = message.Data[ ConstantProvider.cb( 2 ) ] == ConstantProvider.cb( 0 );

		var isAutoDisableEnabled = message.Data[ ConstantProvider.cb( 0 ) ] == ConstantProvider.cb( 0 );

		var isHeartBeatEnabled = message.Data[ ConstantProvider.cb( 1 ) ] == ConstantProvider.cb( 0 );

		var isLastGaspEnabled = message.Data[ ConstantProvider.cb( 4 ) ] == ConstantProvider.cb( 0 );

		FeatureData[ FeatureSet.SrPowerSupply.SrPsuCurrentSelect ].Rows.Add( isCurrentSelectEnabled );

		FeatureData[ FeatureSet.SrPowerSupply.SrPsuAutoDisable ].Rows.Add( isAutoDisableEnabled );

		FeatureData[ FeatureSet.SrPowerSupply.SrPsuHeartBeat ].Rows.Add( isHeartBeatEnabled );

		FeatureData[ FeatureSet.SrPowerSupply.SrPsuLastGasp ].Rows.Add( isLastGaspEnabled );
	}
}
