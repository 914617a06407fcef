/*
 * Tags an object with a type that collision handlers branch on.
 */
using UnityEngine;

namespace CNBGame
{
    public class CNBGameBaseObject : MonoBehaviour
    {
        public CNBGameObjectType GameObjectType;
    }
}
