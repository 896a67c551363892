/*
 * Keeps the player's equipped appearance pieces, at most one per category, along with the chosen
 * sex, and turns them into a baked avatar mesh on demand. Initialize loads the config, restores
 * the equipped ids from PersistentStorage, and hooks save and load so the list is written on each
 * save and rebuilt on each load. After restoring, validation replaces unowned pieces and fills
 * gaps from the default male set. Equip raises ItemEquipped and IsMale raises SexChanged so
 * listeners can refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex
{
    public class AppearanceManager : Manager<AppearanceManager>
    {
        /// <summary>
        /// PersistentStorage key for the list of equipped item ids. If it changes, earlier saves
        /// are not found and load as an empty list before validation.
        /// </summary>
        private const string                SAVE_KEY = "elmevex.appearance.equipped";

        private bool                        _isMale = true;
        private Dictionary<string, Mesh>    _meshInstances;

        /// <summary>
        /// Both events start with empty handlers, so they can be raised without a null check.
        /// </summary>
        public static event Action<AppearanceAsset>
                                            ItemEquipped = (AppearanceAsset a) => { };
        public static event Action          SexChanged = () => { };

        private List<AppearanceAsset>       _equippedItems;
        private AppearanceConfig            _config;

        public AppearanceConfig             Config
        {
            get { return _config; }
        }

        public bool                         IsMale
        {
            get { return _isMale; }
            // Raises SexChanged only when the value differs, so setting the same sex twice fires
            // it once.
            set
            {
                bool oldValue = _isMale;
                _isMale = value;

                if (oldValue != value)
                {
                    SexChanged();
                }
            }
        }

        public List<AppearanceAsset>        EquippedItems
        {
            get { return _equippedItems; }
        }

        /// <summary>
        /// Returns null if no item of that category is equipped; Equip keeps at most one per
        /// category.
        /// </summary>
        public AppearanceAsset              EquippedItem(AppearanceAsset.AssetCategory category)
        {
            return _equippedItems.Find(i => i.Category == category);
        }

        public AppearanceAsset              GetItemByName(string aName)
        {
            return _config.Items.Find(i => i.name == aName);
        }

        /// <summary>
        /// Unloads textures the renderer still shows that no equipped item needs, then rebuilds the
        /// element list from the equipped items the renderer can draw, and bakes the mesh. The
        /// unused set is computed before Clear because it reads the old elements. E.g. elements
        /// using hairA and torsoB with only torsoB still worn unload hairA.
        /// </summary>
        public void                         UpdateAvatar(AvatarRenderer renderer)
        {
            // The capacity is only a hint; an item may add more than one path.
            List<string> textures = new List<string>(_equippedItems.Count + 1);
            for (int i = 0; i < _equippedItems.Count; i++)
            {
                _equippedItems[i].GetMainTexturePaths(textures);
            }

            foreach (string unusedTexturePath in renderer.Elements.Select(element =>
                ResourcesManager.GetPath(element.mainTexture)).Where(texturePath =>
                    !string.IsNullOrEmpty(texturePath) && !textures.Contains(texturePath)))
            {
                ResourcesManager.Unload(unusedTexturePath);
            }

            renderer.Elements.Clear();

            for (int i = 0; i < _equippedItems.Count; i++)
            {
                if (renderer.CanRender(_equippedItems[i]))
                {
                    _equippedItems[i].GetElements(renderer.Elements);
                }
            }

            renderer.BakeMesh();
        }

        /// <summary>
        /// Removes any item of the same category before adding, so the list never holds two of one
        /// category. The event fires even if the same item was already worn.
        /// </summary>
        public void                         Equip(AppearanceAsset item)
        {
            _equippedItems.RemoveAll(e => e.Category == item.Category);
            _equippedItems.Add(item);

            ItemEquipped(item);
        }
        public void                         Equip(string itemId)
        {
            Equip(Config.GetItemById(itemId));
        }

        /// <summary>
        /// The config must be initialized before HandleLoad, which resolves the saved ids through
        /// it.
        /// </summary>
        protected override void             Initialize()
        {
            _config = Resources.Load<AppearanceConfig>("AppearanceConfig");
            _config.Initialize();

            HandleLoad();
            PersistentStorage.Saving.Add(HandleSave);
            PersistentStorage.Loaded.Add(HandleLoad);
        }

        private void                        HandleLoad()
        {
            LoadEquippedItems();
            ValidateEquippedItems();
        }

        private void                        HandleSave()
        {
            PersistentStorage.SetStringList(SAVE_KEY, _equippedItems.Select(i => i.Id).ToList());
        }

        /// <summary>
        /// Ids that no longer match an item are skipped. If two saved ids share a category, the
        /// later one wins through Equip, and each restored item raises ItemEquipped.
        /// </summary>
        protected void                      LoadEquippedItems()
        {
            _equippedItems = new List<AppearanceAsset>();

            if (PersistentStorage.HasKey(SAVE_KEY))
            {
                List<string> ids = PersistentStorage.GetStringList(SAVE_KEY);
                if (ids != null)
                {
                    foreach (string id in ids)
                    {
                        AppearanceAsset equippedItem = Config.GetItemById(id);
                        if (equippedItem != null)
                        {
                            Equip(equippedItem);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs in three passes. First it swaps each unowned item for the first owned item of its
        /// category that fits the current sex, falling back to the default male set's Equip. Then
        /// it calls that Equip if nothing is equipped, and again if any category is missing.
        /// </summary>
        protected void                      ValidateEquippedItems()
        {
            // FindAll works on a copy, so Equip can change _equippedItems inside this loop.
            foreach (AppearanceAsset nonOwned in _equippedItems.FindAll(i => !i.IsOwned))
            {
                AppearanceAsset anyItem = Config.Items.Find(i => i.IsOwned &&
                    i.Category == nonOwned.Category && i.FitsSex(IsMale));

                if (anyItem != null)
                {
                    Equip(anyItem);
                }
                else
                {
                    Config.DefaultBoy.Equip();
                }
            }

            if (_equippedItems.Count < 1)
            {
                Config.DefaultBoy.Equip();
            }

            // The break limits this to one call, however many categories are missing.
            foreach (AppearanceAsset.AssetCategory category in
                Enum.GetValues(typeof(AppearanceAsset.AssetCategory)))
            {
                if (_equippedItems.FindIndex(e => e.Category == category) < 0)
                {
                    Config.DefaultBoy.Equip();
                    break;
                }
            }
        }
    }
}
