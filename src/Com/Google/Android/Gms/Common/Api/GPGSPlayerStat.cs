/*
 * Interfaces for the result-and-callback pattern of the player stats call: a Result reports its
 * Status, a stats result adds its PlayerStats, and loadPlayerStats returns a PendingResult.
 */
using Com.Google.Android.Gms.Common.Api;
using Com.Google.Android.Gms.Games.Stats;
using GooglePlayGames;


namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
        Status getStatus();
    }


    public interface ResultCallback<R> where R : Result
    {
        void onResult(R arg_Result_1);
    }
}


namespace Com.Google.Android.Gms.Games.Stats
{
    public interface Stats_LoadPlayerStatsResult : Result
    {

        PlayerStats getPlayerStats();

    }


    public interface Stats
    {

        PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);

    }
}
