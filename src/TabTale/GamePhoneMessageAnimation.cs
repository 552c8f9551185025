/*
 * Coroutines that tween AnimGo into and out of view. StartAnim waits 0.1 s, then over animTime
 * scales AnimGo from zero to one and, only when both transforms are set, moves it from
 * originrTrans to targetTrans. EndAnim plays the reverse with no delay. Each yields for animTime,
 * so a caller that yields on it resumes once the tweens end, and each does nothing when AnimGo is
 * null.
 */
using UnityEngine;
using System.Collections;

namespace TabTale
{
    public class GamePhoneMessageAnimation : MonoBehaviour
    {
        public GameObject AnimGo;
        /// <summary>
        /// Static, so every instance shares this 0.5 s duration.
        /// </summary>
        private static float animTime = 0.5f;
        public Transform originrTrans;
        public Transform targetTrans;

        public IEnumerator StartAnim()
        {
            if (AnimGo == null)
                yield break;
            yield return new WaitForSeconds(0.1f);
            if (originrTrans != null && targetTrans != null)
            {
                LeanTween.move(AnimGo, targetTrans.position, animTime).setFrom(originrTrans.position).setEase(LeanTweenType.easeInOutQuad);
            }
            LeanTween.scale(AnimGo, Vector3.one, animTime).setFrom(Vector3.zero).setEase(LeanTweenType.easeInOutQuad);
            yield return new WaitForSeconds(animTime);
        }

        public IEnumerator EndAnim()
        {
            if (AnimGo == null)
                yield break;
            if (originrTrans != null && targetTrans != null)
            {
                LeanTween.move(AnimGo, originrTrans.position, animTime).setFrom(targetTrans.position).setEase(LeanTweenType.easeInOutQuad);
            }
            LeanTween.scale(AnimGo, Vector3.zero, animTime).setFrom(Vector3.one).setEase(LeanTweenType.easeInOutQuad);
            yield return new WaitForSeconds(animTime);
        }


    }
}
