using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;
using Zalvevex.Common;

namespace Zalvevex
{
    /// <summary>
    /// Merges the avatar's equipped pieces into this object's SkinnedMeshRenderer, one submesh and
    /// one material per slot, and rebakes on a later frame whenever a fitting item is equipped.
    /// </summary>
    public class AvatarRenderer : MonoBehaviour
    {
        [SerializeField]
        protected List<SubmeshDefinition> _submeshes;

        private List<AvatarElement> _elements;
        private SkinnedMeshRenderer _renderer;
        private Transform _transform;
        private Mesh _sharedMesh;
        private Dictionary<Transform, Matrix4x4> _bindPoseChached;
        private bool _isDirty;

        #region Unity Methods

        private void Awake()
        {
            if (!enabled)
                return;
            _renderer = GetComponent<SkinnedMeshRenderer>();
            _transform = transform;
            // Works on a copy so baking never overwrites the imported shared mesh asset.
            _sharedMesh = Instantiate(_renderer.sharedMesh);
            _submeshes.ForEach(s => s.Initialize());
            // One material instance per submesh definition, in list order; BakeMesh relies on that
            // same order to line submeshes up with materials.
            _renderer.materials = _submeshes.Select(x => x.MaterialInstance).ToArray();
            _elements = new List<AvatarElement>();
            // Disable all other MeshRenderers under the parent (head, hands, etc.)
            var renderers = _transform.parent.GetComponentsInChildren<MeshRenderer>();
            foreach (var r in renderers)
            {
                // Do not include this one
                if (r != _renderer)
                    r.enabled = false;
            }
            // Needs _renderer to be set first, since the cache is keyed by its bones.
            CacheTPose();
        }

        void Start()
        {
            // With a duplicated slot the renderer never subscribes or bakes, so it keeps the
            // source mesh.
            if (!ValidateDefinition())
                return;

            AppearanceManager.ItemEquipped += OnItemEquipped;
            // Set as dirty if there is any equipped item
            _isDirty = Manager<AppearanceManager>.Instance.EquippedItems != null && Manager<AppearanceManager>.Instance.EquippedItems.Count > 0;

            StartCoroutine(DirtyRoutine());
        }

        void OnDestroy()
        {
            AppearanceManager.ItemEquipped -= OnItemEquipped;
        }

        /// <summary>
        /// Bakes at most once per frame however many items are equipped in it, and stops for good
        /// once the component is disabled.
        /// </summary>
        IEnumerator DirtyRoutine()
        {
            while(enabled)
            {
                yield return null;
                if(_isDirty)
                {
                    Manager<AppearanceManager>.Instance.UpdateAvatar(this);
                    _isDirty = false;
                }
            }
        }

        #endregion

        public List<AvatarElement> Elements
        {
            get { return _elements; }
        }

