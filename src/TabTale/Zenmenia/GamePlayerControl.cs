using UnityEngine;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// Put on the catwalk's character by GameTShowSceneManager; the scene manager drives her itself.
    /// </summary>
    public class GamePlayerControl : MonoBehaviour
    {
    }
}
