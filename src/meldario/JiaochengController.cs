/*
 * Drives the tutorial hand: an animated finger that slides repeatedly from the first button under
 * buttonParent to a world point, plus a static click marker. Level1 and Level2_01 start the
 * looping slide and keep its handle in c; StopLevel or Level2_02 stops it, and Level2_02 reuses
 * the point saved by Level2_01, so it must come after it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace meldario
{
    public class JiaochengController : MonoBehaviour
    {
        public RectTransform finger;
        public RectTransform fingerClick;
        public Transform buttonParent;
        public RectTransform canvas;
        public YoumengController youmeng;
        /// <summary>
        /// Handle of the running slide loop; each start overwrites it, so only the latest loop can
        /// be stopped through it.
        /// </summary>
        Coroutine c;
        Vector3 level2EndPos;
        public void Level1(Vector3 endPos)
        {
            youmeng.StartLevel1();
            finger.gameObject.SetActive(true);
            Vector3 endPosFlg = Camera.main.WorldToScreenPoint(endPos);
            // Shifts the screen point 88 right and 88 down, scaled by the canvas x scale so the
            // shift follows the canvas size; the start point gets the same shift.
            endPosFlg = endPosFlg + new Vector3(88, -88, 0) * canvas.localScale.x;
            c = StartCoroutine(Level1Enum(buttonParent.GetChild(0).GetComponent<RectTransform>().position + new Vector3(88, -88, 0) * canvas.localScale.x, endPosFlg));

        }

        /// <summary>
        /// Never ends on its own: each round slides the finger over about one second of fixed
        /// steps, pauses 2 s, then jumps back to startPos.
        /// </summary>
        public IEnumerator Level1Enum(Vector3 startPos,Vector3 endPos)
        {
            while (true)
            {
                float t = 0;
                while (t < 1)
                {
                    finger.position = Vector3.Lerp(startPos, endPos, t);
                    t += Time.fixedDeltaTime;
                    yield return new WaitForFixedUpdate();
                }
                yield return new WaitForSeconds(2);
            }
        }

        public void StopLevel()
        {
            StopCoroutine(c);
            finger.gameObject.SetActive(false);
            fingerClick.gameObject.SetActive(false);
        }

        public void Level2_01(Vector3 endPos)
        {
            level2EndPos = endPos;
            finger.gameObject.SetActive(true);
            Vector3 endPosFlg = Camera.main.WorldToScreenPoint(endPos);
            endPosFlg = endPosFlg + new Vector3(88,-88,0) * canvas.localScale.x;
            c = StartCoroutine(Level1Enum(buttonParent.GetChild(0).GetComponent<RectTransform>().position + new Vector3(88, -88, 0) * canvas.localScale.x, endPosFlg));
        }

        public void Level2_02()
        {
            StopCoroutine(c);
            finger.gameObject.SetActive(false);
            Vector3 endPosFlg = Camera.main.WorldToScreenPoint(level2EndPos);
            endPosFlg = endPosFlg + new Vector3(88, -88, 0) * canvas.localScale.x;
            // Replaces the moving finger with the click marker fixed at the saved point, converted
            // through the camera's current view.
            fingerClick.gameObject.SetActive(true);
            fingerClick.position = endPosFlg;
        }

    }
}
