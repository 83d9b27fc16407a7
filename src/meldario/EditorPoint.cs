/*
 * Editor point that hands itself to its LevelEditor's SelectPoint when clicked, carrying its id,
 * type and colors as strings.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace meldario
{
    public class EditorPoint : MonoBehaviour, IPointerClickHandler
    {

        public string id;

        public string type;

        public string colors;

        public LevelEditor editor;

        public void OnPointerClick(PointerEventData eventData)
        {
            editor.SelectPoint(this);
        }
    }
}
