/*
 * Holds one chest's type and rewards, from the reward roll through to opening.
 */
namespace CNBData
{
	public class CNBChestOpenModel 
	{
		public enum CNBChestOpenType
		{
            Level = 0,
            Star = 1
		}

		public CNBChestOpenType chestType;
		public int diamondReward;
		public int coinReward;
		public int LifeReward;
	}
}
