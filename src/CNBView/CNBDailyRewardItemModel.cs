/*
 * Reads the daily-reward table from the CSV resource into one model per row and returns the models
 * ordered by Day. Each row is matched to fields by column header; unknown columns are ignored, and
 * a missing column leaves its field at its default value.
 */
using CNBData;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CNBView
{
    public class CNBDailyRewardItemModel
    {
        public int Day;
        public DailyRewardType Type;
        public float RewardCount;
        /// <summary>
        /// Filled only from the BoxReward column; it stays empty for rows that lack that column.
        /// </summary>
        public Dictionary<string,float> BoxReward = new Dictionary<string, float>();
        
        
        public static List<CNBDailyRewardItemModel> GetDailyRewardItemConfig()
        {
            string configPath = "CNBDailyRewardItemConfig";
            List<CNBDailyRewardItemModel> config = new List<CNBDailyRewardItemModel>();
            CSVLoader loader = new CSVLoader();
            CSVTable table = loader.LoadCSV("CSVTable/" + configPath);
            foreach (var record in table.Records)
            {
                CNBDailyRewardItemModel model = new CNBDailyRewardItemModel();
                foreach (var header in table.Headers)
                {
                    if (string.Equals(header, "Day"))
                    {
                        // Convert.ToInt32 on a string throws FormatException when the cell is not
                        // an integer.
                        model.Day = Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "Type"))
                    {
                        // Enum.Parse is case-sensitive here and throws ArgumentException when the
                        // cell is not a DailyRewardType member name.
                        model.Type = (DailyRewardType)Enum.Parse(typeof(DailyRewardType), record.GetField(header));
                    }
                    else if (string.Equals(header, "RewardCount"))
                    {
                        model.RewardCount = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(header, "BoxReward"))
                    {
                        // The cell alternates keys and values separated by underscores:
                        // "a_10_b_2.5" gives {a: 10, b: 2.5}. An odd trailing part is dropped by
                        // Length/2, and a repeated key makes Add throw.
                        string[] boxReward = record.GetField(header).Split('_');
                        for (int i = 0; i < boxReward.Length/2; i++)
                        {
                            model.BoxReward.Add( boxReward[i*2],float.Parse(boxReward[i*2+1], CultureInfo.InvariantCulture));
                        }
                    }
                }
                config.Add(model);
            }
            // Sorts ascending by Day. The popup indexes this list by position (day minus 1), so a
            // gap or a duplicate in the Day values shifts which reward lands on which tile.
            config.Sort((a, b) => a.Day - b.Day);
            return config;
        }
    }
}
