/*
 * Picks a picture from the device's photo album (the newest .png or .jpg in the album folder) and
 * answers with ResultPickImageByAlbumSignal: an album-image asset whose icon path is the file. With
 * no picture the path is empty, as when the player cancels.
 */
using System.IO;
using System.Linq;
using strange.extensions.command.impl;
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class RequestPickImageByAlbumCommand : Command
    {
        [Inject]
        public ResultPickImageByAlbumSignal resultSignal { get; set; }

        public override void Execute()
        {
            string picked = string.Empty;
            if (Directory.Exists(Host.AlbumFolder))
            {
                picked = Directory.GetFiles(Host.AlbumFolder)
                    .Where(path => path.EndsWith(".png") || path.EndsWith(".jpg") || path.EndsWith(".jpeg"))
                    .OrderByDescending(path => File.GetLastWriteTimeUtc(path))
                    .ThenBy(path => path)
                    .FirstOrDefault() ?? string.Empty;
            }
            TallenorAssetData asset = new TallenorAssetData();
            asset.targetAssetId = Path.GetFileNameWithoutExtension(picked);
            asset.targetCategoryType = AssetCategoryType.Photo_AlbumImage;
            asset.targetSMRPaths = new string[0];
            asset.targetMatPaths = new string[0];
            asset.targetIconPaths = new string[] { picked };
            resultSignal.Dispatch(asset);
        }
    }
}
