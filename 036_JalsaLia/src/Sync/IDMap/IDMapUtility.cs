/*
 * Chooses an IIDMap implementation. getIDMap reads the location from the "idmap" composition
 * profile, but every location leads to getIDMapFromG2Env. That method picks the Mdb or SQL map
 * from the NextIDMap storage provider type and returns null for any other type.
 */
namespace JalsaLia.Sync.IDMap
{
	using JalsaLia.Util;
	using JalsaLia.Compatibility.G2;
	using JalsaLia.Database.Provider;

	using Legal.G2Bridge.G2Storage;


	public class IDMapUtility
	{
		static public IIDMap getIDMap()
		{
			IIDMap idmap = null;

			IKVBag profile = SyncProfile.getCompositionProfile( "idmap" );

			string location = StringUtility.Cannonicate( profile[ "location" ] );

			switch( location )
			{
				case "g2":
					idmap = getIDMapFromG2Env();
					break;
				default:
					idmap = getIDMapFromG2Env();
					break;
			}

			return idmap;
		}

		static public IIDMap getIDMapFromG2Env()
		{
			IIDMap idmap = null;

			string profileName = "NextIDMap";

			IConnectCtx ctx = StorageSetting.GetDBProviderCtx( profileName );

			switch( StorageSetting.GetDBProviderType( profileName ) )
			{
				case DBProviderType.DaoJet36:
					idmap = new IDMapMdb( ctx );
					break;
				case DBProviderType.AdoSQL70:
					idmap = new IDMapSQL( ctx );
					break;
			}

			return idmap;
		}
	}
}
