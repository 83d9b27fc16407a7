/*
 * A tappable and draggable point in the puzzle. Initialization applies the saved skin and mask and
 * then sets the point up by its type string; after that, the pointer handlers route clicks and
 * drags to the shared GameController and to the UiDragController held in UiObj. UiObj is used up
 * by the first click that acts on it or by the first drag start, after which it is null. Points of
 * type "2" ignore enter, exit and drag events, and on a click they first rotate their colour list.
 * Initialization must run before any click, because it sets the audio source that the click
 * handler uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace meldario
{
    public class PointController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public GameObject start;//开始状态
        public GameObject opend;//激活状态
        public GameObject stand;//收起状态
        /// <summary>
        /// Compared as a string: "0" starts in the start state with a large collider, and "2" is a
        /// fixed point that ignores enter, exit and drag. Initialization gives "1" no collider.
        /// </summary>
        public string type;//点类型
        /// <summary>
        /// Rotated one step to the left by ChangeColor on every click of a type "2" point.
        /// </summary>
        public string colors;//颜色列表，对应几点切几笔
        /// <summary>
        /// Replaced with a new empty list on every Initialization.
        /// </summary>
        public List<LineController> lines;//绘制的线
        private float sleepTime;
        public string pointId;//点id
        /// <summary>
        /// shuMask and hengMask are overwritten by Initialization with children 0 and 1 of the mask
        /// instance it creates.
        /// </summary>
        public Transform shuMask;
        public Transform hengMask;
        /// <summary>
        /// Pulsed between scales 3 and 4.5 by Update.
        /// </summary>
        public Transform lightCircule;
        /// <summary>
        /// Template cloned by Click_Coppy: each of its children needs a MeshRenderer and at least
        /// one child of its own.
        /// </summary>
        public Transform circular;
        /// <summary>
        /// Indexed by the saved "guanzi" value; the chosen prefab needs at least two children.
        /// </summary>
        public List<GameObject> masks;
        public GameObject clickParticle;
        private AudioSourceController audioSourceController;
        /// <summary>
        /// Set to null by the first click or drag start that uses it, so each assigned UI object
        /// acts at most once.
        /// </summary>
        public GameObject UiObj;//触发ui
        /// <summary>
        /// Set only in OnBeginDrag and cleared in OnEndDrag; OnDrag forwards to it only while it is
        /// set.
        /// </summary>
        [HideInInspector]
        public UiDragController dragController;//触发ui
        [HideInInspector]
        public GameController controller;
        /// <summary>
        /// touRenders, beijingRenders and shoubingRenders get the sprite at the saved "huan" index
        /// from tous, touBackGround and shoubing respectively.
        /// </summary>
        public List<SpriteRenderer> touRenders;
        public List<SpriteRenderer> beijingRenders;
        public List<SpriteRenderer> shoubingRenders;
        public List<Sprite> tous;
        public List<Sprite> touBackGround;
        public List<Sprite> shoubing;
        public AudioClip clickClip;

        /// <summary>
        /// Must be called before the point is used. The saved "guanzi" and "huan" values must be
        /// valid indices into masks and into all three sprite lists, or the list indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void Initialization()
        {
            audioSourceController = AudioSourceController.instance;

            int guanziId = PlayerPrefs.GetInt("guanzi", 0);
            int huanId =PlayerPrefs.GetInt("huan", 0);

            foreach (var item in touRenders)
            {
                item.sprite = tous[huanId];
            }
            foreach (var item in beijingRenders)
            {
                item.sprite = touBackGround[huanId];
            }
            foreach (var item in shoubingRenders)
            {
                item.sprite = shoubing[huanId];
            }
            //切换皮肤
            var obj = Instantiate(masks[guanziId], transform);
            Transform mask = obj.GetComponent<Transform>();
            shuMask = mask.GetChild(0);
            hengMask = mask.GetChild(1);

            lines = new List<LineController>();
            // Type "0" gets a box collider of size 4 on each axis, type "2" gets one of default
            // size, and any other value gets none.
            if (type == "0")
            {
                start.SetActive(true);
                gameObject.AddComponent<BoxCollider>().size = Vector3.one * 4;
            }
            else if (type == "1")
            {
            }
            else if (type == "2")
            {
                gameObject.AddComponent<BoxCollider>();
                stand.SetActive(true);
                // Waits 0.1 s before asking the controller for the default colour, so controller
                // must be assigned by then.
                StartCoroutine(DefaultColor());
            }
        }

        Vector3 flg = Vector3.one;
        Color changeColor = new Color(0, 0, 0, 1);
        float changeSpeed = 0.3f;
        float speed = 0.2f;

        /// <summary>
        /// Ping-pongs the glow ring's scale: reaching either bound clamps the scale and reverses
        /// direction, and each frame moves it by lightSpeed per second. With lightSpeed 1, growing
        /// from 3 to 4.5 takes 1.5 s, so a full cycle takes about 3 s. lightVectorFlg starts at
        /// Vector3.one, so the ring grows first.
        /// </summary>
        void Update()
        {
            if (lightCircule.localScale.x >= 4.5f)
            {
                lightCircule.localScale = new Vector3(4.5f, 4.5f, 4.5f);
                lightVectorFlg = -Vector3.one * lightSpeed;
            }
            else if (lightCircule.localScale.x <= 3f)
            {
                lightCircule.localScale = new Vector3(3f, 3f, 3f);
                lightVectorFlg = Vector3.one * lightSpeed;
            }

            lightCircule.localScale += lightVectorFlg * Time.deltaTime;
        }
        Vector3 lightVectorFlg = Vector3.one;
        float lightSpeed = 1f;
        public IEnumerator DefaultColor()
        {
            yield return new WaitForSeconds(0.1f);
            controller.DefaultPointColor(this);
        }
        Coroutine coroutine;
        /// <summary>
        /// Switching the particle off before on restarts it even when it is already active.
        /// OnPointerClick stops any earlier run first, so that run's final deactivation cannot cut
        /// the new burst short.
        /// </summary>
        public IEnumerator ClickPart()
        {
            clickParticle.SetActive(false);
            clickParticle.SetActive(true);
            yield return new WaitForSeconds(1.5f);
            clickParticle.SetActive(false);
        }
        /// <summary>
        /// Rotates the comma list left by one, so "a,b,c" becomes "b,c,a". A list with one entry,
        /// including an empty string, is left as it is.
        /// </summary>
        public void ChangeColor()
        {
            List<string> c = new List<string>(colors.Split(','));
            if (c.Count <= 1)
            {
                return;
            }
            var lastColor = c[0];
            for (int i = 0; i < c.Count; i++)
            {
                if (i == c.Count - 1)
                {
                    c[i] = lastColor;
                }
                else
                {
                    c[i] = c[i + 1];
                }
            }
            colors = string.Join(",", c);
        }
        #region

        public void OnPointerEnter(PointerEventData eventData)
        {

            // Only points other than type "2" become the controller's current point on hover.
            if (type == "2")
            {
                return;
            }
            controller.Pointcon = this;
        }

        /// <summary>
        /// 0 shows the start state; any other value shows the stand state.
        /// </summary>
        public void changeStatus(int value)
        {
            if (value == 0)
            {
                start.SetActive(true);
                stand.SetActive(false);
            }
            else
            {
                start.SetActive(false);
                stand.SetActive(true);
            }
        }

        //复制点
        public IEnumerator Click_Coppy()
        {
            // Plays a shrinking echo of the circular ring: the clone starts at scale 2 and eases
            // to 1, while each child's alpha rises from 0.3 to 0.7.
            var newObj = Instantiate(circular.gameObject, transform);
            List<Color> colors = new List<Color>();
            for (int i = 0; i < circular.childCount; i++)
            {
                Color color = circular.GetChild(i).GetComponent<MeshRenderer>().material.color;
                colors.Add(color);
                // Each cloned child gets its own Material copy, so the fade leaves the original
                // ring's materials untouched; these copies are destroyed at the end.
                newObj.transform.GetChild(i).GetComponent<MeshRenderer>().material = new Material(circular.GetChild(i).GetComponent<MeshRenderer>().material);
                newObj.transform.GetChild(i).GetComponent<MeshRenderer>().material.color = new Color(color.r, color.g, color.b, 0.5f);
                // Removes the first child of each cloned piece from the echo.
                Destroy(newObj.transform.GetChild(i).GetChild(0).gameObject);

            }
            Vector3 startScale = new Vector3(2, 2, 2);
            float t = 0;
            // The lerp factor is t * 0.84, which nears 1 as t approaches 1.2, and Lerp clamps it
            // at 1. With a fixed step of 0.02 s the loop runs about 60 steps, or about 1.2 s.
            while (t < 1.2f)
            {
                newObj.transform.localScale = Vector3.Lerp(startScale, Vector3.one, t * 0.84f);
                for (int i = 0; i < circular.childCount; i++)
                {
                    newObj.transform.GetChild(i).GetComponent<MeshRenderer>().material.color= Color.Lerp(new Color(colors[i].r, colors[i].g, colors[i].b, 0.3f),new Color(colors[i].r, colors[i].g, colors[i].b, 0.7f),t*0.84f);
                }
                t += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
            // Destroys the material copies made above before destroying the clone itself.
            for (int i = 0; i < circular.childCount; i++)
            {
                Destroy(newObj.transform.GetChild(i).GetComponent<MeshRenderer>().material);
            }
            Destroy(newObj);
        }
        #endregion

        #region 点击事件

        /// <summary>
        /// Type "2" points rotate their colours and refresh first, then fall through to the UI
        /// checks like any other point.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (type == "2")
            {
                ChangeColor();
                controller.DefaultPointColor(this);
            }

            if (UiObj == null)
            {
                return;
            }

            // A UI object with a single colour ignores the click and stays assigned.
            if (UiObj.GetComponent<UiDragController>().colors.Length == 1)
            {
                return;
            }

            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }
            //开启点击动画
            coroutine=StartCoroutine(ClickPart());
            audioSourceController.playAudio(clickClip);
            var controllers = UiObj.GetComponent<UiDragController>();
            // Cleared before the controller calls, so a second click finds nothing to apply.
            UiObj = null;

            controller.Pointcon = this;
            //点击选取颜色
            controller.ChangePointColor(controllers);

            StartCoroutine(Click_Coppy());
        }

        /// <summary>
        /// Hands the drag to the assigned UI object: shows it, brings it in front of its siblings,
        /// starts its drag, marks this point as current and tells the controller to change this
        /// point's status.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {

            if (type == "2")
            {
                return;
            }

            if (UiObj != null)
            {
                UiObj.SetActive(true);
                int num = UiObj.transform.parent.childCount;
                // An index equal to the child count puts it as the last sibling, which the UI
                // draws on top.
                UiObj.transform.SetSiblingIndex(num);
                dragController = UiObj.GetComponent<UiDragController>();
                dragController.OnBeginDrag(eventData);
                controller.Pointcon = this;
                controller.ChangePointStatus(false, this);
                UiObj = null;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (type == "2")
            {
                return;
            }
            if (dragController != null)
            {
                dragController.OnDrag(eventData);
            }
        }

        /// <summary>
        /// dragController is cleared after forwarding, so later drags forward nothing until a new
        /// drag begins with an assigned UI object.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {

            if (type == "2")
            {
                return;
            }

            if (dragController != null)
            {
                dragController.OnEndDrag(eventData);
                dragController = null;
            }
        }
        /// <summary>
        /// Clears the controller's current point only when it refers to another point; when it is
        /// this point, it stays set.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            if (type == "2")
            {
                return;
            }
            if (controller.Pointcon != this)
            {
                controller.Pointcon = null;
            }
        }
        #endregion
    }
}
