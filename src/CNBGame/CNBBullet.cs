/*
 * Bullet that climbs at a fixed speed while a tween drifts it sideways, and returns itself to the
 * pool when it hits a brick or a border. Awake sets its layer and type, which collision handlers
 * read.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace CNBGame
{
    public class CNBBullet : CNBGameBaseObject
    {
        private Dictionary<string, GameObject> _allObjects;
        
        void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            gameObject.layer = CNBGameController.CNBBulletLayer;
            GameObjectType = CNBGameObjectType.Bullet;
        }

        public void ChangeSize()
        {
        }

        public void ChangeSkin(Sprite sprite)
        {
            _allObjects["Image"].GetComponent<Image>().sprite = sprite;
        }
        
        public void Launch(float distance, float baseFireDeltaTime)
        {
            // Vertical motion comes from physics and the horizontal offset from the tween.
            // Ease.InQuint keeps the bullet near its start column early and spreads it late.
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, CNBGameDataSetting.BulletMoveUpSpeed);
            transform.DOLocalMoveX(transform.localPosition.x + distance, baseFireDeltaTime, false).SetEase(Ease.InQuint);
        }
        
        private void OnCollisionEnter2D(Collision2D other)
        {
            var otherObject = other.gameObject.GetComponent<CNBGameBaseObject>();
            if (otherObject != null)
            {
                if (otherObject.GameObjectType == CNBGameObjectType.Brick || otherObject.GameObjectType == CNBGameObjectType.Border)
                {
                    TrashMan.despawn(gameObject);   
                }
            }
        }
    }
}
