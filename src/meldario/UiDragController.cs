/*
 * A draggable colour palette. Dragging moves RemoteControl with the pointer and spins the
 * background. On release the palette either applies its colours through the GameController, if
 * dropped high enough, or resets. While dragging it is listed in controller.onDragControllers and
 * its image stops blocking raycasts. setColor fills up to four swatches from colour codes, and a
 * PointController may start a drag by forwarding its own drag events here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace meldario
{
    public class UiDragController : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform RemoteControl;

        public Image Image1;

        public Image Image2;

        public Image Image3;

        public Image Image4;

        public GameController controller;
        /// <summary>
        /// Colour codes with index 0 first; a first entry of "999" shows allColor instead of
        /// tinting Image1.
        /// </summary>
        public string[] colors;

        private Vector2 beginDragPos;

        private Image image;

        public PointController pointCon;

        public GameObject allColor;
        public Image dian;
        public Image tietu;
        /// <summary>
        /// Returns the direction field, which EndDrag resets to zero.
        /// </summary>
        public Vector3 Direction
        {
            get
            {
                return direction;
            }
        }
        Vector3 rotated;
        float speed;
        public Transform backGround;
        bool onDrag;
        float canvasScaleY;
        AudioSourceController audioSourceController;
        public AudioClip endDragClip;
        void Start()
        {
            // Reads the Y scale of the fifth ancestor, which must have a RectTransform; EndDrag
            // multiplies its drop threshold by it.
            canvasScaleY = transform.parent.parent.parent.parent.parent.GetComponent<RectTransform>().localScale.y;
            audioSourceController = AudioSourceController.instance;
            image = RemoteControl.GetComponent<Image>();
            rotated = Vector3.forward;
            speed = 90f;
            // Random.Range on ints excludes the maximum, so this picks 0 or 1 with even odds and
            // flips the spin direction half the time.
            if (Random.Range(0, 2) == 1)
            {
                rotated = -Vector3.forward;
            }
            // Places the background at a random offset, with x from 0 to 399 and y from 0 to 149,
            // since the integer maximum is excluded.
            backGround.localPosition = new Vector3(Random.Range(0, 400), Random.Range(0, 150), 0);
        }
        // Update is called once per frame
        void Update()
        {
            if (onDrag)
            {
                // Spins at 90 degrees per second, and only while dragging.
                backGround.Rotate(rotated * Time.deltaTime * speed);
            }
        }

        private Vector3 direction;

        /// <summary>
        /// With raycastTarget off, pointer events reach objects under the dragged image during the
        /// drag. CanMovePoint is given the number of colours.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            onDrag = true;
            beginDragPos = eventData.position;
            image.raycastTarget = false;
            controller.Pointcon = null;
            controller.CanMovePoint(colors.Length);
            controller.onDragControllers.Add(this);
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Follows the pointer by setting RemoteControl's position to the pointer's screen
            // position.
            RemoteControl.position = eventData.position;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            EndDrag();

        }

        /// <summary>
        /// Public, so it can also be called outside a drag event. The drop counts only if the
        /// control is at or above 500 times the canvas Y scale; with a scale of 0.5 the line is at
        /// y 250. Otherwise the controller's UI is reset and pointCon is cleared. In both cases the
        /// control snaps back to its local origin, LightClean is called and spinning stops.
        /// </summary>
        public void EndDrag()
        {
            controller.onDragControllers.Remove(this);
            direction = Vector3.zero;
            image.raycastTarget = true;
            if (RemoteControl.position.y >= 500 * canvasScaleY)
            {                 
              controller.UIsetPointColor(this);             
            }
            else
            {
                controller.RestUiOnChange();

                pointCon = null;
            }
            audioSourceController.playAudio(endDragClip);
            RemoteControl.localPosition = Vector3.zero;
            controller.LightClean();
            onDrag = false;
        }

        /// <summary>
        /// Fills swatches from the end backwards: a list of two tints Image2 and then Image1, while
        /// Image3 and Image4 keep their old colours. An empty array throws IndexOutOfRangeException
        /// at colors[0].
        /// </summary>
        public void setColor(string[] setColors)
        {
            colors = setColors;
            if (colors.Length >= 4)
            {
                Image4.color = ColorDirectory.GetColor(colors[3]);
            }
            if (colors.Length >= 3)
            {
                Image3.color = ColorDirectory.GetColor(colors[2]);
            }
            if (colors.Length >= 2)
            {
                Image2.color = ColorDirectory.GetColor(colors[1]);
            }
            if (colors[0]=="999")
            {
                allColor.SetActive(true);
                return;            
            }
            Image1.color= ColorDirectory.GetColor(colors[0]);
        }
    }
}
