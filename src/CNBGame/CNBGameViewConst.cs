/*
 * Pool and prefab names used for spawning game objects. Brick and CoinCollection are spawned by
 * the controller and the coin launcher, and brick pool bins are matched against Brick by prefab
 * name.
 */
namespace CNBGame
{
	public class CNBGameViewConst
	{
		public static readonly string Bullet = "CNBBullet";
		public static readonly string Brick = "CNBBrick";
        public static readonly string CoinCollection = "CNBGameCoinCollection";

		public static readonly string BrickSplitColorEffect = "CNBBrickSplitColorEffect";
		public static readonly string BrickSplitBlackWhiteEffect = "Ring";

        public static readonly string BulletHitBrickEffect = "CNBBulletHitBrickEffect";
        public static readonly string BrickFallEffect = "CNBBrickFallEffect";

        public static readonly string WaterColor = "CNBWaterColor";
    }
}
