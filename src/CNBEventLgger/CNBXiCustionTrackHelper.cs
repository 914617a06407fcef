namespace CNBEventLgger
{
    /// <summary>
    /// Tracks the start and end of levels and the items used and gained. Each event goes to
    /// EventLogger with the game type as its value and the model as its extra.
    /// </summary>
    public class CNBXiCustionTrackHelper : Singleton<CNBXiCustionTrackHelper>
    {
        private const string GameTypeKey = "game_type";

        public void TrackStartLevel(CNBGameType gameType)
        {
            Log("track_start_level", gameType, null);
        }

        public void TrackEndLevel(CNBGameType gameType, CNBGainCollectionModel collection)
        {
            Log("track_end_level", gameType, collection);
        }

        public void TrackFailLevel(CNBGameType gameType, CNBGainCollectionModel collection)
        {
            Log("track_fail_level", gameType, collection);
        }

        public void TrackUseItem(CNBGameType gameType, CNBPropItemModel item)
        {
            Log("track_use_item", gameType, item);
        }

        public void TrackGainItem(CNBGameType gameType, CNBPropItemModel item)
        {
            Log("track_gain_item", gameType, item);
        }

        private static void Log(string id, CNBGameType gameType, object model)
        {
            Singleton<EventLogger>.Instance.LogEvent(id, GameTypeKey, gameType.ToString(), model);
        }
    }
}
