using System.Collections.Generic;

using UnityEngine;
using Zalvevex.Common.PropertyDrawers;

using Zalvevex.Common;


namespace Zalvevex
{
    /// <summary>
    ///  Wardrobe/Avatar/Armature/BodyPart
    /// </summary>
    public class BodyAsset : AppearanceAsset
    {
        [SerializeField]
        [Resource(typeof(Texture2D))]
        protected string _eyesTexture;
        [SerializeField]
        [Resource(typeof(Texture2D))]
        protected string _eyesTextureRamp;
        [Resource(typeof(Texture2D))]
        [SerializeField]
        protected string _eyesRimTexture;
        [SerializeField]
        [Resource(typeof(Mesh))]
        protected string _bodyMesh;
        [Resource(typeof(Mesh))]
        [SerializeField]
        protected string _eyesMesh;
        [SerializeField]
        protected bool _isMale;

        public override AssetCategory Category
        {
            get { return AssetCategory.Body; }
        }

        #region Mmebers

        public override void Init()
        {
            base.Init();
            // Subscribes once per Init, so calling Init again adds another handler.
            AppearanceManager.ItemEquipped += OnItemEquipped;
        }

        #endregion

        private void OnItemEquipped(AppearanceAsset item)
        {
            // Tell the appearance manager this is the current body in use (isMale, etc)
            if (item == this)
            {
                Manager<AppearanceManager>.Instance.IsMale = _isMale;
            }
        }

        public override void GetMainTexturePaths(List<string> paths)
        {
            base.GetMainTexturePaths(paths);
            // The eyes texture is added after the base body paths, matching the order of the
            // elements below.
            paths.Add(_eyesTexture);
        }

        public override void GetRampTexturePaths(List<string> paths)
        {
            base.GetRampTexturePaths(paths);
            paths.Add(_eyesTextureRamp);
        }

        /// <summary>
        /// Gets the type of the gender which the asset applies to
        /// </summary>
        /// <value>The type of the gender.</value>
        public override Gender GenderType
        {
            get { return _isMale ? Gender.Male : Gender.Female; }
        }

        /// <summary>
        /// Gets the element of the body using all asset info
        /// </summary>
        /// <returns>The element.</returns>
        public override void GetElements(List<AvatarElement> elements)
        {
            AvatarElement bodyElement = new AvatarElement()
            {
                mesh = ResourcesManager.LoadMesh(_bodyMesh),
                slot = AvatarMeshSlot.Body,
                mainTexture = ResourcesManager.Load(_mainTexture) as Texture2D,
                rampTexture = ResourcesManager.Load(_mainTextureRamp) as Texture2D,
                rimTexture = ResourcesManager.Load(RimTextureResource) as Texture2D
            };

            elements.Add(bodyElement);

            AvatarElement eyeElement = new AvatarElement()
            {
                mesh = ResourcesManager.LoadMesh(_eyesMesh),
                slot = AvatarMeshSlot.Eyes,
                mainTexture = ResourcesManager.Load(_eyesTexture) as Texture2D,
                rampTexture = ResourcesManager.Load(_eyesTextureRamp) as Texture2D,
                rimTexture = ResourcesManager.Load(EyesRimTextureResource) as Texture2D
            };

            elements.Add(eyeElement);
        }

        public string EyesRimTextureResource 
        {
            // Falls back to DefaultRim when no eyes rim texture is set.
            get { return !string.IsNullOrEmpty(_eyesRimTexture) ? _eyesRimTexture : DefaultRim; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is male. Body asset will ALWAYS have this field set. It cannot be undefinded or bot
        /// </summary>
        /// <value><c>true</c> if this instance is male; otherwise, <c>false</c> if is a female asset type</value>
        public bool IsMale
        {
            get { return _isMale; }
        }
    }
}
