/*
 * Plays a character's animation state on request: every instance listens to the one
 * RequestPlayAnimSignal and acts only when the name matches its own GameCharacterController, so
 * one dispatch reaches one character. Listening starts on register and stops on unregister, so a
 * removed view no longer answers.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// Mediates a character: plays the animation state that RequestPlayAnimSignal asks of this character.
    /// </summary>
    public class GameAnimtorController : GameView
    {
        [Inject]
        public RequestPlayAnimSignal requestPlayAnimSignal { get; set; }

        GameCharacterController characterController;
        Animator animator;

        protected override void OnRegister()
        {
            base.OnRegister();
            characterController = GetComponent<GameCharacterController>();
            animator = GetComponent<Animator>();
            requestPlayAnimSignal.AddListener(OnPlayAnim);
        }

        protected override void OnUnRegister()
        {
            requestPlayAnimSignal.RemoveListener(OnPlayAnim);
            base.OnUnRegister();
        }

        void OnPlayAnim(string pCharacterName, int pState)
        {
            if (!enabled || animator == null || characterController.selfCharacterName != pCharacterName)
                return;
            // The code reaches the Animator as its "State" integer, e.g. 5 for
            // SpaStrType.AnimDrugClean.
            animator.SetInteger("State", pState);
        }
    }
}
