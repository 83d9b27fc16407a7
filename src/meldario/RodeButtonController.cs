/*
 * A selection button for one mask style. On enable, saved prefs decide whether it shows as the
 * current choice, as not owned, or as a selectable button. SelectGuanZi saves this id as the
 * choice and moves the selected marker to this button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldario
{
    public class RodeButtonController : MonoBehaviour
    {
        public int rodeId;
        public Button button;
        public GameObject noHave;
        public GameObject selectImage;
        public GameObject nowSelect;
        public GameController controller;


        void OnEnable()
        {
            var id = PlayerPrefs.GetInt("guanzi", 0);
            // The current choice is shown as selected whatever its owned flag. Ownership of the
            // others is read from "guanzi" followed by the id, and 0 means not owned.
            if (rodeId == id)
            {
                button.gameObject.SetActive(true);
                nowSelect.SetActive(true);
                noHave.SetActive(false);
            }
            else
            {
                if (PlayerPrefs.GetInt("guanzi"+rodeId, 0) == 0)
                {
                    button.gameObject.SetActive(false);
                    nowSelect.SetActive(false);
                    noHave.SetActive(true);
                }
                else
                {
                    button.gameObject.SetActive(true);
                    nowSelect.SetActive(false);
                    noHave.SetActive(false);
                }
            }
        }

        public void SelectGuanZi()
        {
            // Saved before controller.ResetData, so anything that reads the "guanzi" pref there
            // sees the new id.
            PlayerPrefs.SetInt("guanzi", rodeId);
            controller.ResetData();
            // Hides child index 3 of every sibling, so each sibling needs at least four children,
            // and then shows this button's nowSelect.
            for (var i = 0; i < transform.parent.childCount; i++)
            {
                transform.parent.GetChild(i).GetChild(3).gameObject.SetActive(false);
            }
            nowSelect.SetActive(true);
        }
    }

}
