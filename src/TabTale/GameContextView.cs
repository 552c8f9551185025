using strange.extensions.context.impl;
using TabTale.Zenmenia;
using UnityEngine;

namespace TabTale
{
    /// <summary>
    /// The start: the first scene's kept root. Creates GameContext and the controller views that other classes inject.
    /// </summary>
    public class GameContextView : ContextView
    {
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            context = new GameContext(this);

            // Made inactive so that all four are bound before any of them registers.
            GameObject controllers = new GameObject("GameControllers");
            controllers.SetActive(false);
            controllers.transform.SetParent(transform);
            Bind(controllers.AddComponent<GameMainController>());
            Bind(controllers.AddComponent<GamePluginManager>());
            GamePlayerDressController dress = controllers.AddComponent<GamePlayerDressController>();
            // The cloth effect the scene gives it, named in GameCharacterController.
            dress.skinnedParticleEffectPrefab = Resources.Load<GameObject>("Tallenor SkinnedMesh ParticleEffect");
            Bind(dress);
            Bind(controllers.AddComponent<GameMakeupController>());
            controllers.SetActive(true);
            gameObject.AddComponent<TallenorGestureBridge>();
            gameObject.AddComponent<GameSceneStarView>();
        }

        void Bind<T>(T controller)
        {
            ((GameContext)context).injectionBinder.Bind<T>().ToValue(controller);
        }
    }
}
