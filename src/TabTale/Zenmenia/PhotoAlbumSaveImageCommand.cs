/*
 * Saves a picture file (a screenshot the game wrote) into the device's photo album: a copy in the
 * album folder under the same file name.
 */
using System.IO;
using strange.extensions.command.impl;
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class PhotoAlbumSaveImageCommand : Command
    {
        [Inject]
        public string imagePath { get; set; }

        public override void Execute()
        {
            if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath))
            {
                Debug.LogWarning("PhotoAlbumSaveImage: no image at " + imagePath);
                return;
            }
            Directory.CreateDirectory(Host.AlbumFolder);
            string target = Path.Combine(Host.AlbumFolder, Path.GetFileName(imagePath));
            File.Copy(imagePath, target, true);
            Debug.Log("PhotoAlbumSaveImage: saved " + target);
        }
    }
}
