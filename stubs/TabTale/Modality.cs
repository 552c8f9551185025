// Stand-in for the publisher SDK's modality (TabTale.IModalityManager, IModalHandle,
// IModalMaskType, AppModalHandle, AppModalView): a popup prefab loaded from Resources is put,
// inside a holder object (the handle's Parent), under the kept "DialogCanvas", and closed again. While one is open, the
// host's clicks reach no scene object beneath it.
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
    public enum IModalMaskType
    {
        Masked,
        NonMasked
    }

    public interface IModalHandle
    {
        GameObject Parent { get; }
        void Close();
    }

    public interface IModalityManager
    {
        IModalHandle Add(IModalHandle handle, bool open = true, bool queued = false);
    }

    public class AppModalHandle : IModalHandle
    {
        public readonly string prefabPath;
        public readonly IModalMaskType maskType;
        private ModalityManager _manager;

        public AppModalHandle(string prefabPath, IModalMaskType maskType = IModalMaskType.Masked)
        {
            this.prefabPath = prefabPath;
            this.maskType = maskType;
        }

        public GameObject Parent { get; private set; }

        public GameObject Instance { get; private set; }

        public bool IsOpen
        {
            get { return Parent != null; }
        }

        internal void Open(ModalityManager manager, Transform canvas)
        {
            _manager = manager;
            Parent = new GameObject("Modal " + prefabPath);
            Parent.transform.SetParent(canvas, false);
            var prefab = Resources.Load<GameObject>(prefabPath);
            if (prefab == null)
            {
                Debug.LogError("AppModalHandle: no prefab " + prefabPath);
                return;
            }
            Instance = Object.Instantiate(prefab, Parent.transform);
            var view = Instance.GetComponent<AppModalView>();
            if (view == null)
                view = Instance.AddComponent<AppModalView>();
            view.handle = this;
            Debug.Log("Modal opened: " + prefabPath);
        }

        public void Close()
        {
            if (Parent == null)
                return;
            Object.Destroy(Parent);
            Parent = null;
            if (_manager != null)
                _manager.Closed(this);
            Debug.Log("Modal closed: " + prefabPath);
        }
    }

    public class ModalityManager : IModalityManager
    {
        public const string DialogCanvasName = "DialogCanvas";
        private readonly List<AppModalHandle> _open = new List<AppModalHandle>();

        public IEnumerable<AppModalHandle> OpenModals
        {
            get { return _open; }
        }

        public IModalHandle Add(IModalHandle handle, bool open = true, bool queued = false)
        {
            var appHandle = handle as AppModalHandle;
            if (appHandle != null)
            {
                _open.Add(appHandle);
                appHandle.Open(this, DialogCanvas());
            }
            return handle;
        }

        internal void Closed(AppModalHandle handle)
        {
            _open.Remove(handle);
        }

        // An open popup covers the screen with its mask or ground: the raycast hits it, not the object beneath.
        public static bool Covers(GameObject go)
        {
            if (canvas == null || go.transform.root == canvas.transform)
                return false;
            for (int i = 0; i < canvas.transform.childCount; i++)
                if (canvas.transform.GetChild(i).gameObject.activeSelf)
                    return true;
            return false;
        }

        // Kept across scenes; not looked up by name, since a lookup under a scene's placeholders would make one up there.
        static GameObject canvas;

        public static Transform DialogCanvas()
        {
            if (canvas == null)
            {
                canvas = new GameObject(DialogCanvasName);
                canvas.AddComponent<Canvas>();
                Object.DontDestroyOnLoad(canvas);
            }
            return canvas.transform;
        }
    }

    // On the root of each popup prefab; Close closes the popup it belongs to.
    public class AppModalView : MonoBehaviour
    {
        public AppModalHandle handle;

        public void Close()
        {
            if (handle != null)
                handle.Close();
            else
                Destroy(gameObject);
        }
    }
}
