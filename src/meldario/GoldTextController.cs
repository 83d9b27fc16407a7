/*
 * Fills the attached Text with the unlock price each time the object is enabled, counting the
 * unpicked keys "guanzi1" to "guanzi12" and applying a two-branch formula shaped like the menu's.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace meldario
{
    public class GoldTextController : MonoBehaviour
    {
        private Text text;
        private void OnEnable()
        {
            text = GetComponent<Text>();
            List<int> haveValue = new List<int>();
            for (int i = 1; i < 13; i++)
            {
                if(PlayerPrefs.GetInt("guanzi" + i, 0) == 0)
                {
                    haveValue.Add(i - 1);
                }
            }

            int goldUseCount = 200;

            // With n unpicked, n of 6 or more gives (13 - n) * 100, so 12 left shows 100; fewer
            // gives 700 + (6 - n)^2 * 100, so 5 left shows 800.
            if (13 - haveValue.Count <= 7)
            {
                goldUseCount = (13 - haveValue.Count) * 100;

            }
            else
            {
                goldUseCount = 700 + (6 - haveValue.Count) * (6 - haveValue.Count) * 100;
            }

            text.text = goldUseCount.ToString();
        }
    }
}
