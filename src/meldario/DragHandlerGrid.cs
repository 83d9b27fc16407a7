/*
 * Scrolls a grid of level buttons left or right in fixed 245-unit steps, driven either by drags or
 * by arrow clicks, and then shows or hides the two arrows to match the new position. Only one
 * slide runs at a time. The coroutine handle c is set when a slide starts and cleared when it ends
 * or when the component is disabled. With eight or fewer active buttons, scrolling is off and both
 * arrows are hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

namespace meldario
{
    public class DragHandlerGrid : MonoBehaviour, IDragHandler
    {
        public RectTransform rect;

        public GridLayoutGroup levelGrid;

        public GameObject rightButton;

        public GameObject leftButton;

        public Transform buttonTran;

        Coroutine c;

        public void OnDrag( PointerEventData data )
        {
            var childcount = 0;
            // Active children are counted on every drag, because buttons may have been shown or
            // hidden since the last one.
            for (var i = 0; i < buttonTran.childCount; i++)
            {
                if (buttonTran.GetChild(i).gameObject.activeSelf)
                {
                    childcount++;
                }
            }
            if (childcount <= 8)
            {
                rightButton.SetActive(false);
                leftButton.SetActive(false);
                return;
            }
            // A slide starts only if the moved left offset stays below 104, the reset position,
            // and minWidth plus that offset, less 140, still exceeds 870. From 104, a drag of −10
            // needs a minWidth above 916. Only the sign of the delta is used later.
            if (rect.offsetMin.x + data.delta.x < 104f 
                && levelGrid.minWidth + rect.offsetMin.x + data.delta.x - 140f > 870f && c == null)
            {
                c = StartCoroutine(changePos(data.delta.x));
            }
        }

        private void OnDisable()
        {
            c = null;
        }

        /// <summary>
        /// Only the sign of value matters: a positive value slides right, and zero or a negative
        /// value slides left.
        /// </summary>
        public void clickChange(int value){
            if (c == null)
            {
                c = StartCoroutine(changePos(value));
            }
        }

        IEnumerator changePos(float xValue){
            Debug.Log(rect.offsetMin);
            Vector2 endPos = Vector2.zero;
            Vector2 middlePos = Vector2.zero;
            // The slide overshoots to 300 units, then settles back at 245.
            if (xValue > 0)
            {
                endPos = rect.offsetMin  + new Vector2(245f,0);
                middlePos = rect.offsetMin + new Vector2(300f, 0);
            }
            else
            {
                endPos = rect.offsetMin - new Vector2(245f, 0);
                middlePos = rect.offsetMin - new Vector2(300f, 0);
            }
            float t = 0;
            // Each phase lasts about 0.2 seconds of fixed steps. The lerp factor 6t grows each
            // step and is clamped at 1 by Lerp, and the assignment after the loops snaps to endPos
            // exactly.
            while(t<0.2f){
                rect.offsetMin = Vector2.Lerp(rect.offsetMin,middlePos,6*t);
                t += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
            t = 0;
            while (t < 0.2f)
            {
                rect.offsetMin = Vector2.Lerp(rect.offsetMin, endPos, 6 * t);
                t += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
            rect.offsetMin = endPos;
            // At the reset position only the right arrow shows. When the grid's end is within 870,
            // only the left arrow shows. Otherwise both arrows show.
            if (rect.offsetMin.x >= 103f)
            {
                rightButton.SetActive(true);
                leftButton.SetActive(false);
            }
            else if (levelGrid.minWidth + rect.offsetMin.x - 140f <= 870f)
            {
                rightButton.SetActive(false);
                leftButton.SetActive(true);
            }
            else{
                rightButton.SetActive(true);
                leftButton.SetActive(true);
            }
            c = null;
        }

        public void ResetUi()
        {
            // The position always returns to 104, whatever the button count.
            rect.offsetMin = new Vector2(104f, rect.offsetMin.y);
            var childcount = 0;
            for (var i = 0; i < buttonTran.childCount; i++)
            {
                if (buttonTran.GetChild(i).gameObject.activeSelf)
                {
                    childcount++;
                }
            }
            if (childcount <= 8)
            {
                rightButton.SetActive(false);
                leftButton.SetActive(false);
            }
            else
            {
                rightButton.SetActive(true);
                leftButton.SetActive(false);
            }
        }

        public void RestUiOnChange(){
            var childcount = 0;
            for (var i = 0; i < buttonTran.childCount; i++)
            {
                if (buttonTran.GetChild(i).gameObject.activeSelf)
                {
                    childcount++;
                }
            }
            if (childcount <= 8)
            {
                // Unlike ResetUi, the position and arrows are left alone when more than eight
                // buttons are active.
                rect.offsetMin = new Vector2(104f, rect.offsetMin.y);
                rightButton.SetActive(false);
                leftButton.SetActive(false);
            }
        }
    }

}
