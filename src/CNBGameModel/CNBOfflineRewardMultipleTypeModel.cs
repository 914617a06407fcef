/*
 * Loads a named offline reward table from CSVTable/ into a list, one model per record in file
 * order, rereading the CSV on every call. LevelMin and LevelMax are ints. VideoMultiple,
 * DiamondMultiple and Weight are '#'-separated numbers that ParseWeightString turns into
 * List<float>. This class has its own copy of that helper, matching the one in
 * CNBGameResultRewardMultipleTypeModel.
 */
using System.Collections.Generic;
using System.Globalization;


/// <summary>
/// 离线奖励模型
/// </summary>
namespace CNBGameModel {

    /// <summary>
    /// 离线奖励模型
    /// </summary>
    public class CNBOfflineRewardMultipleTypeModel
    {
        /// <summary>
        /// 编号
        /// </summary>
        public int ID;

        /// <summary>
        /// 最小等级
        /// </summary>
        public int LevelMin;

        /// <summary>
        /// 最大等级
        /// </summary>
        public int LevelMax;

        /// <summary>
        /// 视频倍率
        /// </summary>
        public List<float> VideoMultiple;

        /// <summary>
        /// 砖石倍率
        /// </summary>
        public List<float> DiamondMultiple;

        /// <summary>
        /// 翻倍率与权重的比例 (80#1.5#1.8#2)：(30#50#10#10)
        /// </summary>
        public List<float> Weight;
        public static List<CNBOfflineRewardMultipleTypeModel> GetOfflineRewardMultipleTypeConfig(string fileName) {
            List<CNBOfflineRewardMultipleTypeModel> configs = new List<CNBOfflineRewardMultipleTypeModel>();

            CSVLoader csvLoader = new CSVLoader();
            CSVTable csvTable = csvLoader.LoadCSV("CSVTable/" + fileName);

            foreach (var row in csvTable.Records) {
                CNBOfflineRewardMultipleTypeModel model = new CNBOfflineRewardMultipleTypeModel();
                foreach (var field in csvTable.Headers) {
                    if (string.Equals(field, "ID")) {
                        model.ID = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "LevelMin")) {
                        model.LevelMin = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "LevelMax")) {
                        model.LevelMax = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "VideoMultiple")) {
                        string fieldStr = row.GetField(field);
                        // Passing by ref lets the helper allocate the list, since each new model
                        // starts with all three list fields null.
                        ParseWeightString(fieldStr, ref model.VideoMultiple);
                    } else if (string.Equals(field, "DiamondMultiple")) {
                        string fieldStr = row.GetField(field);
                        ParseWeightString(fieldStr, ref model.DiamondMultiple);
                    } else if (string.Equals(field, "Weight")) {
                        string fieldStr = row.GetField(field);
                        // Nothing here checks that the three lists have equal length.
                        ParseWeightString(fieldStr, ref model.Weight);
                    }
                }
                // A list column absent from the CSV leaves its field null rather than empty.
                configs.Add(model);
            }
            return configs;
        }

        /// <summary>
        /// For example, "1#1.5#2" yields [1, 1.5, 2]. An existing list is cleared before filling.
        /// An empty piece from a blank cell or a doubled '#' makes float.Parse throw.
        /// </summary>
        private static void ParseWeightString(string field, ref List<float> values) {
            string[] valueStrs = field.Split(new char[]{'#'});
            if (values == null) {
                values = new List<float>();
            } else {
                values.Clear();
            }
            foreach (string valueStr in valueStrs) {
                values.Add(float.Parse(valueStr, CultureInfo.InvariantCulture));
            }
        }
    }
}
