/*
 * Reads the daily-task table from the CSV resource into one model per row and returns the models
 * ordered by Order. Each known header fills one field; other columns are ignored, and a missing
 * column leaves its field at its default value. Description is kept raw, because the task row uses
 * it as a format string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CNBData;

namespace CNBView
{
    public class CNBDailyTasksItemModel
    {
        public int Order;
        public DailyTasksType Type;
        public string Description;
        public float Condition;
        public float Reward;
        
        public static List<CNBDailyTasksItemModel> GetDailyTasksItemConfig()
        {
            string configPath = "CNBDailyTasksItemConfig";
            List<CNBDailyTasksItemModel> config = new List<CNBDailyTasksItemModel>();
            CSVLoader loader = new CSVLoader();
            CSVTable table = loader.LoadCSV("CSVTable/" + configPath);
            foreach (var record in table.Records)
            {
                CNBDailyTasksItemModel model = new CNBDailyTasksItemModel();
                foreach (var header in table.Headers)
                {
                    if (string.Equals(header, "Order"))
                    {
                        // Convert.ToInt32 on a string throws FormatException when the cell is not
                        // an integer.
                        model.Order = Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "Type"))
                    {
                        // Enum.Parse is case-sensitive and throws ArgumentException for a name
                        // outside DailyTasksType.
                        model.Type = (DailyTasksType)Enum.Parse(typeof(DailyTasksType), record.GetField(header));
                    }
                    else if (string.Equals(header, "Description"))
                    {
                        model.Description = record.GetField(header);
                    }
                    else if (string.Equals(header, "Condition"))
                    {
                        // The table is written with '.' decimals, whatever the device locale.
                        model.Condition = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(header, "Reward"))
                    {
                        // Read as a float, but the task row truncates it to int before scaling.
                        model.Reward = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }
                }
                config.Add(model);
            }
            // Sorts ascending by Order. List.Sort is unstable, so rows with equal Order values
            // have no fixed relative order.
            config.Sort((a, b) => a.Order - b.Order);

            return config;
        }
    }
}
