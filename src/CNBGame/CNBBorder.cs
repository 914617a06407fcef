/*
 * Marks a border object with its side and moves it to the border collision layer when it wakes.
 */
namespace CNBGame
{
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;
    
    public class CNBBorder : CNBGameBaseObject
    {
        public CNBBorderType BorderType;

        private void Awake()
        {
            gameObject.layer = CNBGameController.CNBBorderLayer;
        }
    }
}
