/*
 * A component that stores a stone GameObject and its position, which apply sets together.
 */
using UnityEngine;


namespace Quixo.Model
{
    public class Stone : MonoBehaviour
    {
        public Vector3 stonePosition;
        public GameObject stone;

        public void apply(GameObject stone, Vector3 position)
        {
            this.stone = stone;
            this.stonePosition = position;
        }
    }
}
