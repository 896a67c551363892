/*
 * A hair appearance item that resolves to one avatar element in the Hair slot, choosing the male
 * or female mesh by the current avatar gender. If only one of the two mesh paths is set, both
 * genders use it. The scene element and the UI element differ only in the main texture, which the
 * UI version loads through GetMiniPath.
 */
using UnityEngine.Serialization;
using Zalvevex.Common;
using Zalvevex.Common.PropertyDrawers;
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex
{

    public class HairAsset : AppearanceAsset
    {
        /// <summary>
        /// FormerlySerializedAs makes Unity load values saved under the field name _mesh into
        /// _maleMesh.
        /// </summary>
        [FormerlySerializedAs("_mesh")]
        [Resource(typeof (Mesh))]
        public string _maleMesh;

        [Resource(typeof (Mesh))]
        public string _femaleMesh;

        public override AssetCategory Category
        {
            get { return AssetCategory.Hair; }
        }

        /// <summary>
        /// Appends to the caller's list rather than replacing it, so several assets can contribute
        /// to one list.
        /// </summary>
        public override void GetElements(List<AvatarElement> elements)
        {
            elements.Add(new AvatarElement
            {
                mesh = ResourcesManager.LoadMesh(Manager<AppearanceManager>.Instance.IsMale ? MaleMeshResurceStr : FemaleMeshResourceStr),
                slot = AvatarMeshSlot.Hair,
                mainTexture = (Texture2D)ResourcesManager.Load(_mainTexture),
                rampTexture = (Texture2D)ResourcesManager.Load(_mainTextureRamp),
                rimTexture = (Texture2D)ResourcesManager.Load(RimTextureResource)
            });
        }

        public override AvatarElement GetUIElement()
        {
            return new AvatarElement
            {
                mesh = ResourcesManager.LoadMesh(Manager<AppearanceManager>.Instance.IsMale ? MaleMeshResurceStr : FemaleMeshResourceStr),
                slot = AvatarMeshSlot.Hair,
                mainTexture = (Texture2D)ResourcesManager.Load(GetMiniPath(_mainTexture)),
                rampTexture = (Texture2D)ResourcesManager.Load(_mainTextureRamp),
                rimTexture = (Texture2D)ResourcesManager.Load(RimTextureResource)
            };
        }

        /// <summary>
        /// Each property falls back to the other gender's path when its own is null or empty. For
        /// example, if only _femaleMesh is set, both properties return _femaleMesh.
        /// </summary>
        public string MaleMeshResurceStr { get { return !string.IsNullOrEmpty(_maleMesh) ? _maleMesh : _femaleMesh; } }
        public string FemaleMeshResourceStr { get { return !string.IsNullOrEmpty(_femaleMesh) ? _femaleMesh : _maleMesh; } }
    }
}