        /// <summary>
        /// Avatar Meshes are mixed here and we need to validate that any slot is repeat ed between submeshes
        /// </summary>
        /// <returns>True if there are no repeated slots</returns>
        public bool ValidateDefinition()
        {
            bool result = true;
            foreach (var s in _submeshes
                .Select(s => s.slot)
                .GroupBy(x => x)
                .Where(g => g.Count() > 1)
                .SelectMany(g => g)
                .Distinct())
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Combines all the meshes according to the submeshes definitions. Only meshes with a corresponding submesh defininition
        /// tha matches the slot will be rendered. If there are more than one submesh definition for the same slot, there will be a compilation
        /// error!
        /// </summary>
        public void BakeMesh()
        {
            // With a single definition the first element's mesh is used as is, with no combining;
            // _elements must then hold at least one entry.
            if (_submeshes.Count == 1) //Hacked avatar
            {
                _renderer.sharedMesh = _elements[0].mesh;
                _submeshes[0].MaterialInstance.mainTexture = _elements[0].mainTexture;
                _submeshes[0].MaterialInstance.SetTexture(ShaderParams.rampTexture, _elements[0].rampTexture);
                _renderer.materials = new Material[] { _submeshes[0].MaterialInstance };
                return;
            }

            // _elements is a submesh already combined grouped by slot
            #region Combine Meshes

            var meshesCombiners = new List<CombineInstance>();
            var boneWeights = new List<BoneWeight>();
            var bindPoses = new List<Matrix4x4>();
            var instances = new List<CombineInstance>();
            var indexes = new List<int>();

            // Each slot's elements are combined into that definition's own mesh; bone weights are
            // collected in the same order so they line up with the combined vertices.
            foreach (var submesh in _submeshes)
            {
                foreach (var curr in _elements.Where(e => e.slot == submesh.slot))
                {
                    var instance = new CombineInstance();
                    instance.mesh = curr.mesh;
                    instance.transform = _transform.localToWorldMatrix;
                    instances.Add(instance);
                    boneWeights.AddRange(curr.mesh.boneWeights);
                    indexes.Add(curr.mesh.vertexCount);
                }
                // instances is cleared after each slot, so each SharedMesh holds only its own
                // slot's pieces.
                submesh.SharedMesh.CombineMeshes(instances.ToArray());
                var meshesCombiner = new CombineInstance();
                meshesCombiner.mesh = submesh.SharedMesh;
                meshesCombiner.transform = Matrix4x4.identity;
                meshesCombiners.Add(meshesCombiner);
                instances.Clear();
            }

            foreach (var bone in _renderer.bones)
            {
                // Throws if a bone was not found in the BindPose prefab, because CacheTPose skips
                // those bones.
                bindPoses.Add(_bindPoseChached[bone] * _transform.worldToLocalMatrix);
            }
            #endregion


            // Combine submeshes in another mesh (the shared one)
            #region Join all mesh groups in one single mesh with several submeshes

            // Combine all sub meshes
            _sharedMesh.CombineMeshes(meshesCombiners.ToArray(), mergeSubMeshes: false, useMatrices: true);
            // Bind poses
            _sharedMesh.bindposes = bindPoses.ToArray();
            // Bone weights
            _sharedMesh.boneWeights = boneWeights.ToArray();

            // Bounds must follow the new vertices or the renderer may cull the avatar wrongly.
            _sharedMesh.RecalculateBounds();

            // Apply front and back meshes and materials
            _renderer.sharedMesh = _sharedMesh;
            #endregion

            #region Assign Materials and textures

            var materials = new List<Material>();

            foreach (var submesh in _submeshes)
            {
                // Only the first element for a slot gives the textures; a slot with no element
                // makes element null and throws here.
                var element = Elements.Find(e => submesh.slot == e.slot);
                submesh.MaterialInstance.mainTexture = element.mainTexture;
                submesh.MaterialInstance.SetTexture(ShaderParams.rampTexture, element.rampTexture);
                submesh.MaterialInstance.SetTexture(ShaderParams.rimTexture, element.rimTexture);
                materials.Add(submesh.MaterialInstance);
            }

            _renderer.materials = materials.ToArray();
            #endregion
        }

        /// <summary>
        /// Determines if the specified element can be rendered using any of the current submeshes
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public bool CanRender(AvatarElement element)
        {
            // True when any submesh definition uses the element's slot.
            return _submeshes.Exists(s => s.slot == element.slot);
        }

        public bool CanRender(AppearanceAsset asset)
        {
            return _submeshes.Exists(s => asset.FitsSlot(s.slot));
        }

        /// <summary>
        /// Deassembled armature TPose cache, cache it to prevent a T-Pose default pose issue when assembling joining mesh segments
        /// </summary>
        private void CacheTPose()
        {
            _bindPoseChached = new Dictionary<Transform, Matrix4x4>();
            var bindPose = Resources.Load<GameObject>("BindPose");
            var result = bindPose.transform;
            foreach (var bone in _renderer.bones)
            {
                var bindBone = result.FindRecursive(bone.name);
                if (bindBone != null)
                {
                    _bindPoseChached[bone] = bindBone.worldToLocalMatrix;
                }
            }
        }

        void OnItemEquipped(AppearanceAsset item)
        {
            // Items for slots this avatar does not draw trigger no rebake.
            if (CanRender(item))
                _isDirty = true;
        }

        [Serializable]
        public class SubmeshDefinition
        {
            //Slots that share the same material and the same texture 
            [Tooltip("Slots that share the same material and the same texture ")]
            public AvatarMeshSlot slot;
            public Material material;
            //Submeshes with the same tag will share a common texture atlas
            [Tooltip("Submeshes with the same tag will share a common texture atlas")]
            public string textureTag;

            public Material MaterialInstance { get; protected set; }

            public Mesh SharedMesh { get; protected set; }

            public void Initialize()
            {
                MaterialInstance = UnityEngine.Object.Instantiate(material);
                SharedMesh = new Mesh();
            }
        }
    }
}
