/*
 * Defines the base for a wearable avatar piece stored as a Unity asset. Each subclass reports its
 * category and adds the render elements it supplies. This base holds the gender and the texture
 * resource paths, and wraps a GenericDurableItem for id, price and ownership. Init must run before
 * any member that reads _item, because only Init creates it. Slot and sex checks let callers
 * filter pieces, and the texture-path methods append into lists the caller owns, so several assets
 * can fill one list.
 */
using System.Collections.Generic;
using System.IO;
using Zalvevex.Common.PropertyDrawers;
using UnityEngine;

namespace Zalvevex
{
    public abstract class AppearanceAsset : ScriptableObject
    {
        /// <summary>
        /// Resource path used whenever no rim texture is set; see RimTextureResource.
        /// </summary>
        public const string DefaultRim = "Ramps/RimRamp";

        /// <summary>
        /// AppearanceManager.ValidateEquippedItems checks that every value here has an equipped
        /// item, so adding a member adds a required slot.
        /// </summary>
        public enum AssetCategory
        {
            Body = 0,
            Hair = 1,
            Feet = 2,
            Legs = 3,
            Torso = 4
        }
        /// <summary>
        /// Unity stores the serialized _gender as its number, so these values must stay fixed for
        /// existing assets.
        /// </summary>
        public enum Gender
        {
            Male = 0,
            Female = 1,
            Unisex = 2
        }

        [SerializeField]
        protected Gender                    _gender = Gender.Unisex;

        [SerializeField, Resource(typeof(Texture2D))]
        protected string                    _mainTexture;
        [SerializeField, Resource(typeof(Texture2D))]
        protected string                    _mainTextureRamp;
        [SerializeField, Resource(typeof(Texture2D))]
        protected string                    _rimTexture;

        public abstract AssetCategory       Category { get; }

        public virtual AvatarElement        GetUIElement()
        {
            return default(AvatarElement);
        }

        /// <summary>
        /// Appends this asset's elements to the list rather than replacing its contents.
        /// AppearanceManager.UpdateAvatar passes the renderer's own element list here.
        /// </summary>
        public abstract void                GetElements(List<AvatarElement> elements);

        /// <summary>
        /// Eyes shares the Body category, so a body asset fits both the Body and the Eyes slot. Any
        /// slot not listed returns false.
        /// </summary>
        public bool                         FitsSlot(AvatarMeshSlot meshSlot)
        {
            switch (meshSlot)
            {
                case AvatarMeshSlot.Body:
                    return Category == AssetCategory.Body;
                case AvatarMeshSlot.Eyes:
                    return Category == AssetCategory.Body;
                case AvatarMeshSlot.Feet:
                    return Category == AssetCategory.Feet;
                case AvatarMeshSlot.Hair:
                    return Category == AssetCategory.Hair;
                case AvatarMeshSlot.Legs:
                    return Category == AssetCategory.Legs;
                case AvatarMeshSlot.Torso:
                    return Category == AssetCategory.Torso;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Must run before Id, Price, IsOwned, Buy, SetOwned, LocalizedName or SortingBucket, which
        /// all read _item. The id joins the enum name and the asset name, e.g. the Hair category
        /// and an asset named "Short" give "Hair.Short".
        /// </summary>
        public virtual void                 Init()
        {
            _item = new GenericDurableItem(Category + "." + base.name);
        }

        /// <summary>
        /// Adds the path even when it is null or empty; overrides may add more than one path.
        /// </summary>
        public virtual void                 GetMainTexturePaths(List<string> paths)
        {
            paths.Add(_mainTexture);
        }

        public virtual void                 GetRampTexturePaths(List<string> paths)
        {
            paths.Add(_mainTextureRamp);
        }

        public virtual void                 GetRimTexturePaths(List<string> paths)
        {
            paths.Add(RimTextureResource);
        }

        public string                       MainTextureResource
        {
            get { return _mainTexture; }
        }

        public string                       RampTextureResource
        {
            get { return _mainTextureRamp; }
        }

        /// <summary>
        /// Falls back to DefaultRim when _rimTexture is null or empty, so GetRimTexturePaths always
        /// adds a non-empty path.
        /// </summary>
        public string                       RimTextureResource
        {
            get { return string.IsNullOrEmpty(_rimTexture) ? DefaultRim : _rimTexture; }
        }
 
        public virtual Gender               GenderType
        {
            get { return _gender; }
        }

        /// <summary>
        /// Always true for Unisex; otherwise the asset's gender must match. E.g. a Female asset
        /// with isMale false gives false == false, so the result is true.
        /// </summary>
        public bool                         FitsSex(bool isMale)
        {
            return isMale == (GenderType == Gender.Male) || GenderType == Gender.Unisex;
        }

        private GenericDurableItem          _item;

        public int                          SortingBucket
        {
            get { return PriceConfig.GetSortingBucket(_item); }
        }
        public Price                        Price
        {
            get { return _item.GetPrice(); }
        }
        public bool                         Buy()
        {
            return _item.Buy();
        }
        public bool                         IsOwned
        {
            get { return _item.IsOwned; }
        }
        public void                         SetOwned()
        {
            _item.SetOwned(true);
        }
        
        public string                       Id
        {
            get { return _item.ItemId; }
        }
        public string                       LocalizedName
        {
            get { return _item.LocalizedName; }
        }

        /// <summary>
        /// Inserts a "mini" folder before the file name, so "Hair/short" gives "Hair/mini/short". A
        /// path with no folder has an empty directory name and gives "/mini/short".
        /// </summary>
        public static string                GetMiniPath(string resourcePath)
        {
            return Path.GetDirectoryName(resourcePath) + "/mini/" + Path.GetFileName(resourcePath);
        }
    }
}
