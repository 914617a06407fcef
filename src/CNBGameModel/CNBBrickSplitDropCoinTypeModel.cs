/*
 * Reads a named coin drop type table from CSVTable/ into a dictionary keyed by each row's ID, so
 * callers can look a type up by number. Every call rereads the CSV and builds a fresh dictionary.
 * The DropType column becomes a CNBGameCoinCollectionLauncher.DropType by casting its integer. The
 * four count settings are floats parsed with the invariant culture.
 */
using System.Collections.Generic;
using System.Globalization;
using CNBGame;

/// <summary>
/// 爆炸碎片掉落金币类型模型
/// </summary>
namespace CNBGameModel {

    /// <summary>
    /// 爆炸碎片掉落金币类型模型
    /// </summary>
    public class CNBBrickSplitDropCoinTypeModel
    {
        /// <summary>
        /// 编号
        /// </summary>
        public int ID;

        /// <summary>
        /// 金币掉落方向类型
        /// </summary>
        public CNBGameCoinCollectionLauncher.DropType DropType;

        /// <summary>
        /// 掉落金币数最小值--基础值
        /// </summary>
        public float DropCountMinBase;

        /// <summary>
        /// 掉落金币数最小值--倍率--相对于上一个类型数
        /// </summary>
        public float DropCountMinMagnification;

        /// <summary>
        /// 掉落金币数最大值--基础值
        /// </summary>
        public float DropCountMaxBase;

        /// <summary>
        /// 掉落金币数最大值--倍率--相对于上一个类型数
        /// </summary>
        public float DropCountMaxMagnification;

        /// <summary>
        /// 生效条件
        /// </summary>
        public int EffectiveCondition;

        public static Dictionary<int, CNBBrickSplitDropCoinTypeModel> GetBrickSplitDropCoinTypeConfig(string fileName) {

            Dictionary<int, CNBBrickSplitDropCoinTypeModel> configs = new Dictionary<int, CNBBrickSplitDropCoinTypeModel>();

            CSVLoader csvLoader = new CSVLoader();
            CSVTable csvTable = csvLoader.LoadCSV("CSVTable/" + fileName);

            foreach (var row in csvTable.Records) {
                CNBBrickSplitDropCoinTypeModel model = new CNBBrickSplitDropCoinTypeModel();
                foreach (var field in csvTable.Headers) {
                    if (string.Equals(field, "ID")) {
                        model.ID = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "DropType")) {
                        // An enum cast does not check the number, so a value with no matching
                        // DropType member is stored as is.
                        model.DropType = (CNBGameCoinCollectionLauncher.DropType)System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "DropCountMinBase")) {
                        // The count bases and magnifications are parsed as invariant-culture
                        // floats, so fractions such as "1.5" are accepted.
                        model.DropCountMinBase = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "DropCountMinMagnification")) {
                        model.DropCountMinMagnification = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "DropCountMaxBase")) {
                        model.DropCountMaxBase = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "DropCountMaxMagnification")) {
                        model.DropCountMaxMagnification = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "EffectiveCondition")) {
                        model.EffectiveCondition = System.Convert.ToInt32(row.GetField(field));
                    }
                }
                // Uses the ID read from this row as the key. A repeated ID makes Dictionary.Add
                // throw, and rows with no ID column are all keyed 0, so a second such row also
                // throws.
                configs.Add(model.ID, model);
            }
            return configs;
        }
    }
}
