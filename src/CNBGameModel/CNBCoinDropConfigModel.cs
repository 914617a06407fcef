/*
 * Loads per-level coin drop weights from the CNBCoinDropConfig CSV once into a static list and
 * returns that same list on later calls. Each record fills five weights, weight1 to weight5 into
 * slots 0 to 4. The matching five base values are fixed in code rather than read from the CSV.
 */
using System.Collections.Generic;


/// <summary>
/// 金币掉落权重控制，用于控制掉落时数量的权重控制
/// </summary>
namespace CNBGameModel {

    /// <summary>
    /// 金币掉落权重控制配置，权重逐渐增大有利于数量方面的选择
    /// </summary>
    public class CNBCoinDropConfigModel
    {        
        private const int kCNBCoinDropWeightCount = 5;

        public int GameLevel;
        public int[] WeightValueList = new int[kCNBCoinDropWeightCount];
        /// <summary>
        /// Each instance gets its own copy of {0, 1, 3, 5, 10}. The array length must equal
        /// kCNBCoinDropWeightCount or the initializer does not compile.
        /// </summary>
        public int[] BaseValueListForWeight = new int[kCNBCoinDropWeightCount] { 0, 1, 3, 5, 10 };
        
        public static List<CNBCoinDropConfigModel> GetCoinDropConfigs() {
            // An empty table is reloaded on every call, because only a non-empty list counts as
            // cached.
            if (m_CoinDropConfigs != null && m_CoinDropConfigs.Count > 0) {
                return m_CoinDropConfigs;
            }

            CSVLoader csvLoader = new CSVLoader();
            CSVTable csvTable = csvLoader.LoadCSV("CSVTable/CNBCoinDropConfig");

            foreach (var row in csvTable.Records) {
                CNBCoinDropConfigModel model = new CNBCoinDropConfigModel();
                foreach (var field in csvTable.Headers) {
                    if (string.Equals(field, "level")) {
                        model.GameLevel = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "weight1")) {
                        model.WeightValueList[0] = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "weight2")) {
                        model.WeightValueList[1] = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "weight3")) {
                        model.WeightValueList[2] = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "weight4")) {
                        model.WeightValueList[3] = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "weight5")) {
                        model.WeightValueList[4] = System.Convert.ToInt32(row.GetField(field));
                    } 
                }
                // Rows go into the shared static list, the same instance every caller receives.
                m_CoinDropConfigs.Add(model);
            }
            return m_CoinDropConfigs;
        }

        private static List<CNBCoinDropConfigModel> m_CoinDropConfigs = new List<CNBCoinDropConfigModel>();
    }
}
