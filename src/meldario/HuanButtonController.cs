/*
 * Shows one selectable item, identified by rodeId, in one of three states when enabled: currently
 * selected when PlayerPrefs "huan" equals rodeId, owned when the key "huan" plus rodeId is
 * non-zero, or not owned, which hides the button and shows noHave. SelectGuanZi saves rodeId as
 * the selection, tells the GameController to reset and moves the selection marker to this item.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldario
{
    public class HuanButtonController : MonoBehaviour
    {
        public int rodeId = 0;
        public Button button;
        public GameObject noHave;
        public GameObject selectImage;
        public GameObject nowSelect;

        public GameController controller;
        private void OnEnable()
        {
            int rodeValue = PlayerPrefs.GetInt("huan", 0);
            if (rodeId == rodeValue)
            {
                button.gameObject.SetActive(true);
                nowSelect.SetActive(true);
                noHave.SetActive(false);
            }
            else
            {
                if (PlayerPrefs.GetInt("huan" + rodeId, 0) == 0)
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
        /// <summary>
        /// Clears the marker on every sibling before showing its own; each sibling must keep that
        /// marker as its fourth child, index 3, so every sibling needs at least four children.
        /// </summary>
        public void SelectGuanZi()
        {
            PlayerPrefs.SetInt("huan", rodeId);
            controller.ResetData();
            for (int i = 0; i < transform.parent.childCount; i++)
            {
                transform.parent.GetChild(i).GetChild(3).gameObject.SetActive(false);
            }

            nowSelect.SetActive(true);
        }
    }
}
