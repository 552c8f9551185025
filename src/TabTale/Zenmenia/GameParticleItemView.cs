/*
 * Destroys its GameObject once the attached ParticleSystem stops being alive; without a
 * ParticleSystem it stays.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameParticleItemView : MonoBehaviour
	{
		private void Update()
		{
			if(gameObject.GetComponent<ParticleSystem>() == null)
			{
                return;
            }
			if(!(gameObject.GetComponent<ParticleSystem>().IsAlive()))
			{
				Destroy(gameObject);
			}
		}
	}
}
