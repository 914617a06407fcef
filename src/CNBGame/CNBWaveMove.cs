/*
 * Scrolls this transform and a serialized second transform rightward along their local x axes at
 * speed units per second. Each one wraps back to x = -posX at the serialized y once it passes posX
 * - 1.5, which is 425.5 with the default posX of 427.
 */
namespace CNBGame
{
    using UnityEngine;
    using DG.Tweening;

    public class CNBWaveMove : MonoBehaviour
    {
        [SerializeField] Transform _childTransform;
        private Transform _transform;


        [SerializeField] float posX = 427f;
        [SerializeField] Vector2 childPos = new Vector2(0, -44f);
		[SerializeField] float speed = 1f;

        void Start()
        {
            _transform = transform;
            childPos.x = -posX;
            _childTransform.localPosition = childPos;
        }

        void Update()
        {
            if(_transform.localPosition.x > posX - 1.5f)
            {
                _transform.localPosition = childPos;
                
            }
            if (_childTransform.localPosition.x > posX - 1.5f)
            {
                _childTransform.localPosition = childPos;         
            }

            _transform.Translate(Vector3.right * Time.deltaTime * speed);
            _childTransform.Translate(Vector3.right * Time.deltaTime * speed);
           
        }

        
    }
}
