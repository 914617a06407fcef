/*
 * Reads three brick launch tables from CSV files under CSVTable/ through CSVLoader and turns each
 * record into one model object. For every record, each loader walks all headers and copies a cell
 * into the field named like its header, parsing integers with Convert.ToInt32 and decimals with
 * float.Parse. The two density tables come back as dictionaries keyed by SmallBricksCount, and the
 * stage table comes back as a list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace CNBGameModel
{
	/// <summary>
	/// 分列磚塊和發射機會次數及頻率
	/// </summary>
	public class BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel
	{
		/// <summary>
		/// 碎片磚塊數
		/// </summary>
		public int SmallBricksCount;

		/// <summary>
		/// 概率(碰撞的碎片磚塊少的情況)
		/// </summary>
		public float Density;

		/// <summary>
		/// 自動讀csv檔初始化類(碰撞的碎片磚塊少的情況下)
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public static Dictionary<int, BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel> GetBrickLaunchOpportunityNotCrashBrickInTimeAppearDensityConfig(string fileName)
		{
			// Keyed by SmallBricksCount; Dictionary.Add throws ArgumentException on a repeated
			// count, so each row needs its own count.
			Dictionary<int, BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel> allModels = new Dictionary<int, BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel>();
			CSVLoader loader = new CSVLoader();
			CSVTable table = loader.LoadCSV("CSVTable/" + fileName);
			foreach (CSVRecord record in table.Records)
			{
				BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel model = new BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel();
				// Headers are compared with ordinal, case-sensitive string.Equals; unknown columns
				// are skipped and a missing column leaves its field at 0.
				foreach (var header in table.Headers)
				{
					if (string.Equals(header, "SmallBricksCount"))
					{
						// Convert.ToInt32 and float.Parse throw on empty or non-numeric text, so a
						// bad cell stops the whole load. float.Parse reads the '.' decimals of the
						// table whatever the device's locale.
						model.SmallBricksCount = Convert.ToInt32(record.GetField(header));
					}
					else if (string.Equals(header, "Density"))
					{
						model.Density = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
					}
				}
				allModels.Add(model.SmallBricksCount, model);
			}
			// A table with no records gives an empty dictionary.
			return allModels;
		}
	}

	/// <summary>
	/// 碰撞磚塊數和發射機會概率
	/// </summary>
	public class BrickLaunchOpportunityAfterCrashBrickAppearDensityModel
	{
		/// <summary>
		/// 碎片磚塊數
		/// </summary>
		public int SmallBricksCount;
		/// <summary>
		/// 概率(S1)
		/// </summary>
		public float S1_Density;
		/// <summary>
		/// 概率(S2)
		/// </summary>
		public float S2_Density;
		/// <summary>
		/// 概率(S3)
		/// </summary>
		public float S3_Density;
		/// <summary>
		/// 概率(S4)
		/// </summary>
		public float S4_Density;

		/// <summary>
		/// 自動讀csv檔初始化類(碰撞後產生的碎片磚塊情況下)
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public static Dictionary<int, BrickLaunchOpportunityAfterCrashBrickAppearDensityModel> GetBrickLaunchOpportunityAfterCrashBrickAppearDensityConfig(string fileName)
		{
			// Same pattern as the table above with four density columns; the dictionary again
			// rejects a repeated SmallBricksCount.
			Dictionary<int, BrickLaunchOpportunityAfterCrashBrickAppearDensityModel> allModels = new Dictionary<int, BrickLaunchOpportunityAfterCrashBrickAppearDensityModel>();
			CSVLoader loader = new CSVLoader();
			CSVTable table = loader.LoadCSV("CSVTable/" + fileName);
			foreach (CSVRecord record in table.Records)
			{
				BrickLaunchOpportunityAfterCrashBrickAppearDensityModel model = new BrickLaunchOpportunityAfterCrashBrickAppearDensityModel();
				foreach (var header in table.Headers)
				{
					if (string.Equals(header, "SmallBricksCount"))
					{
						model.SmallBricksCount = Convert.ToInt32(record.GetField(header));
					}
					else if (string.Equals(header, "S1_Density"))
					{
						model.S1_Density = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
					}
					else if (string.Equals(header, "S2_Density"))
					{
						model.S2_Density = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
					}
					else if (string.Equals(header, "S3_Density"))
					{
						model.S3_Density = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
					}
					else if (string.Equals(header, "S4_Density"))
					{
						model.S4_Density = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
					}
				}
				allModels.Add(model.SmallBricksCount, model);
			}
			return allModels;
		}
	}
	/// <summary>
	/// 球每次掉落出發的次數和頻率
	/// </summary>
	public class CNBBrickLaunchOpportunityStageCountModel
	{
		public int ID;
		public float StartPercent;
		public float EndPercent;

		public static
			List<CNBBrickLaunchOpportunityStageCountModel> GetBrickLaunchOpportunityStageCountConfig(string fileName)
		{
			// A list rather than a dictionary: IDs are read but not used as keys, so rows with the
			// same ID are all kept.
			List<CNBBrickLaunchOpportunityStageCountModel> allModels = new List<CNBBrickLaunchOpportunityStageCountModel>();
			CSVLoader loader = new CSVLoader();
			CSVTable table = loader.LoadCSV("CSVTable/" + fileName);
			foreach (CSVRecord record in table.Records)
			{
				CNBBrickLaunchOpportunityStageCountModel model = new CNBBrickLaunchOpportunityStageCountModel();
				foreach (var header in table.Headers)
				{
					if (string.Equals(header, "ID"))
					{
						// Convert.ToInt32 needs a whole number here; text such as 1.5 throws
						// FormatException.
						model.ID = Convert.ToInt32(record.GetField(header));
					}
					else if (string.Equals(header, "StartPercent"))
					{
						model.StartPercent = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
					}
					else if (string.Equals(header, "EndPercent"))
					{
						model.EndPercent = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
					}
				}
				// Rows are appended as built, so list index i holds the i-th record of
				// table.Records.
				allModels.Add(model);
			}
			return allModels;
		}
	}
}
