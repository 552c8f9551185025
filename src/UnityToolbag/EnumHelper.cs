namespace UnityToolbag {
}
