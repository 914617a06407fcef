/*
 * Gives static access to shared cannon stat, diamond, life and level data; LifeData uses the
 * MonoSingleton instance, and Init does nothing.
 */
namespace CNBData
{
    public class CNBDataHolder
    {
        public static CNBCannonStatData StatData = new CNBCannonStatData();
        public static CNBDiamondData DiamondData = new CNBDiamondData();
        public static CNBLifeData LifeData = MonoSingleton<CNBLifeData>.Instance;
        public static CNBGameLevelData LevelData = new CNBGameLevelData();

        public static void Init()
        {

        }
    }
}
