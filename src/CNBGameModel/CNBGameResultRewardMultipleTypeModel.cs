/*
 * Loads a named reward multiple table from CSVTable/ into a list, one model per record, rereading
 * the CSV on every call. Scalar columns become ints or invariant-culture floats. The three list
 * columns hold '#'-separated numbers that ParseWeightString turns into List<float>. Level bands
 * come from LevelMin and LevelMax, but nothing here checks that they are ordered or
 * non-overlapping.
 */
using System.Collections.Generic;
using System.Globalization;


/// <summary>
/// 游戏胜利结算时的奖励模型
/// </summary>
namespace CNBGameModel {

    /// <summary>
    /// 游戏胜利结算时的奖励模型
    /// </summary>
    public class CNBGameResultRewardMultipleTypeModel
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
        /// 过关倍率
        /// </summary>
        public float LevelUpVideoMultiple;

        /// <summary>
        /// 过关倍率 - 钻石
        /// </summary>
        public float LevelUpDiamondMultiple;

        /// <summary>
        /// 过关失败倍率
        /// </summary>
        public System.Collections.Generic.List<float> FailLevelUpVideoMultiple;

        /// <summary>
        /// 过关失败倍率 - 钻石
        /// </summary>
        public System.Collections.Generic.List<float> FailLevelUpDiamondMultiple;

        /// <summary>
        /// 翻倍率与权重的比例 (80#1.5#1.8#2)：(30#50#10#10)
        /// </summary>
        public System.Collections.Generic.List<float> Weight;

        public static List<CNBGameResultRewardMultipleTypeModel> GetGameResultRewardMultipleTypeConfig(string fileName) {
            List<CNBGameResultRewardMultipleTypeModel> configs = new List<CNBGameResultRewardMultipleTypeModel>();

            CSVLoader csvLoader = new CSVLoader();
            CSVTable csvTable = csvLoader.LoadCSV("CSVTable/" + fileName);

            foreach (var row in csvTable.Records) {
                CNBGameResultRewardMultipleTypeModel model = new CNBGameResultRewardMultipleTypeModel();
                foreach (var field in csvTable.Headers) {
                    if (string.Equals(field, "ID")) {
                        model.ID = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "LevelMin")) {
                        model.LevelMin = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "LevelMax")) {
                        model.LevelMax = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "LevelUpVideoMultiple")) {
                        model.LevelUpVideoMultiple = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "LevelUpDiamondMultiple")) {
                        model.LevelUpDiamondMultiple = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "FailLevelUpVideoMultiple")) {
                        string fieldStr = row.GetField(field);
                        // The model's field is passed by ref so the helper can create the list
                        // while the field is still null, which it is on every new model.
                        ParseWeightString(fieldStr, ref model.FailLevelUpVideoMultiple);
                    } else if (string.Equals(field, "FailLevelUpDiamondMultiple")) {
                        string fieldStr = row.GetField(field);
                        ParseWeightString(fieldStr, ref model.FailLevelUpDiamondMultiple);
                    } else if (string.Equals(field, "Weight")) {
                        string fieldStr = row.GetField(field);
                        // Nothing here checks that Weight has as many entries as either multiplier
                        // list.
                        ParseWeightString(fieldStr, ref model.Weight);
                    }
                }
                // A list column missing from the CSV leaves that field null, not an empty list.
                configs.Add(model);
            }
            return configs;
        }

        /// <summary>
        /// Splits on '#' and parses each piece with the invariant culture, so "1.5#1.8#2" gives
        /// [1.5, 1.8, 2]. The list is created when null or cleared when present, so old entries
        /// never remain. A blank cell or a trailing or doubled '#' yields an empty piece that makes
        /// float.Parse throw, and a null cell throws on Split.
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
