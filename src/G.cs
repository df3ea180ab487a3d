/*
 * Global access point that creates every service, keeps each one in a static field and exposes it
 * through a read-only property. Init builds all services, starts the ads service's remote fetch,
 * waits for DataCenter.LoadAllData, and only then loads the saved profile, game data, collection
 * notices and sessions. Each property returns null until Init has run. Reload rereads saved state
 * without touching loaded assets, statistics or ads, and ResetToDefault deletes saved data before
 * calling Reload.
 */
using System.Collections;
using Data;
using Profile;

public static class G
{
    private static DataCenter _dataCenter;
    private static DataService _dataService;
    private static ProfileService _profileService;
    private static GameDataService _gameDataService;
    private static CollectionNotifService _collectionNotifService;
    private static Battle.Statistics.StatisticsCenter _statisticsCenter;
    private static MatchSessionService _matchSessionService;
    private static GachaSessionService _gachaSessionService;
	private static AdsService _adsService;

    // property for accessing Profile
    public static ProfileService ProfileService
    {
        get { return _profileService; }
    }

    public static GameDataService GameDataService
    {
        get { return _gameDataService; }
    }

    public static CollectionNotifService CollectionNotif
    {
        get { return _collectionNotifService; }
    }

    // property for accessing Data
    public static DataCenter DataCenter
    {
        get { return _dataCenter; }
    }

    public static DataService DataService
    {
        get { return _dataService; }
    }

    // property for accessing Ads
    public static AdsService AdsService
    {
        get { return _adsService; }
    }

    // property for accessing Statistics
    public static Battle.Statistics.StatisticsCenter StatisticsCenter
    {
        get { return _statisticsCenter; }
    }

    // property for accessing Match Session
    public static MatchSessionService MatchSessionService
    {
        get { return _matchSessionService; }
    }

    // property for accessing Gacha Session
    public static GachaSessionService GachaSessionService
    {
        get { return _gachaSessionService; }
    }

    /// <summary>
    /// Calling Init again replaces every service with a new instance, so references taken earlier
    /// keep pointing at the old objects.
    /// </summary>
    public static IEnumerator Init()
    {
        _dataCenter = new DataCenter();
        _dataService = new DataService();
        _profileService = new ProfileService();
		_gameDataService = new GameDataService();
        _collectionNotifService = new CollectionNotifService();
        _statisticsCenter = new Battle.Statistics.StatisticsCenter();
        _matchSessionService = new MatchSessionService();
        _gachaSessionService = new GachaSessionService();
		_adsService = new AdsService();
        _adsService.FetchDataFromFirebase();
        
        // Yielding the nested enumerator makes Init wait for the whole asset load. The Load calls
        // below run only after that, so anything they read from G.DataCenter is already populated.
        yield return _dataCenter.LoadAllData();

        _profileService.Load();
        _gameDataService.Load();
        _collectionNotifService.Load();
        _matchSessionService.Load();
        _gachaSessionService.Load();
    }

    public static void Reload()
    {
        _profileService.Load();
        _gameDataService.Load();
        // Collection notices use ReLoad here, where Init uses Load.
        _collectionNotifService.ReLoad();
        _matchSessionService.Load();
        _gachaSessionService.Load();
    }

    /// <summary>
    /// Save files are deleted and game data cleared first, so the Reload at the end rereads what
    /// remains after the deletion instead of the old saves.
    /// </summary>
    public static void ResetToDefault()
    {
        // reset profile
        _profileService.DeleteSaveFiles();

        // reset game data
        _gameDataService.ClearGameData();

        // reload all data
        Reload();
    }
}
