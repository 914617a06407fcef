/*
 * Keeps track of which store skins (backgrounds, cannons and bullets) are unlocked, and which
 * achievement or festival conditions could unlock more. Init loads the models returned for
 * CNBStoreItemConfig and splits them by skin kind and by unlock condition. It then restores the
 * saved unlocked-id list, builds the per-kind lock lists, subscribes to stat-change events and
 * runs each handler once. The stat handlers copy skins whose threshold is reached into
 * ReadyUnlockSkinDic, while CheckFestival, run from OnPlayGameChange, unlocks skins directly
 * inside a date window. AddUnlockedSkinId and RandomUnlockSkin save the list as JSON, shrink the
 * lock lists and rebuild the achievement dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CNBView
{
    public class CNBSkinManager : Singleton<CNBSkinManager>
    {
        /// <summary>
        /// Every skin model keyed by ID. When an ID repeats, only the first model is kept. The
        /// current-skin helpers index it directly, so an id it lacks throws KeyNotFoundException.
        /// </summary>
        private Dictionary<int, CNBGame.CNBSkinConditionModel> _skinConditionDic = new Dictionary<int, CNBGame.CNBSkinConditionModel>();
        /// <summary>
        /// These three split _skinConditionDic by SkinType: Bg goes to maps, Bullet to bullets, and
        /// every other SkinType to cannons, so no id is in two of them.
        /// </summary>
        private Dictionary<int, CNBGame.CNBSkinConditionModel> _mapConditionDic = new Dictionary<int, CNBGame.CNBSkinConditionModel>();
        private Dictionary<int, CNBGame.CNBSkinConditionModel> _cannonConditionDic = new Dictionary<int, CNBGame.CNBSkinConditionModel>();
        private Dictionary<int, CNBGame.CNBSkinConditionModel> _bulletConditionDic = new Dictionary<int, CNBGame.CNBSkinConditionModel>();
        /// <summary>
        /// Skins whose achievement threshold has been reached but which are not unlocked yet.
        /// Within this class the stat handlers add to it, and only RandomUnlockSkin removes from
        /// it, and only the id it picked.
        /// </summary>
        private Dictionary<int, CNBGame.CNBSkinConditionModel> _readyUnlockSkinDic = new Dictionary<int, CNBGame.CNBSkinConditionModel>();
        /// <summary>
        /// Still-locked skins grouped by unlock condition Type, rebuilt by InitAchievementSkin. All
        /// of them except the festival one are sorted by ascending UnlockNumber, so each handler
        /// can treat the first entry as the lowest threshold.
        /// </summary>
        private Dictionary<int, CNBGame.CNBSkinConditionModel> _playTimesSkinDic = new Dictionary<int, CNBGame.CNBSkinConditionModel>();
        private Dictionary<int, CNBGame.CNBSkinConditionModel> _bestScoreSkinDic = new Dictionary<int, CNBGame.CNBSkinConditionModel>();
        private Dictionary<int, CNBGame.CNBSkinConditionModel> _fireSpeedSkinDic = new Dictionary<int, CNBGame.CNBSkinConditionModel>();
        private Dictionary<int, CNBGame.CNBSkinConditionModel> _blastBallSkinDic = new Dictionary<int, CNBGame.CNBSkinConditionModel>();
        private Dictionary<int, CNBGame.CNBSkinConditionModel> _gameDaySkinDic = new Dictionary<int, CNBGame.CNBSkinConditionModel>();
        private Dictionary<int, CNBGame.CNBSkinConditionModel> _gameLevelSkinDic = new Dictionary<int, CNBGame.CNBSkinConditionModel>();
        private Dictionary<int, CNBGame.CNBSkinConditionModel> _cannonNumSkinDic = new Dictionary<int, CNBGame.CNBSkinConditionModel>();
        private Dictionary<int, CNBGame.CNBSkinConditionModel> _festivalSkinDic = new Dictionary<int, CNBGame.CNBSkinConditionModel>();


        /// <summary>
        /// Raised after a new id is added to the unlocked list and saved. When raised from
        /// AddUnlockedSkinId it fires before the lock lists are updated, so a handler that reads
        /// them or CannonUnlockCount sees the previous state.
        /// </summary>
        public Action OnUnlockNewSkin;

        /// <summary>
        /// Ids of every unlocked skin of any kind. It is saved as JSON in
        /// CNBDataMananger.UnlockedSkin each time it grows through AddUnlockedSkinId or
        /// CheckFestival.
        /// </summary>
        private List<int> _unlockedSkinIdList;

        /// <summary>
        /// Ids of each kind that are still locked. InitUnlockSkinID fills them with the condition
        /// ids missing from the unlocked list, and they shrink as skins unlock; RandomUnlockSkin
        /// draws from them.
        /// </summary>
        private List<int> _bulletLockID = new List<int>();
        private List<int> _mapLockID = new List<int>();
        private List<int> _cannonLockID = new List<int>();

        private int _currentConnonSkinID;
        private int _currentMapSkinID;

        /// <summary>
        /// Background tone groups filled by InitSkinColor from each model's Color value.
        /// </summary>
        private List<int> _blackSkinIDList;
        private List<int> _whiteSkinIDList;

        private List<int> _colorSkinIDList;
        private List<int> _bwColorSkinIDList;

        public Dictionary<int, CNBGame.CNBSkinConditionModel> SkinConditionDic
        {
            get { return _skinConditionDic; }
        }

        public Dictionary<int, CNBGame.CNBSkinConditionModel> ReadyUnlockSkinDic
        {
            get { return _readyUnlockSkinDic; }
        }

        public List<int> UnlockedSkinIdList
        {
            get { return _unlockedSkinIdList; }
        }

        /// <summary>
        /// Unlocked cannon count, taken as total cannons minus the still-locked ones;
        /// OnCannonNumChange uses the same difference.
        /// </summary>
        public int CannonUnlockCount
        {
            get { return _cannonConditionDic.Count - _cannonLockID.Count; }
        }

        /// <summary>
        /// True for any model whose Color is not 2, which includes the Color 3 and Color 4 groups.
        /// </summary>
        public bool BGIsBlack(int id)
        {
            return _blackSkinIDList.Contains(id);
        }
        
        /// <summary>
        /// True once the lock list is empty, which also holds when there are no cannon skins at
        /// all; the map and bullet versions below follow the same rule.
        /// </summary>
        public bool isUnlockAllCannon
        {
            get
            {
                if (_cannonLockID.Count > 0)
                    return false;
                return true;
            }
        }

        public bool isUnlockAllMap
        {
            get
            {
                if (_mapLockID.Count > 0)
                    return false;
                return true;
            }
        }

        public bool isUnlockAllBullet
        {
            get
            {
                if (_bulletLockID.Count > 0)
                    return false;
                return true;
            }
        }


        /// <summary>
        /// True only for ids whose Color is 3.
        /// </summary>
        public bool BGIsColor(int id)
        {
            return _colorSkinIDList.Contains(id);
        }

        /// <summary>
        /// True only for ids whose Color is 4.
        /// </summary>
        public bool BGIsBWColor(int id)
        {
            return _bwColorSkinIDList.Contains(id);
        }

        /// <summary>
        /// The order matters. The default unlocked list needs the current map id, the lock lists
        /// need the condition dictionaries, and the achievement dictionaries need the unlocked
        /// list. OnCannonNumChange is not subscribed here; AddUnlockedSkinId calls it.
        /// </summary>
        public void Init()
        {
            InitCurrentSkinID();
            InitLockSkinCondition();
            InitUnlockSkinID();
            InitSkinColor();
            InitAchievementSkin();

            CNBData.CNBDataMananger.Instance.OnGamePlayCountsChange += OnPlayGameChange;
            CNBData.CNBDataMananger.Instance.OnBlastBallsChange += OnBlastBallChange;
            CNBData.CNBDataMananger.Instance.OnGameDayChange += OnGameDayChange;
            CNBData.CNBGameData.Instance.OnHighScoreChange += OnScoreChange;
            CNBData.CNBDataHolder.StatData.OnFireSpeedChange += OnFireSpeedChange;
            CNBData.CNBGameData.Instance.OnGameLevelChange += OnGameLevelChange;

            // The handlers run once after subscribing, so thresholds already reached at start-up
            // fill the ready dictionary. OnPlayGameChange also runs CheckFestival, so an active
            // festival skin unlocks during Init.
            OnPlayGameChange();
            OnBlastBallChange();
            OnGameDayChange();
            OnScoreChange();
            OnFireSpeedChange();
            OnGameLevelChange();
        }

        private void InitCurrentSkinID()
        {
            // These values are read once. The sprite and particle helpers read the current ids
            // from CNBDataMananger each time instead.
            _currentMapSkinID = CNBData.CNBDataMananger.Instance.CurrentMapSkinID;
            _currentConnonSkinID = CNBData.CNBDataMananger.Instance.CurrentCannonSkinID;
        }

        private void InitUnlockSkinID()
        {
            // An empty saved string skips parsing and leaves the list null, which selects the
            // default set below.
            if (CNBData.CNBDataMananger.Instance.UnlockedSkin != string.Empty)
            {
                _unlockedSkinIdList = LitJson.JsonMapper.ToObject<List<int>>(CNBData.CNBDataMananger.Instance.UnlockedSkin);
            }
            // The default set is the current background and cannon plus ids 301 and 302. It is not
            // saved until AddUnlockedSkinId runs.
            if (_unlockedSkinIdList == null)
            {
                //池塘背景 免费解锁 
                _unlockedSkinIdList = new List<int>() { _currentMapSkinID, 301, 302, CNBData.CNBDataMananger.Instance.CurrentCannonSkinID };
            }


            // Each lock list holds every condition id of its kind that is not in the unlocked
            // list, so the default ids count as unlocked for whichever kind contains them.
            foreach (int id in _bulletConditionDic.Keys)
            {
                if (!_unlockedSkinIdList.Contains(id))
                    _bulletLockID.Add(id);
            }

            foreach (int id in _mapConditionDic.Keys)
            {
                if (!_unlockedSkinIdList.Contains(id))
                    _mapLockID.Add(id);
            }

            foreach (int id in _cannonConditionDic.Keys)
            {
                if (!_unlockedSkinIdList.Contains(id))
                    _cannonLockID.Add(id);
            }
        }

        private void InitLockSkinCondition()
        {
            // The ContainsKey check keeps the first model for a repeated ID, so Add cannot throw
            // on a duplicate.
            foreach (CNBGame.CNBSkinConditionModel model in CNBGame.CNBCSVModelManager.Instance.GetUnlockSkinConditionModels("CNBStoreItemConfig"))
            {
                if (!_skinConditionDic.ContainsKey(model.ID))
                    _skinConditionDic.Add(model.ID, model);
            }

            // Any SkinType other than Bg or Bullet is treated as a cannon, including values that
            // CurCannonType does not map.
            foreach (KeyValuePair<int, CNBGame.CNBSkinConditionModel> pair in _skinConditionDic)
            {
                if (pair.Value.SkinType == (int)CannonSkinType.Bg)
                {
                    _mapConditionDic.Add(pair.Key, pair.Value);
                }
                else if (pair.Value.SkinType == (int)CannonSkinType.Bullet)
                {
                    _bulletConditionDic.Add(pair.Key, pair.Value);
                }
                else
                {
                    _cannonConditionDic.Add(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// A model goes into exactly one of the black and white lists: Color 2 is white, and every
        /// other value, including 3 and 4, is black. Colors 3 and 4 also go into their own lists,
        /// so for a Color 3 id both BGIsBlack and BGIsColor are true.
        /// </summary>
        private void InitSkinColor()
        {
            _blackSkinIDList = new List<int>();
            _whiteSkinIDList = new List<int>();

            _colorSkinIDList = new List<int>();
            _bwColorSkinIDList = new List<int>();

            foreach (CNBGame.CNBSkinConditionModel model in CNBGame.CNBCSVModelManager.Instance.GetUnlockSkinConditionModels("CNBStoreItemConfig"))
            {
                if (model.Color == 2)
                    _whiteSkinIDList.Add(model.ID);
                else
                    _blackSkinIDList.Add(model.ID);

                if (model.Color == 3)
                    _colorSkinIDList.Add(model.ID);
                else if (model.Color == 4)
                    _bwColorSkinIDList.Add(model.ID);
            }
        }

        /// <summary>
        /// The dictionaries are rebuilt from the model list on every call, leaving out ids already
        /// unlocked, so after AddUnlockedSkinId the new id is in none of them. A model whose Type
        /// matches no case is left out of all of them.
        /// </summary>
        private void InitAchievementSkin()
        {
            _playTimesSkinDic.Clear();
            _bestScoreSkinDic.Clear();
            _fireSpeedSkinDic.Clear();
            _blastBallSkinDic.Clear();
            _gameDaySkinDic.Clear();
            _gameLevelSkinDic.Clear();
            _cannonNumSkinDic.Clear();
            _festivalSkinDic.Clear();

            foreach (CNBGame.CNBSkinConditionModel model in CNBGame.CNBCSVModelManager.Instance.GetUnlockSkinConditionModels("CNBStoreItemConfig"))
            {
                switch (model.Type)
                {
                    case (int)SkinUnlockType.PlayTimes:
                        // The continue here moves on to the next model of the foreach, not merely
                        // out of the switch.
                        if (_unlockedSkinIdList.Contains(model.ID)) continue;
                        _playTimesSkinDic.Add(model.ID, model);
                        break;
                    case (int)SkinUnlockType.BestScore:
                        if (_unlockedSkinIdList.Contains(model.ID)) continue;
                        _bestScoreSkinDic.Add(model.ID, model);
                        break;
                    case (int)SkinUnlockType.FireSpeed:
                        if (_unlockedSkinIdList.Contains(model.ID)) continue;
                        _fireSpeedSkinDic.Add(model.ID, model);
                        break;
                    case (int)SkinUnlockType.BlastBall:
                        if (_unlockedSkinIdList.Contains(model.ID)) continue;
                        _blastBallSkinDic.Add(model.ID, model);
                        break;
                    case (int)SkinUnlockType.GameDay:
                        if (_unlockedSkinIdList.Contains(model.ID)) continue;
                        _gameDaySkinDic.Add(model.ID, model);
                        break;
                    case (int)SkinUnlockType.GameLevel:
                        if (_unlockedSkinIdList.Contains(model.ID)) continue;
                        _gameLevelSkinDic.Add(model.ID, model);
                        break;
                    case (int)SkinUnlockType.UnlockCannon:
                        if (_unlockedSkinIdList.Contains(model.ID)) continue;
                        _cannonNumSkinDic.Add(model.ID, model);
                        break;
                    case (int)SkinUnlockType.Festival:
                        if (_unlockedSkinIdList.Contains(model.ID)) continue;
                        _festivalSkinDic.Add(model.ID, model);
                        break;
                }
            }

            // Sorting and then rebuilding with ToDictionary lets Values.First() in the handlers
            // return the lowest UnlockNumber. This relies on a newly built Dictionary enumerating
            // in insertion order. The festival dictionary is not sorted; CheckFestival scans all
            // of it anyway.
            _playTimesSkinDic = _playTimesSkinDic.OrderBy(x => x.Value.UnlockNumber)
                .ToDictionary(o => o.Key, p => p.Value);
            _bestScoreSkinDic = _bestScoreSkinDic.OrderBy(x => x.Value.UnlockNumber)
                .ToDictionary(o => o.Key, p => p.Value);
            _fireSpeedSkinDic = _fireSpeedSkinDic.OrderBy(x => x.Value.UnlockNumber)
                .ToDictionary(o => o.Key, p => p.Value);
            _blastBallSkinDic = _blastBallSkinDic.OrderBy(x => x.Value.UnlockNumber)
                .ToDictionary(o => o.Key, p => p.Value);
            _gameDaySkinDic = _gameDaySkinDic.OrderBy(x => x.Value.UnlockNumber)
                .ToDictionary(o => o.Key, p => p.Value);
            _gameLevelSkinDic = _gameLevelSkinDic.OrderBy(x => x.Value.UnlockNumber)
                .ToDictionary(o => o.Key, p => p.Value);
            _cannonNumSkinDic = _cannonNumSkinDic.OrderBy(x => x.Value.UnlockNumber)
                .ToDictionary(o => o.Key, p => p.Value);
        }

        //检测节日礼包 
        private void CheckFestival()
        {
            // A festival skin is unlocked directly, without going through the ready dictionary,
            // when today's date falls inside the window encoded in its UnlockNumber.
            foreach (KeyValuePair<int, CNBGame.CNBSkinConditionModel> pair in _festivalSkinDic)
            {
                // An already unlocked festival id is skipped, and the festival ids after it are
                // still checked.
                if (_unlockedSkinIdList.Contains(pair.Key))
                    continue;

                // UnlockNumber packs start month, start day, end month and end day as decimal
                // digits. The start month can be one or two digits, and the other three parts are
                // read from the end. Example: 12240105 has 8 digits, giving start 12/24 and end
                // 1/05, a window across the new year. 2140220 has 7 digits, giving start 2/14 and
                // end 2/20.
                int endMonth = Convert.ToInt32(pair.Value.UnlockNumber.ToString()
                    .Substring(pair.Value.UnlockNumber.ToString().Length - 4, 2));
                int endDay = Convert.ToInt32(pair.Value.UnlockNumber.ToString()
                    .Substring(pair.Value.UnlockNumber.ToString().Length - 2));
                int startMonth = Convert.ToInt32(pair.Value.UnlockNumber.ToString()
                    .Substring(0, pair.Value.UnlockNumber.ToString().Length == 8 ? 2 : 1));
                int startDay = Convert.ToInt32(pair.Value.UnlockNumber.ToString()
                    .Substring(pair.Value.UnlockNumber.ToString().Length - 6, 2));
                // DateTime.Now is local device time, so the window follows the device clock and
                // time zone.
                DateTime now = DateTime.Now;
                // A festival id already in the ready dictionary is skipped. When the start and end
                // months differ, only days in those two months match: the start month from the
                // start day on, or the end month up to the end day. With 12240105, Dec 28 and Jan
                // 3 match but Jan 10 does not.
                if (!_readyUnlockSkinDic.ContainsKey(pair.Key))
                    //节日也可以形成跨年，这里头尾月份相等说明节日没有跨年
                    if (
                    (startMonth == endMonth && now.Month == startMonth && now.Day >= startDay && now.Day <= endDay) ||
                    (startMonth != endMonth && (now.Month == startMonth && now.Day >= startDay || now.Month == endMonth && now.Day <= endDay))
                   )
                    {
                        // Removing from _mapLockID does nothing if the festival skin is not a
                        // background.
                        _unlockedSkinIdList.Add(pair.Key);
                        _mapLockID.Remove(pair.Key);

                        // Unlocking festival background 118 also unlocks cannon 217. Neither id
                        // goes through AddUnlockedSkinId, whose rebuild would change this
                        // dictionary mid-loop, so the list is saved and OnUnlockNewSkin fired here.
                        if (pair.Key == 118)
                        {
                            _unlockedSkinIdList.Add(217);
                            _cannonLockID.Remove(217);
                        }
                        CNBData.CNBDataMananger.Instance.UnlockedSkin = LitJson.JsonMapper.ToJson(_unlockedSkinIdList);
                        if (OnUnlockNewSkin != null)
                            OnUnlockNewSkin();
                    }
            }
        }

        /// <summary>
        /// After the lowest-threshold guard, each entry whose UnlockNumber the play count has
        /// reached is copied into the ready dictionary once. The scan continues past thresholds not
        /// yet reached, but because the order is ascending none of them match. Example: with
        /// thresholds 10, 50 and 100 and a count of 60, the first two are added.
        /// </summary>
        public void OnPlayGameChange()
        {
            CheckFestival();

            if (_playTimesSkinDic.Count < 1 || CNBData.CNBDataMananger.Instance.GamePlayCounts < _playTimesSkinDic.Values.First().UnlockNumber)
                return;
            foreach (KeyValuePair<int, CNBGame.CNBSkinConditionModel> pair in _playTimesSkinDic)
            {

                // Reaching an id that is already unlocked ends the whole scan, unlike the continue
                // in CheckFestival. InitAchievementSkin leaves such ids out, so this happens only
                // if the list changed after the last rebuild.
                if (_unlockedSkinIdList.Contains(pair.Key))
                    return;

                if (CNBData.CNBDataMananger.Instance.GamePlayCounts >= pair.Value.UnlockNumber && !_readyUnlockSkinDic.ContainsKey(pair.Key))
                {
                    _readyUnlockSkinDic.Add(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// Same scan as OnPlayGameChange, compared against CNBGameData.BestScore; festival checking
        /// runs only from the play-count handler.
        /// </summary>
        public void OnScoreChange()
        {
            if (_bestScoreSkinDic.Count < 1 || CNBData.CNBGameData.Instance.BestScore < _bestScoreSkinDic.Values.First().UnlockNumber)
                return;
            foreach (KeyValuePair<int, CNBGame.CNBSkinConditionModel> pair in _bestScoreSkinDic)
            {

                if (_unlockedSkinIdList.Contains(pair.Key))
                    return;

                if (CNBData.CNBGameData.Instance.BestScore >= pair.Value.UnlockNumber && !_readyUnlockSkinDic.ContainsKey(pair.Key))
                    _readyUnlockSkinDic.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Same threshold scan, using the current speed property from StatData.
        /// </summary>
        public void OnFireSpeedChange()
        {
            if (_fireSpeedSkinDic.Count < 1 || CNBData.CNBDataHolder.StatData.CurSpeedProperty() < _fireSpeedSkinDic.Values.First().UnlockNumber)
                return;
            foreach (KeyValuePair<int, CNBGame.CNBSkinConditionModel> pair in _fireSpeedSkinDic)
            {

                if (_unlockedSkinIdList.Contains(pair.Key))
                    return;

                if (CNBData.CNBDataHolder.StatData.CurSpeedProperty() >= pair.Value.UnlockNumber && !_readyUnlockSkinDic.ContainsKey(pair.Key))
                    _readyUnlockSkinDic.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Same threshold scan on the count of blasted balls.
        /// </summary>
        public void OnBlastBallChange()
        {
            if (_blastBallSkinDic.Count < 1 || CNBData.CNBDataMananger.Instance.BlastBalls < _blastBallSkinDic.Values.First().UnlockNumber)
                return;
            foreach (KeyValuePair<int, CNBGame.CNBSkinConditionModel> pair in _blastBallSkinDic)
            {
                if (_unlockedSkinIdList.Contains(pair.Key))
                    return;

                if (CNBData.CNBDataMananger.Instance.BlastBalls >= pair.Value.UnlockNumber && !_readyUnlockSkinDic.ContainsKey(pair.Key))
                    _readyUnlockSkinDic.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Same threshold scan on the game day count.
        /// </summary>
        public void OnGameDayChange()
        {
            if (_gameDaySkinDic.Count < 1 || CNBData.CNBDataMananger.Instance.GameDay < _gameDaySkinDic.Values.First().UnlockNumber)
                return;
            foreach (KeyValuePair<int, CNBGame.CNBSkinConditionModel> pair in _gameDaySkinDic)
            {
                if (_unlockedSkinIdList.Contains(pair.Key))
                    return;

                if (CNBData.CNBDataMananger.Instance.GameDay >= pair.Value.UnlockNumber && !_readyUnlockSkinDic.ContainsKey(pair.Key))
                    _readyUnlockSkinDic.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Same threshold scan on CNBGameData.GameLevel.
        /// </summary>
        public void OnGameLevelChange()
        {
            if (_gameLevelSkinDic.Count < 1 || CNBData.CNBGameData.Instance.GameLevel < _gameLevelSkinDic.Values.First().UnlockNumber)
                return;
            foreach (KeyValuePair<int, CNBGame.CNBSkinConditionModel> pair in _gameLevelSkinDic)
            {
                if (_unlockedSkinIdList.Contains(pair.Key))
                    return;

                if (CNBData.CNBGameData.Instance.GameLevel >= pair.Value.UnlockNumber && !_readyUnlockSkinDic.ContainsKey(pair.Key))
                    _readyUnlockSkinDic.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Counts unlocked cannons as total minus locked, so it gives the right count only after
        /// the lock list has been updated. AddUnlockedSkinId calls it after removing the id but
        /// before rebuilding, so _cannonNumSkinDic still holds its earlier contents here.
        /// </summary>
        public void OnCannonNumChange()
        {
            if (_cannonNumSkinDic.Count < 1 || _cannonConditionDic.Count - _cannonLockID.Count < _cannonNumSkinDic.Values.First().UnlockNumber)
                return;
            foreach (KeyValuePair<int, CNBGame.CNBSkinConditionModel> pair in _cannonNumSkinDic)
            {
                if (_unlockedSkinIdList.Contains(pair.Key))
                    return;

                if ((_cannonConditionDic.Count - _cannonLockID.Count) >= pair.Value.UnlockNumber && !_readyUnlockSkinDic.ContainsKey(pair.Key))
                    _readyUnlockSkinDic.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// The id is added, saved and announced only if it is new, but the lock-list removal, the
        /// cannon-count check and the rebuild run on every call. The id's kind is found by checking
        /// the cannon lock list, then the map lock list, then the bullet condition dictionary.
        /// Example: unlocking a cannon removes it from _cannonLockID, and OnCannonNumChange then
        /// sees one more unlocked cannon.
        /// </summary>
        public void AddUnlockedSkinId(int id)
        {
            if (!_unlockedSkinIdList.Contains(id))
            {
                _unlockedSkinIdList.Add(id);

                CNBData.CNBDataMananger.Instance.UnlockedSkin = LitJson.JsonMapper.ToJson(_unlockedSkinIdList);

                if (OnUnlockNewSkin != null)
                    OnUnlockNewSkin();
            }

            if (_cannonLockID.Contains(id))
            {
                _cannonLockID.Remove(id);
            }
            else if (_mapLockID.Contains(id))
            {
                _mapLockID.Remove(id);
            }
            else if (_bulletConditionDic.ContainsKey(id))
            {
                _bulletLockID.Remove(id);
            }
            OnCannonNumChange();
            // After the rebuild the new id is missing from every achievement dictionary, so the
            // handlers' unlocked-id return is never reached on it.
            InitAchievementSkin();
        }

        /// <summary>
        /// Cannon shape returned by CurCannonType; Unkown is the result for any SkinType it does
        /// not map.
        /// </summary>
        public enum CannonType
        {
            /// <summary>
            /// 圆头两轮
            /// </summary>
            HeadWheel,
            /// <summary>
            /// 圆头无轮，左右各1
            /// </summary>
            Head2Wheels,
            /// <summary>
            /// 圆头身无轮左右各1
            /// </summary>
            HeadBody2Wheels,
            /// <summary>
            /// 头身车轮各1
            /// </summary>
            HeadBody3Wheels,
            /// <summary>
            /// 坦克三轮型
            /// </summary>
            Tank,
            /// <summary>
            /// 左右底座型
            /// </summary>
            HeadLeftRightBottom,
            Unkown
        }

        /// <summary>
        /// Maps the model's SkinType to a cannon shape. With no model, it uses the current cannon
        /// id read from CNBDataMananger at call time, not the value cached by Init, and throws if
        /// that id is missing from _skinConditionDic.
        /// </summary>
        public CannonType CurCannonType(CNBGame.CNBSkinConditionModel model = null)
        {
            model = model == null ? _skinConditionDic[CNBData.CNBDataMananger.Instance.CurrentCannonSkinID] : model;
            switch (model.SkinType)
            {
                case (int)CannonSkinType.TwoWheel:
                    return CannonType.Head2Wheels;
                case (int)CannonSkinType.ThreeWheel:
                    return CannonType.HeadBody3Wheels;
                case (int)CannonSkinType.Wheel:
                    return CannonType.HeadWheel;
                case (int)CannonSkinType.Tank:
                    return CannonType.Tank;
                case (int)CannonSkinType.AnotherType:
                    return CannonType.HeadLeftRightBottom;
                case (int)CannonSkinType.FourWheel:
                    return CannonType.HeadBody2Wheels;
                default:
                    return CannonType.Unkown;
            }
        }

        /// <summary>
        /// The cannon part sprites share one path scheme: Game/ followed by Name, a part tag and
        /// the ID. For example, a model named abc with ID 205 gives Game/abc_wheel_205. A null
        /// model means the current cannon.
        /// </summary>
        public UnityEngine.Sprite GetCurCannonWheel(CNBGame.CNBSkinConditionModel model = null)
        {
            model = model == null ? _skinConditionDic[CNBData.CNBDataMananger.Instance.CurrentCannonSkinID] : model;
            return AssetUtils.GetSprite("Game/" + model.Name + "_wheel_" + model.ID, null);
        }

        public UnityEngine.Sprite GetCurCannonHead(CNBGame.CNBSkinConditionModel model = null)
        {
            model = model == null ? _skinConditionDic[CNBData.CNBDataMananger.Instance.CurrentCannonSkinID] : model;
            return AssetUtils.GetSprite("Game/" + model.Name + "_head_" + model.ID, null);
        }

        public UnityEngine.Sprite GetCurCannonBody(CNBGame.CNBSkinConditionModel model = null)
        {
            model = model == null ? _skinConditionDic[CNBData.CNBDataMananger.Instance.CurrentCannonSkinID] : model;
            return AssetUtils.GetSprite("Game/" + model.Name + "_body_" + model.ID, null);
        }

        public UnityEngine.Sprite GetCurCannonLeftBottom(CNBGame.CNBSkinConditionModel model = null)
        {
            model = model == null ? _skinConditionDic[CNBData.CNBDataMananger.Instance.CurrentCannonSkinID] : model;
            return AssetUtils.GetSprite("Game/" + model.Name + "_leftbottom_" + model.ID, null);
        }

        public UnityEngine.Sprite GetCurCannonRightBottom(CNBGame.CNBSkinConditionModel model = null)
        {
            model = model == null ? _skinConditionDic[CNBData.CNBDataMananger.Instance.CurrentCannonSkinID] : model;
            return AssetUtils.GetSprite("Game/" + model.Name + "_rightbottom_" + model.ID, null);
        }

        /// <summary>
        /// Looks up the current map skin at call time and throws if its id is not among the loaded
        /// models.
        /// </summary>
        public string GetCurMapBrickParticle()
        {
            return _skinConditionDic[CNBData.CNBDataMananger.Instance.CurrentMapSkinID].BrickParticle;
        }

        public int GetMapCount()
        {
            return _mapConditionDic.Count;
        }

        /// <summary>
        /// Counted by checking each map id against the unlocked list, not from _mapLockID.
        /// </summary>
        public int GetUnlockMapCount()
        {
            int count = 0;
            foreach (KeyValuePair<int, CNBGame.CNBSkinConditionModel> pair in _mapConditionDic)
            {
                if (_unlockedSkinIdList.Contains(pair.Key)) count++;
            }
            return count;
        }

        public int GetCannonCount()
        {
            return _cannonConditionDic.Count;
        }

        /// <summary>
        /// Same count for cannons; CannonUnlockCount derives the figure from the lock list instead.
        /// </summary>
        public int GetUnlockCannonCount()
        {
            int count = 0;
            foreach (KeyValuePair<int, CNBGame.CNBSkinConditionModel> pair in _cannonConditionDic)
            {
                if (_unlockedSkinIdList.Contains(pair.Key)) count++;
            }
            return count;
        }

        /// <summary>
        /// These getters return the lists themselves, not copies, so a caller that edits one
        /// changes what the manager treats as locked.
        /// </summary>
        public List<int> GetCannonLockID()
        {
            return _cannonLockID;
        }

        public List<int> GetMapLockID()
        {
            return _mapLockID;
        }

        public List<int> GetBulletLockID()
        {
            return _bulletLockID;
        }

        /// <summary>
        /// Selects which lock list RandomUnlockSkin draws from; it is separate from the
        /// CannonSkinType values stored in the models.
        /// </summary>
        public enum SkinType
        {
            bg,
            cannon,
            bullet
        }

        /// <summary>
        /// Picks uniformly among the still-locked ids of the kind (the int Range excludes its upper
        /// bound), unlocks that id through AddUnlockedSkinId and drops it from the ready
        /// dictionary. When nothing of that kind is locked, it returns -1 and changes nothing.
        /// Example: with lock list [105, 112, 120] and Range returning 1, id 112 is unlocked.
        /// </summary>
        public int RandomUnlockSkin(SkinType type)
        {
            int id = -1;
            switch (type)
            {
                case SkinType.bg:
                    List<int> bgIDList = GetMapLockID();
                    if (bgIDList.Count > 0)
                        id = bgIDList[UnityEngine.Random.Range(0, bgIDList.Count)];
                    break;
                case SkinType.cannon:
                    List<int> cannonIDList = GetCannonLockID();
                    if (cannonIDList.Count > 0)
                        id = cannonIDList[UnityEngine.Random.Range(0, cannonIDList.Count)];
                    break;
                case SkinType.bullet:
                    List<int> bulletIDList = GetBulletLockID();
                    if (bulletIDList.Count > 0)
                        id = bulletIDList[UnityEngine.Random.Range(0, bulletIDList.Count)];
                    break;
            }

            if (id >= 0)
            {
                AddUnlockedSkinId(id);
                if (_readyUnlockSkinDic.ContainsKey(id))
                    _readyUnlockSkinDic.Remove(id);
            }
            return id;
        }

        /// <summary>
        /// Background store art is StoreView/ followed by Name, with no id; an id that is not a
        /// background throws.
        /// </summary>
        public UnityEngine.Sprite GetBgSprite(int id)
        {
            string path = "StoreView/" + _mapConditionDic[id].Name;
            return AssetUtils.GetSprite(path, null);
        }

        /// <summary>
        /// Cannon icon path is StoreView/ followed by Name, _icon_ and the id; the lookup accepts
        /// only cannon ids.
        /// </summary>
        public UnityEngine.Sprite GetCannonSprite(int id)
        {
            string path = "StoreView/" + _cannonConditionDic[id].Name + "_icon_" + id;
            return AssetUtils.GetSprite(path, null);
        }

        /// <summary>
        /// The id follows _white directly with no separator, so Name abc with id 7 gives
        /// Bullet/abc_white7.
        /// </summary>
        public UnityEngine.Sprite GetBulletSprite(int id)
        {
            string path = "Bullet/" + _bulletConditionDic[id].Name + "_white" + id;
            return AssetUtils.GetSprite(path, null);
        }
    }
}
