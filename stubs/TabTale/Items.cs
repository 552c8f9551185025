// Stand-in for the publisher SDK's item configuration (TabTale.ItemConfigModel, ItemConfigData,
// GenericPropertyData, AssetData, IAPConfigModel). The game's items are read with LitJson from
// the TextAsset "ItemConfig" (src/Resources/ItemConfig.json):
// { "items": [ { "id", "category", "index", "iapConfigId", "price" (a product's), "properties": [ { "id" } ],
//                "assets": [ { "id": "Model" | "Material" | "Icon", "value": path } ] } ] }
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

namespace TabTale
{
    public class GenericPropertyData
    {
        public string id = string.Empty;

        public override string ToString()
        {
            return id;
        }
    }

    public class AssetData
    {
        public string id = string.Empty;
        public string value = string.Empty;
    }

    public class ItemConfigData
    {
        public string id = string.Empty;
        public string category = string.Empty;
        public int index;
        public string iapConfigId = string.Empty;
        public string price = string.Empty;
        public List<GenericPropertyData> properties = new List<GenericPropertyData>();
        public List<AssetData> assets = new List<AssetData>();
    }

    public class ItemConfigFile
    {
        public List<ItemConfigData> items = new List<ItemConfigData>();
    }

    public class ItemConfigModel
    {
        public const string ResourceName = "ItemConfig";

        private readonly List<ItemConfigData> _items;
        private readonly Dictionary<string, ItemConfigData> _byId = new Dictionary<string, ItemConfigData>();

        public ItemConfigModel()
        {
            _items = new List<ItemConfigData>();
            var text = Resources.Load<TextAsset>(ResourceName);
            if (text != null && !string.IsNullOrEmpty(text.text))
            {
                var file = JsonMapper.ToObject<ItemConfigFile>(text.text);
                if (file != null && file.items != null)
                    _items = file.items;
            }
            else
            {
                Debug.LogWarning("ItemConfigModel: no " + ResourceName + " data");
            }
            foreach (var item in _items)
            {
                if (item.properties == null) item.properties = new List<GenericPropertyData>();
                if (item.assets == null) item.assets = new List<AssetData>();
                _byId[item.id] = item;
            }
        }

        public ItemConfigData GetItem(string itemId)
        {
            ItemConfigData item;
            return itemId != null && _byId.TryGetValue(itemId, out item) ? item : null;
        }

        public IEnumerable<ItemConfigData> GetAllItems()
        {
            return _items;
        }

        public IEnumerable<ItemConfigData> GetAllConfigs()
        {
            return _items;
        }

        public IEnumerable<ItemConfigData> GetItemsByCategory(Enum category)
        {
            string name = category.ToString();
            return _items.Where(item => item.category == name);
        }

        public ItemConfigData GetItemByIapConfigId(string iapConfigId)
        {
            return _items.FirstOrDefault(item => item.iapConfigId == iapConfigId);
        }

        public List<AssetData> GetAssets(string itemId)
        {
            var item = GetItem(itemId);
            return item != null ? item.assets : new List<AssetData>();
        }

        public string GetCategory(string itemId)
        {
            var item = GetItem(itemId);
            return item != null ? item.category : string.Empty;
        }

        public int GetIndex(string itemId)
        {
            var item = GetItem(itemId);
            return item != null ? item.index : -1;
        }

        public string GetIAPConfigID(string itemId)
        {
            var item = GetItem(itemId);
            return item != null ? item.iapConfigId : string.Empty;
        }
    }

    // Maps an item id to its store product id: the item's iapConfigId, else the id itself.
    public class IAPConfigModel
    {
        [Inject]
        public ItemConfigModel itemConfigModel { get; set; }

        public string GetIAPId(string itemId)
        {
            string iap = itemConfigModel != null ? itemConfigModel.GetIAPConfigID(itemId) : null;
            return string.IsNullOrEmpty(iap) ? itemId : iap;
        }
    }
}
