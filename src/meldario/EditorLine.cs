/*
 * Editor line sprite that reports clicks to its LevelEditor through SelectLine and keeps a color
 * key.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace meldario
{
    public class EditorLine : MonoBehaviour, IPointerClickHandler
    {
        public string id;

        public SpriteRenderer sprite;

        public LevelEditor editor;

        public string color;

        public void OnPointerClick(PointerEventData eventData)
        {
            editor.SelectLine(this);
        }

        public void SetColor(string value){
            color = value;
            // The key is always stored, but a null or empty key leaves the sprite's current color
            // unchanged.
            if (value != null && value !="")
            {
                sprite.color = ColorDirectory.GetColor(value);
            }
        }
    }
}
