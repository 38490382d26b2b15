/*
 * Inspector settings for turning a set of textures into an animation: the name and save path,
 * frame rate, looping, sorting layer, and flags for replacing an existing clip and for texture
 * naming. The class has no behavior of its own.
 */
using UnityEngine;
using DG.Tweening;

namespace JG_Lib.Utility
{
	public class MultiSpriteSheetToAnim : MonoBehaviour
	{
		[Tooltip("name of the animation file")]
		[Header("Core")]
		public string animName = "";
		public string animSavePath = "Assets/00_Game/Sprites/";
		public Texture2D[] texes = { };
		public int fps = 17;
		public bool doLoop = false;
		[Tooltip("name of the sorting layer of the sprite renderers")]
		public string sortingLayer = "VFX";
		public bool replaceExistingAnim = false;
		public bool areTextureNamesFormalized = false;

		[Header("Statics")]
		public string spritePropName = "m_Sprite";
		public string sortingOrderPropName = "m_SortingOrder";
	}
}
