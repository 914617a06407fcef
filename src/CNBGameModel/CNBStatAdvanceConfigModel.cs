namespace CNBGameModel
{
    /// <summary>One stage of the cannon: the highest level of each upgrade in it, and the gems to advance from it.</summary>
    public class CNBStatAdvanceConfigModel
    {
        public int TankStage;
        public int FireSpeedUpperLimitLevel;
        public int FirePowerUpperLimitLevel;
        public int EarningUpperLimitLevel;
        public int DiamondCostForAdvanceNextStage;
    }
}
