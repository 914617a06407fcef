/*
 * Holds a flat record of public integer and string fields for a skin condition; it has no methods
 * or logic.
 */
using CNBGameModel;

namespace CNBGame
{
    public class CNBSkinConditionModel
    {
        public int ID;
        public int Order;
        public int SkinType;
        public string Name;
        public int Type;
        public int UnlockNumber;
        public string Description;
        public int Color;
        public int MapAnimationType;
        public string BrickParticle;
    }
}
