/*
 * Asset that stores a blink count and a delay between blinks, and can be created from the asset
 * menu.
 */
using UnityEngine;

namespace JG_Lib.Characters
{
    [CreateAssetMenu(menuName = "Honor/Characters/Color Blinker Profile", fileName = "Color Blinker Profile")]
    public class ColorBlinkerProfile : ScriptableObject
    {
        public int blinkCount = 1;
        public float timeBetweenBlinks = 0.1f;
    }
}
