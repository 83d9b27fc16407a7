/*
 * Runs the main menu: it prices and performs a random unlock of the numbered "guanzi" entries,
 * keeps the gold balance in PlayerPrefs and animates it on screen, and slides panels and the
 * camera between two layouts. Unlock state lives in PlayerPrefs keys "guanzi1" to "guanzi11",
 * where 0 means not yet picked, and the price shown in useGoldText comes from how many are still
 * 0. ChoujiangGuanzi checks the price, charges it through GetGold and starts the choujiang
 * coroutine, which picks the winner, saves it and releases the input mask. SetShopRedPoint reads
 * the price back from useGoldText, so that text must be set before it runs.
 */
using Google.Protobuf;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace meldario
{
    public class GameManager : MonoBehaviour
    {
        public Text goldText;
        public Camera mainCamera;
        public RectTransform GameUi;
        public RectTransform GameButton;
        public RectTransform tujianUI;
        public Transform gameController;
        public GameObject shopUi;
        public List<RodeButtonController> guanziButtonControllers;
        public GameObject uiMask;
        public Text useGoldText;
        public YoumengController youmeng;
        public GameObject shopRedPoint;
        /// <summary>
        /// Captured once in Start, inLocalPos from tujianUI and outLocalPos from GameUi; the two
        /// transitions move the panels between these two points.
        /// </summary>
        private Vector3 inLocalPos;
        private Vector3 outLocalPos;
        private void Start()
        {
            // Collects the indices 1 to 11 whose key is still 0; only the count feeds the price.
            List<int> haveValue = new List<int>();
            for (int i = 1;i < 12; i++)
            {
                if (PlayerPrefs.GetInt("guanzi" + i, 0) == 0)
                {
                    haveValue.Add(i);
                }
            }
            int goldUseCount = 200;

            // Price from the count n of unpicked entries: for n of 6 or more it is (12 - n) * 100,
            // so 11 left costs 100 and 6 left costs 600; below 6 it is 700 + (5 - n)^2 * 100, so 5
            // left costs 700, 3 left 1100 and 0 left 3200.
            if (13 - haveValue.Count <= 7)
            {
                goldUseCount = (12 - haveValue.Count) * 100;

            }
            else
            {
                goldUseCount = 700 + (5 - haveValue.Count) * (5 - haveValue.Count) * 100;
            }
            useGoldText.text = goldUseCount.ToString();
            goldText.text = PlayerPrefs.GetInt("gold",0).ToString();
            inLocalPos = tujianUI.localPosition;
            outLocalPos = GameUi.localPosition;
            // Must follow the useGoldText assignment, because SetShopRedPoint parses that text.
            SetShopRedPoint();
        }

        private void SetShopRedPoint()
        {
            // Shows the red point when the saved gold covers the price now displayed in
            // useGoldText; the text must hold a plain integer or int.Parse throws.
            if(int.Parse(useGoldText.text)<= PlayerPrefs.GetInt("gold", 0))
            {
                shopRedPoint.SetActive(true);
            }
            else
            {
                shopRedPoint.SetActive(false);

            }
        }

        /// <summary>
        /// Adds goldCount, negative to spend, to the saved balance and writes it back at once, so
        /// the stored value is already final while the display is still counting.
        /// </summary>
        public void GetGold(int goldCount)
        {
            int gold = PlayerPrefs.GetInt("gold",0);
            gold += goldCount;
            PlayerPrefs.SetInt("gold", gold);
            StartCoroutine(GetGoldEnum(gold- goldCount,gold));
            SetShopRedPoint();
        }

        IEnumerator GetGoldEnum(int startValue,int endValue)
        {
            // Counts the display from startValue to endValue over about one second, advancing t by
            // one fixed step per physics update; the last line writes the exact value because the
            // loop exits before a step with t at 1.
            float t = 0;
            while (t<1)
            {
                goldText.text = ((int)Mathf.Lerp(startValue, endValue, t)).ToString();
                t += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
            goldText.text = endValue.ToString();

        }

        /// <summary>
        /// Moves into the play layout over about one second: the camera turns to look straight
        /// down, GameUi slides from inLocalPos to outLocalPos, tujianUI the other way, GameButton
        /// rises from y -413 to 60 and gameController grows from zero scale. The lerps start from
        /// fixed endpoints, not current positions, so GameUi is expected at inLocalPos, where
        /// startToWatch leaves it.
        /// </summary>
        IEnumerator startToGame()
        {
            Quaternion startRotation = mainCamera.transform.rotation;
            float t = 0;
            gameController.gameObject.SetActive(true);
            while (t<1)
            {
                mainCamera.transform.rotation = Quaternion.Lerp(startRotation, Quaternion.Euler(new Vector3(90, 0, 0)),t);
                GameUi.localPosition = Vector3.Lerp(inLocalPos,outLocalPos,t);
                GameButton.localPosition = Vector3.Lerp(new Vector3(0,-413,90), new Vector3(0, 60, 90), t);
                tujianUI.localPosition = Vector3.Lerp(outLocalPos, inLocalPos, t);
                gameController.localScale = Vector3.Lerp(Vector3.zero,Vector3.one,t);
                t += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
            // Snaps every element to its end value, since the last loop step ran with t just under
            // 1.
            gameController.localScale = Vector3.one;
            GameUi.localPosition = outLocalPos;
            GameButton.localPosition = new Vector3(0, 60, 90);
            tujianUI.localPosition = inLocalPos;
        }
        

        /// <summary>
        /// Reverse slide for the shop view: activates shopUi, moves GameUi back to inLocalPos and
        /// GameButton down to y -413, leaving the camera, tujianUI and gameController as they are.
        /// </summary>
        IEnumerator startToWatch()
        {
            float t = 0;
            shopUi.SetActive(true);
            while (t < 1)
            {
                GameUi.localPosition = Vector3.Lerp(outLocalPos, inLocalPos, t);
                GameButton.localPosition = Vector3.Lerp(new Vector3(0, 60, 90), new Vector3(0, -413, 90), t);
                t += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
            GameUi.localPosition = inLocalPos;
            GameButton.localPosition = new Vector3(0, -413, 90);
        }
        public void MoveToGame()
        {
            
            StartCoroutine(startToGame());
        }
        public void MoveToWatch()
        {
            StartCoroutine(startToWatch());
        }

        /// <summary>
        /// Performs one paid unlock: it returns with no effect if gold is below the current price
        /// or nothing is left to pick; otherwise it blocks input with uiMask, charges the price and
        /// starts the pick animation.
        /// </summary>
        public void ChoujiangGuanzi()
        {
            List<int> haveValue = new List<int>();
            for (int i = 1; i < 12; i++)
            {
                if (PlayerPrefs.GetInt("guanzi" + i,0) == 0)
                {
                    haveValue.Add(i);
                }

            }

            int goldUseCount = 200;
            // The same price formula applied to one fewer unpicked entry, e.g. 6 left costs 600
            // now and 700 after this pick.
            int nextGoldUseCount = 200;
            if (13 - haveValue.Count <= 7)
            {
                goldUseCount = (12 - haveValue.Count) * 100;

            }
            else
            {
                goldUseCount = 700 + (5 - haveValue.Count) * (5 - haveValue.Count) * 100;
                
            }

            if(13 - haveValue.Count <= 7)
            {
                nextGoldUseCount = (13 - haveValue.Count) * 100;

            }
            else
            {
                nextGoldUseCount = 700 + (6 - haveValue.Count) * (6 - haveValue.Count) * 100;

            }
            Debug.Log(goldUseCount);
            if(PlayerPrefs.GetInt("gold",0)< goldUseCount || haveValue.Count == 0)
            {
                return;
            }
            
            uiMask.SetActive(true);
            Debug.Log(goldUseCount);
            // The displayed price changes before GetGold runs, so its SetShopRedPoint call
            // compares the new balance against the next price.
            useGoldText.text = nextGoldUseCount.ToString();
            StartCoroutine(choujiang(haveValue));
            youmeng.CoinCost(goldUseCount * -1, 0);
            youmeng.Buy("pipe_" + haveValue.Count, goldUseCount);
            // The deduction is saved immediately, before the coroutine has chosen which entry to
            // unlock.
            GetGold(goldUseCount * -1);

        }

        /// <summary>
        /// Picks the winner up front, flashes every candidate for 0.1 s, then walks the list again
        /// with waits growing from 0.5 s by 0.05 s per entry and stops on the chosen one. For value
        /// {2, 5, 9} and randomIndex 1, entry 2 is lit for 0.5 s, then 5 for 0.55 s, and 5 is saved
        /// as picked. guanziButtonControllers is indexed by the entry number itself, so it needs at
        /// least 12 elements.
        /// </summary>
        IEnumerator choujiang(List<int> value)
        {
            int randomIndex = UnityEngine.Random.Range(0, value.Count);
            foreach (int i in value)
            {
                guanziButtonControllers[i].selectImage.SetActive(true);
                yield return new WaitForSeconds(0.1f);
                guanziButtonControllers[i].selectImage.SetActive(false);

            }
            float waitTimeFlg = 0.5f;
            int flg = 0;
            foreach (int i in value)
            {
                
                
                guanziButtonControllers[i].selectImage.SetActive(true);
                yield return new WaitForSeconds(waitTimeFlg);
                waitTimeFlg += 0.05f;
                if(flg == randomIndex)
                {

                    Debug.Log(i);
                    PlayerPrefs.SetInt("guanzi" + i, 1);
                    guanziButtonControllers[i].SelectGuanZi();
                    guanziButtonControllers[i].selectImage.SetActive(false);
                    break;
                }
                flg++;
                guanziButtonControllers[i].selectImage.SetActive(false);
            }
            // Turning shopUi off and on re-runs OnEnable on the active components under it, which
            // is where the display scripts here read PlayerPrefs; uiMask is released only after
            // that.
            shopUi.SetActive(false);
            shopUi.SetActive(true);
            uiMask.SetActive(false);
        }

    }
}
