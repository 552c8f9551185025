/*
 * Reads item metadata from the first generic property of an ItemConfigModel entry, wrapped in
 * GeniricPropertyDataExtension, and exposes its person, version, basic type, colour type, lock
 * flag, tags and scene, with fallback values when the item has no properties. Filters over all
 * items by pricing id, basic type, person or scene are built on these getters. TallenorAssetData
 * records combine the getters with the index, category and model, material and icon paths. The
 * property is rebuilt on every getter call, so a filter reads it several times per item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TabTale.Zenmenia;
using UnityEngine;

namespace TabTale
{
    public static class ItemConfigModelExtension
    {
        public static GeniricPropertyDataExtension GetGeniricPropertyDataExtension (this ItemConfigModel _this, string itemId)
        {
            // Only properties[0] is used. No properties gives null, which every getter below turns
            // into a default: empty string, -1 or false.
            return _this.GetItem(itemId).properties.Count > 0 ? new GeniricPropertyDataExtension(_this.GetItem(itemId).properties[0].id) : null;
        }

        public static string GetOwnerPerson(this ItemConfigModel _this, string itemId)
        {
            var p = _this.GetGeniricPropertyDataExtension(itemId);
            return p != null ? p.person : string.Empty;
        }

        public static int GetVersion(this ItemConfigModel _this, string itemId)
        {
            var p = _this.GetGeniricPropertyDataExtension(itemId);
            // -1 marks an item with no property data.
            return p != null ? p.version : -1;
        }

        public static string GetBasicType(this ItemConfigModel _this, string itemId)
        {
            var p = _this.GetGeniricPropertyDataExtension(itemId);
            return p != null ? p.basicType : string.Empty;
        }

        public static string GetAssetColorType(this ItemConfigModel _this, string itemId)
        {
            var p = _this.GetGeniricPropertyDataExtension(itemId);
            return p != null ? p.colorType : string.Empty;
        }

        public static bool GetLockDefault(this ItemConfigModel _this, string itemId)
        {
            var p = _this.GetGeniricPropertyDataExtension(itemId);
            // Any nonzero stored value reads as true; missing property data reads as false.
            return p != null ? p.lockDefault != 0 : false;
        }

        public static List<string> GetAssetDataTags(this ItemConfigModel _this, string itemId)
        {
            var p = _this.GetGeniricPropertyDataExtension(itemId);
            // With no property data s is empty, and splitting an empty string yields one empty
            // element, so the list then holds a single "" rather than nothing. For example, "a_b"
            // gives ["a", "b"].
            var s = p != null ? p.tag : string.Empty;

            List<string> _tags = new List<string>();
            var ss = s.Split(new char[]{ '_' });
            foreach (var t in ss)
                _tags.Add(t);
            return _tags;
        }

        public static string GetAssetScene(this ItemConfigModel _this, string itemId)
        {
            var p = _this.GetGeniricPropertyDataExtension(itemId);
            return p != null ? p.scene : string.Empty;
        }

        public static List<AssetData> GetAssetDatas(this ItemConfigModel _this, string itemId, DressAssetType assetType)
        {
            // Null when the item has no assets at all. Otherwise the list may be empty when no
            // asset id matches.
            if (_this.GetAssets(itemId).Count == 0)
                return null;
            // Matches on the enum member's name, so DressAssetType.Model selects assets whose id
            // is "Model".
            return _this.GetAssets(itemId).Where(item => item.id == assetType.ToString()).ToList();
        }

        public static List<string> GetAssetDataPaths(this ItemConfigModel _this, string itemId, DressAssetType assetType)
        {
            return (_this.GetAssetDatas(itemId, assetType) ?? new List<AssetData>()).Select(item => item.value).ToList();
        }

        /// <summary>
        /// 根据定价ID获得所有道具
        /// </summary>
        /// <returns>道具的config数据</returns>
        public static List<ItemConfigData> GetItemsByIapConfigId(this ItemConfigModel _this, string pIapConfigId)
        {
            // Exact, case-sensitive match on iapConfigId over GetAllItems.
            return _this.GetAllItems().Where(item => item.iapConfigId == pIapConfigId).ToList();
        }

        /// <summary>
        /// 根据基础类型获得所有道具的config数据
        /// </summary>
        public static List<ItemConfigData> GetItemsByBasicType(this ItemConfigModel _this, Enum basicType)
        {
            // Compares against the enum member's name; items without property data have an empty
            // basic type and are excluded.
            return _this.GetAllItems().Where(item => !string.IsNullOrEmpty(_this.GetBasicType(item.id)) && (_this.GetBasicType(item.id) == basicType.ToString())).ToList();
        }

        /// <summary>
        /// 根据角色ID获得该角色所有部件的config数据
        /// </summary>
        public static List<ItemConfigData> GetItemsByPerson(this ItemConfigModel _this, Enum personType)
        {
            // Scans GetAllConfigs rather than GetAllItems, keeping items whose owner person equals
            // the enum member's name.
            return _this.GetAllConfigs().Where(item => !string.IsNullOrEmpty(_this.GetOwnerPerson(item.id)) && (_this.GetOwnerPerson(item.id) == personType.ToString())).ToList();
        }

        public static IEnumerable<ItemConfigData> GetItemsByPersonAndBasicType(this ItemConfigModel _this, Enum personType, Enum basicType)
        {
            // Returned lazily, so the filter runs again each time the result is enumerated.
            return _this.GetAllConfigs().Where(item => !string.IsNullOrEmpty(_this.GetBasicType(item.id)) &&
            !string.IsNullOrEmpty(_this.GetOwnerPerson(item.id)) && (_this.GetBasicType(item.id) == basicType.ToString()) && (_this.GetOwnerPerson(item.id) == personType.ToString()));
        }

        /// <summary>
        /// 获得该分类下按索引排序的assetdata组
        /// </summary>
        public static List<TallenorAssetData> GetTallenorAssetDatasByCategory(this ItemConfigModel _this, Enum category)
        {
            // Sorted by index ascending; OrderBy is stable, so ties keep the category's original
            // order.
            List<string> assetIds = _this.GetItemsByCategory(category).OrderBy(item => item.index).Select(item => item.id).ToList();

            List<TallenorAssetData> assetList = new List<TallenorAssetData>();
            foreach (string assetId in assetIds)
            {
                // Enum.Parse throws when the category or colour type string is not a member name,
                // which includes the empty colour type of an item without property data.
                assetList.Add(new TallenorAssetData()
                { 
                    targetAssetId = assetId,
                    targetVersion = _this.GetVersion(assetId),
                    targetIndex = _this.GetIndex(assetId),
                    targetCategoryType = (AssetCategoryType)Enum.Parse(typeof(AssetCategoryType), _this.GetCategory(assetId)),
                    targetColorType = (AssetColorType)Enum.Parse(typeof(AssetColorType), _this.GetAssetColorType(assetId)),
                    lockDefault = _this.GetLockDefault(assetId),
                    targetSMRPaths = _this.GetAssetDataPaths(assetId, DressAssetType.Model).ToArray(),
                    targetMatPaths = _this.GetAssetDataPaths(assetId, DressAssetType.Material).ToArray(),
                    targetIconPaths = _this.GetAssetDataPaths(assetId, DressAssetType.Icon).ToArray(),
                });
            }
            return assetList;
        }

        public static TallenorAssetData GetTallenorAssetDataById(this ItemConfigModel _this, string pId)
        {
            // Builds the same fields as the per-category builder, for a single id.
            return new TallenorAssetData{
                targetAssetId = pId,
                targetVersion = _this.GetVersion(pId),
                targetIndex = _this.GetIndex(pId),
                targetCategoryType = (AssetCategoryType)Enum.Parse(typeof(AssetCategoryType), _this.GetCategory(pId)),
                targetColorType = (AssetColorType)Enum.Parse(typeof(AssetColorType), _this.GetAssetColorType(pId)),
                lockDefault = _this.GetLockDefault(pId),
                targetSMRPaths = _this.GetAssetDataPaths(pId, DressAssetType.Model).ToArray(),
                targetMatPaths = _this.GetAssetDataPaths(pId, DressAssetType.Material).ToArray(),
                targetIconPaths = _this.GetAssetDataPaths(pId, DressAssetType.Icon).ToArray(),
            };
        }

        public static TallenorAssetData GetBasicAssetDataByCategory(this ItemConfigModel _this, Enum category)
        {
            // Takes the first Basic item whose category string equals the enum name, in
            // GetAllItems order.
            var itemlist = _this.GetItemsByBasicType(AssetBasicType.Basic);
            string assetId = string.Empty;
            foreach (var item in itemlist)
            {
                if (item.category == category.ToString())
                {
                    assetId = item.id;
                    break;
                }
            }
            TallenorAssetData tallenorAssetData = null;
            // No match leaves assetId empty, and the method returns null.
            if (!string.IsNullOrEmpty (assetId)) 
            {
                tallenorAssetData = _this.GetTallenorAssetDataById (assetId);
            } 
            return tallenorAssetData;
        }

        public static TallenorAssetData GetBasicAssetDataByCategoryAndIndex(this ItemConfigModel _this, Enum category)
        {
            // The list is index-sorted, so the first entry with index 0 is chosen; null when the
            // category has none.
            var list = _this.GetTallenorAssetDatasByCategory(category);
            TallenorAssetData tallenorAssetData = null;
            foreach (var tallenorData in list)
            {
                if (tallenorData.targetIndex == 0)
                {
                    Debug.Log(tallenorData);
                    tallenorAssetData = tallenorData;
                    break;
                }
            }
            return tallenorAssetData;
        }

        public static IEnumerable<ItemConfigData> GetItemsByCategoryAndScene(this ItemConfigModel _this, Enum category, Enum scene)
        {
            // Lazy. Items without property data have an empty scene and never match.
            return _this.GetItemsByCategory(category).Where(item => _this.GetAssetScene(item.id) == scene.ToString());
        }
    }
}
