/*
 * Switches the shop animator between states from horizontal drags. A drag step of more than 5
 * pixels to the right sets status 2, more than 5 to the left sets status 1, and each change plays
 * a sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace meldario
{
    public class ShopController : MonoBehaviour, IDragHandler
    {
        public Animator shopAnimator;
        private int status;
        public AudioSourceController audioSourceController;
        public AudioClip changeShopAnimatorAudio;
        private void OnEnable()
        {
            status = 0;
        }

        public void ChangeShopAnimator(int value)
        {

            // Repeated values are ignored, so a drag that keeps going does not replay the sound
            // every frame; status goes back to 0 on each enable.
            if (status == value)
            {
                return;
            }
            status = value;
            shopAnimator.SetInteger("status", value);
            audioSourceController.playAudio(changeShopAnimatorAudio);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (eventData.delta.x > 5)
            {
                ChangeShopAnimator(2);
            }else if (eventData.delta.x < -5)
            {
                ChangeShopAnimator(1);
            }
        }
    }
}
