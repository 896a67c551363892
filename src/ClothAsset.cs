using System.Collections.Generic;
using UnityEngine;
using Zalvevex.Common.PropertyDrawers;

using Zalvevex.Common;


namespace Zalvevex
{
    /// <summary>
    /// Modular piece of apparel. Custom pieces are added to the avatar meshes done for the game.
    /// A cloth asset usually maps a mesh for female and male possibilities, so the body asset determines which gender a cloth asset will use
    /// Example: wears, hat, gloves, etc
    /// </summary>
    public class ClothAsset : AppearanceAsset
    {
        [SerializeField]
        [Resource(typeof(Mesh))]
        protected string _maleMesh;
        [SerializeField]
        [Resource(typeof(Mesh))]
        protected string _femaleMesh;
        [HideInInspector]
        [SerializeField]
        protected AssetCategory _category;

        public override AssetCategory Category
        {
            get { return _category; }
        }

        /// <summary>
        /// Gets the element using all asset info
        /// </summary>
        /// <returns>The element.</returns>
        public override void GetElements(List<AvatarElement> elements)
        {
            AvatarElement element = new AvatarElement()
            {
                mesh = ResourcesManager.LoadMesh(Manager<AppearanceManager>.Instance.IsMale ? _maleMesh : _femaleMesh),
                slot = Slot,
                mainTexture = ResourcesManager.Load(_mainTexture) as Texture2D,
                rampTexture = ResourcesManager.Load(_mainTextureRamp) as Texture2D,
                rimTexture = ResourcesManager.Load(RimTextureResource) as Texture2D
            };

            elements.Add(element);
        }

        public override AvatarElement GetUIElement()
        {
            return new AvatarElement()
            {
                mesh = ResourcesManager.LoadMesh(Manager<AppearanceManager>.Instance.IsMale ? _maleMesh : _femaleMesh),
                slot = Slot,
                mainTexture = ResourcesManager.Load(AppearanceAsset.GetMiniPath(_mainTexture)) as Texture2D,
                rampTexture = ResourcesManager.Load(_mainTextureRamp) as Texture2D,
                rimTexture = ResourcesManager.Load(RimTextureResource) as Texture2D
            };
        }

        protected AvatarMeshSlot Slot
        {
            get
            {
                switch (Category)
                {
                    case AssetCategory.Feet:
                        return AvatarMeshSlot.Feet;
                    case AssetCategory.Legs:
                        return AvatarMeshSlot.Legs;
                    case AssetCategory.Torso:
                        return AvatarMeshSlot.Torso;
                    // Any other category falls back to the Body slot, sharing the body's submesh.
                    default:
                        return AvatarMeshSlot.Body;
                }
            }
        }

        public string MaleMeshResurceStr
        {
            get { return _maleMesh; }
        }

        public string FemaleMeshResourceStr
        {
            get { return _femaleMesh; }
        }
    }
}
