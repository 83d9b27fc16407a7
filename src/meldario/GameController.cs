/*
 * Runs the level board of a colour-matching puzzle: it builds points, line segments and coloured
 * arcs from level data, handles colour buttons dropped onto points, detects when the level is
 * solved and advances the saved level index. loadData fills the id-keyed dictionaries (points,
 * neighbours, line chains, arcs), and UIsetPointColor, DefaultPointColor, ChangePointStatus and
 * GetTip all read them; they are rebuilt from scratch before each load. Each arc list in meshDict
 * is index-aligned with the sorted neighbour list in pointToPointDict, so arc i's colour is
 * written onto the line toward neighbour i. LineComplite is called after every end-colour change
 * and may clear meshDict once the level is solved; the colouring loops stop early when that
 * happens. Normal and hard mode keep separate level lists and separate saved indices.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace meldario
{
    public class GameController : MonoBehaviour
    {
        //友盟事件统计相关的控制器
        public YoumengController youmeng;
        //完成关卡打开图片展示的控制器
        public CompleteController completeController;
        //点预设
        public GameObject pointPrefab;
        //圆弧预设
        public GameObject circularMesh;
        //线预设
        public GameObject linePrefab;
        //下落粒子的预设
        public GameObject lightPrefab;
        //连线点亮时的粒子预设
        public GameObject lightingParticle;
        // 背景
        public GameObject backGroundPrefab;
        //Ui根节点
        public Transform uiParent;
        //颜色按钮的预设（多种样式）
        public List<GameObject> uiPrefab;
        public Text levelText;
        //背景小星星的预设
        public List<GameObject> backGroundMask;

        //教程的控制器
        public JiaochengController jiaocheng;
        //头的美术资源（原始长度的小精灵）
        public List<Sprite> touRenders;
        //手柄的美术资源（原始长度的小精灵）
        public List<Sprite> shoubingRenders;
        //颜色按钮的所有控制器
        public List<UiDragController> onDragControllers;
        //遮罩（滑动UI过程中，所有UI都不可交互）
        public GameObject uiMask;
        //颜色按钮布局的控制器
        public DragHandlerGrid dranButtonGrid;

        //默认模式还是困难模式选择UI
        public GameObject hardUI;

        //音效相关
        public AudioSourceController audioSourceController;
        public AudioClip nextLevelAudio;

        //商店节点
        public GameObject shopObj;
        ///提示UI的根节点
        public Transform tipPoint;
        public RectTransform tipRect;
        public Animator tipAnimator;

        //提示数量
        public Text tipCountText;

        public List<Sprite> tipImage;

        /// <summary>
        /// Source of both level lists; Awake reads them once and they are indexed later by the
        /// saved level indices.
        /// </summary>
        private LevelData levelData = new LevelData();
        //相机视野
        private float cameraSize = 27.5f;
        /// <summary>
        /// Normal-mode levels, indexed by the saved "levelIndex"; superData is indexed by
        /// "superLevelIndex".
        /// </summary>
        private List<LevelJson> data;
        //超难模式的原始数据
        private List<LevelJson> superData;
        /// <summary>
        /// Both point maps are keyed by the level data's point id; loadData adds to them with Add,
        /// so a duplicate id in one level throws.
        /// </summary>
        private Dictionary<string, PointController> pointControlDict;
        private Dictionary<string, Transform> pointTranDict;
        //点与点之间的连接关系
        private Dictionary<string, List<string>> pointToPointDict;
        //线条对象
        private Dictionary<string, List<LineController>> lineDict;
        //线条的角度
        private Dictionary<string, float> lineAngle;
        //每个点下的半圆对象
        private Dictionary<string, List<CricularMesh>> meshDict;
        //点指向的地方
        private PointController pointcon;
        /// <summary>
        /// Target point for the next drop; UIsetPointColor and DefaultPointColor reset it to null
        /// when they finish.
        /// </summary>
        public PointController Pointcon
        {
            get => pointcon;
            set
            {
                pointcon = value;
            }
        }
        //红绿蓝三色
        private string[] colors;
        private Camera camera;
        //正在进行的关卡索引
        private int nowLevelIndex;
        /// <summary>
        /// Point currently shown by the hint popup; cleared once the player places that point's
        /// exact colours.
        /// </summary>
        private PointController nowTipPointController;
        /// <summary>
        /// Hints left; mirrored to PlayerPrefs "tipCount" on every change.
        /// </summary>
        private int tipCount;


        //困难模式的标记
        private int hardFlg;
        /// <summary>
        /// Zero selects normal-mode data and tutorials; any other value selects the hard-mode list
        /// and save key.
        /// </summary>
        public int HardFlg
        {
            get => hardFlg; set
            {
                hardFlg = value;
            }
        }


        /// <summary>
        /// Runs before any level is built, so the dictionaries and level lists exist before
        /// StartGame or loadData use them.
        /// </summary>
        void Awake()
        {
            HardFlg = 0;

            //存储光管和环可用的变量
            PlayerPrefs.SetInt("guanzi0", 1);
            PlayerPrefs.SetInt("huan0", 1);

            // The -1 default marks a missing key, so a first run starts with 2 hints while a saved
            // 0 stays 0.
            if (PlayerPrefs.GetInt("tipCount", -1) == -1)
            {
                PlayerPrefs.SetInt("tipCount", 2);
            }
            tipCount = PlayerPrefs.GetInt("tipCount", -1);
            pointControlDict = new Dictionary<string, PointController>();
            pointToPointDict = new Dictionary<string, List<string>>();
            pointTranDict = new Dictionary<string, Transform>();
            lineDict = new Dictionary<string, List<LineController>>();
            lineAngle = new Dictionary<string, float>();
            meshDict = new Dictionary<string, List<CricularMesh>>();
            onDragControllers = new List<UiDragController>();
            camera = Camera.main;
            data = levelData.ReadJson();
            superData = levelData.ReadSuperJson();
            // A delta of zero only refreshes the counter text and the icon for the current count.
            SetTipCountText(0);
        }
        //开始游戏
        public void StartGame()
        {
            StartCoroutine(ChangeStar());
        }


        /// <summary>
        /// Adds a signed delta, saves it and swaps the icon: tipImage[0] with the counter shown
        /// while hints remain, tipImage[1] with it hidden at zero or below.
        /// </summary>
        public void SetTipCountText(int count)
        {
            tipCount += count;
            PlayerPrefs.SetInt("tipCount", tipCount);
            tipCountText.text = tipCount.ToString();
            if (tipCount > 0)
            {
                tipCountText.gameObject.SetActive(true);
                tipCountText.transform.parent.parent.GetComponent<Image>().sprite = tipImage[0];
                tipCountText.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                tipCountText.gameObject.SetActive(false);
                tipCountText.transform.parent.parent.GetComponent<Image>().sprite = tipImage[1];
                tipCountText.transform.parent.gameObject.SetActive(false);
            }
        }

        public Ads adsController;
        /// <summary>
        /// Spends a hint only when GetTip actually showed one; with no hints left it hands off to
        /// the ads controller with argument 1 instead.
        /// </summary>
        public void GetTipWidthCount()
        {
            if (tipCount > 0)
            {
                if (GetTip())
                {
                    SetTipCountText(-1);
                }
            }
            else
            {
                adsController.UserChoseToWatchAd(1);
            }
        }

        /// <summary>
        /// Picks the point most worth hinting and shows its correct colours beside it. Returns
        /// false when nothing scores above zero, i.e. every type "0" point already holds its exact
        /// colours.
        /// </summary>
        public bool GetTip()
        {
            // Groups type "0" points by how many colours they need and scores each point: no
            // button yet scores count+1, exact match 0, right colours in a rotated order 1, wrong
            // colours count.
            Dictionary<int, List<PointController>> colorKeyPointValue = new Dictionary<int, List<PointController>>();
            Dictionary<PointController, int> tipScore = new Dictionary<PointController, int>();
            foreach (KeyValuePair<string, PointController> valuePair in pointControlDict)
            {
                if (valuePair.Value.type == "0")
                {
                    string[] strings = valuePair.Value.colors.Split(new char[] { ',' });
                    List<PointController> controllers = null;
                    colorKeyPointValue.TryGetValue(strings.Length, out controllers);
                    //如果不存在
                    if (controllers == null)
                    {
                        controllers = new List<PointController>();
                    }
                    controllers.Add(valuePair.Value);
                    colorKeyPointValue[strings.Length] = controllers;
                    if (valuePair.Value.UiObj == null)
                    {
                        tipScore[valuePair.Value] = strings.Length + 1;

                    }
                    else
                    {
                        // Joining and re-splitting copies the button's colours, so the rotations
                        // below do not alter the button itself.
                        string[] uidStrings = string.Join(",", valuePair.Value.UiObj.GetComponent<UiDragController>().colors).Split(new char[] { ',' });
                        if (string.Join(",", strings) == string.Join(",", uidStrings))
                        {
                            //不需要提示
                            tipScore[valuePair.Value] = 0;
                            Debug.Log(valuePair.Key);
                        }
                        else
                        {
                            bool flg = false;
                            // Rotates the copy left by one each pass and compares; e.g. needed
                            // "1,2,3" against a held "3,1,2" matches after one pass, giving score
                            // 1.
                            for (int i = 0; i < uidStrings.Length; i++)
                            {
                                string s = uidStrings[0];
                                for (int j = 0; j < uidStrings.Length; j++)
                                {
                                    if (j == uidStrings.Length - 1)
                                    {
                                        uidStrings[j] = s;
                                    }
                                    else
                                    {
                                        uidStrings[j] = uidStrings[j + 1];
                                    }
                                }
                                if (string.Join(",", strings) == string.Join(",", uidStrings))
                                {
                                    flg = true;
                                    break;
                                }
                            }
                            if (flg)
                            {
                                //只要调整下位置  错误的方向但是颜色是对的
                                tipScore[valuePair.Value] = 1;
                            }
                            else
                            {
                                //颜色错误
                                tipScore[valuePair.Value] = strings.Length;
                            }
                        }
                    }
                }
            }


            // Visits groups from 4 colours down to 1; a multi-point group scores its size times
            // its worst point's score, and the strict > keeps the larger colour count on ties.
            // Example: a lone empty 3-colour point scores 4, and two 2-colour points with one
            // wrong also score 2*2=4, so the 3-colour group wins. Groups above 4 colours are never
            // considered.
            int maxCount = 0;
            int maxNum = 0;
            for (int i = 4; i > 0; i--)
            {
                List<PointController> pointList = null;
                colorKeyPointValue.TryGetValue(i, out pointList);
                if (pointList == null)
                {
                    continue;
                }
                else
                {
                    int score = 0;
                    if (pointList.Count == 1)
                    {
                        score = tipScore[pointList[0]];
                    }
                    else if (pointList.Count > 1)
                    {
                        int max = 0;
                        foreach (PointController p in pointList)
                        {
                            if (tipScore[p] > max)
                            {
                                max = tipScore[p];
                            }
                        }
                        Debug.Log(max);
                        Debug.Log(i);
                        score = pointList.Count * max;
                    }

                    if (score > maxCount)
                    {
                        maxCount = score;
                        maxNum = i;
                    }
                }
            }
            List<PointController> tipList = null;
            colorKeyPointValue.TryGetValue(maxNum, out tipList);
            // maxNum stays 0 when all scores are 0, and no group has key 0 because Split always
            // returns at least one element.
            if (tipList == null)
            {
                return false;
            }
            // Within the chosen group, the first point with the highest score is hinted.
            int max1 = 0;
            PointController point = null;
            foreach (PointController p in tipList)
            {
                if (max1 < tipScore[p])
                {
                    max1 = tipScore[p];
                    point = p;
                }
            }

            // Clones left from an earlier hint sit at child indices 1 and 2, after the one
            // existing child, and are removed first.
            if (tipPoint.childCount > 1)
            {
                Destroy(tipPoint.GetChild(2).gameObject);
                Destroy(tipPoint.GetChild(1).gameObject);
            }

            // Stops a pending close so the popup is not hidden while the new hint is on screen.
            if (tipClose != null)
            {
                StopCoroutine(tipClose);
            }
            nowTipPointController = point;
            // Clones the point's stand and circle into the popup; layer 5 is Unity's built-in UI
            // layer.
            GameObject stand = Instantiate(point.transform.Find("stand").gameObject, tipPoint);
            stand.SetActive(true);
            stand.layer = 5;
            GameObject circle = Instantiate(point.transform.Find("circle").gameObject, tipPoint);
            circle.SetActive(true);
            circle.layer = 5;
            circle.transform.localScale = new Vector3(1.1f, 1f, 1.1f);

            // Only the first colors.Length arc meshes in the clone are built and coloured with the
            // point's required colours.
            CricularMesh[] cricularMeshs = circle.GetComponentsInChildren<CricularMesh>();
            string[] colors = point.colors.Split(new char[] { ',' });
            for (int i = 0; i < colors.Length; i++)
            {
                cricularMeshs[i].CreateMesh();
                cricularMeshs[i].activeChange(true);
                cricularMeshs[i].setColor(colors[i]);
            }

            // Places the popup over the point's screen position and shows the child variant for
            // the side of the screen the point is on.
            tipRect.position = Camera.main.WorldToScreenPoint(point.transform.position);
            tipRect.gameObject.SetActive(true);
            //如果设定Animator的activeInHierarchy值为false，则无法触发start动作，也就无法在动画完毕后recorder和关闭gameobjec
            tipAnimator.Play("Open");
            if (point.transform.position.x > 0)
            {
                tipRect.transform.GetChild(0).gameObject.SetActive(false);
                tipRect.transform.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                tipRect.transform.GetChild(0).gameObject.SetActive(true);
                tipRect.transform.GetChild(1).gameObject.SetActive(false);
            }
            return true;
        }

        /// <summary>
        /// Coroutines stop when the object is disabled, so the ambient effect is restarted on every
        /// enable.
        /// </summary>
        private void OnEnable()
        {
            StartCoroutine(texiao());
        }
        /// <summary>
        /// Endless loop: every 1 to 3 seconds each lit chain (ends equal, or one end "999") may
        /// send particles along its segments.
        /// </summary>
        public IEnumerator texiao()
        {
            while (true)
            {
                yield return new WaitForSeconds(Random.Range(1f, 3f));
                foreach (KeyValuePair<string, List<LineController>> value in lineDict)
                {
                    // Only the chain's first segment is checked, since LineComplite and the
                    // colouring code set the same end colours on every segment of a chain.
                    if (value.Value[0].lineColor1 != null && value.Value[0].lineColor2 != null)
                    {
                        if (value.Value[0].lineColor1 == value.Value[0].lineColor2 || value.Value[0].lineColor1 == "999" || value.Value[0].lineColor2 == "999")
                        {
                            // The key is the chain's comma-separated point ids, giving one segment
                            // per adjacent pair.
                            string[] ss = value.Key.Split(new char[] { ',' });
                            string color = value.Value[0].lineColor1;
                            if (value.Value[0].lineColor1 == "999")
                            {
                                color = value.Value[0].lineColor2;
                            }
                            // Random.Range(0, 5) yields 0 to 4, so each segment fires with a
                            // 1-in-5 chance, in a direction picked by a coin flip.
                            for (int i = 0; i < ss.Length - 1; i++)
                            {
                                if (Random.Range(0, 5) == 0)
                                {
                                    if (Random.Range(0, 2) == 0)
                                    {
                                        StartCoroutine(lighting(pointTranDict[ss[i]].position, pointTranDict[ss[i + 1]].position, color));
                                    }
                                    else
                                    {
                                        StartCoroutine(lighting(pointTranDict[ss[i + 1]].position, pointTranDict[ss[i]].position, color));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Moves one particle from start to end over about 0.3 seconds; an empty colour spawns
        /// nothing.
        /// </summary>
        public IEnumerator lighting(Vector3 startPos, Vector3 endPos, string color)
        {
            if (color != "")
            {
                // The y rotation from Angle_360 is replaced at once by LookAt toward the end
                // point.
                Transform tranFlg = Instantiate(lightPrefab, startPos, Quaternion.Euler(new Vector3(0, Angle_360(endPos - startPos, Vector3.right), 0))).transform;
                tranFlg.LookAt(endPos);
                tranFlg.GetChild(0).GetComponent<SpriteRenderer>().color = ColorDirectory.GetColor(color);

                float time = 0;

                //速度（3.33f）
                while (time < 0.3f)
                {
                    // 3.33 times a time reaching 0.3 brings the factor to about 1, so the particle
                    // arrives at endPos just before it is destroyed.
                    tranFlg.position = Vector3.Lerp(startPos, endPos, 3.33f * time);
                    time += Time.fixedDeltaTime;
                    yield return new WaitForFixedUpdate();
                }

                Destroy(tranFlg.gameObject);
            }
        }

        /// <summary>
        /// Drops all board lookups and colour buttons, then reloads whatever level the saved index
        /// now points to.
        /// </summary>
        public void ResetData()
        {
            pointControlDict = new Dictionary<string, PointController>();
            pointToPointDict = new Dictionary<string, List<string>>();
            pointTranDict = new Dictionary<string, Transform>();
            lineDict = new Dictionary<string, List<LineController>>();
            lineAngle = new Dictionary<string, float>();
            meshDict = new Dictionary<string, List<CricularMesh>>();
            // Destroy only takes effect at the end of the frame, so counting once and indexing by
            // i still reaches each child.
            int cc = uiParent.childCount;
            for (int i = 0; i < cc; i++)
            {
                Destroy(uiParent.GetChild(i).gameObject);
            }
            StartCoroutine(ChangeStar());
        }
        /// <summary>
        /// Loads the next board behind a UI mask and plays a depth slide: the new board flies from
        /// z -40 past 10, settles toward -2, then toward 0.
        /// </summary>
        private IEnumerator ChangeStar()
        {

            //遮罩已开启，答题的时候无法点击按钮
            uiMask.SetActive(true);
            //加载数据
            loadData();
            //切换音频
            audioSourceController.playAudio(nextLevelAudio);

            // Counted after loadData, so 1 means only the new board exists and 2 means an old
            // board (child 0) is still present and slides out to z 40.
            int childCount = transform.childCount;
            float time = 0;
            Vector3 startPos = new Vector3(0, 0, -40);
            Vector3 endPos = new Vector3(0, 0, 40);
            Vector3 lastPos = new Vector3(0, 0, 10);//最后突出的效果
            Vector3 lastPos1 = new Vector3(0, 0, -2);//最后凹进的效果
            //速度（3.33f）
            while (time < 0.3f)
            {
                // Linear lerp with factor 3.33*time over 0.3 seconds, so the board reaches about
                // lastPos when the phase ends.
                if (childCount == 1)
                {
                    transform.GetChild(0).localPosition = Vector3.Lerp(startPos, lastPos, 3.33f * time);
                }
                else if (childCount == 2)
                {
                    transform.GetChild(0).localPosition = Vector3.Lerp(Vector3.zero, endPos, 3.33f * time);
                    transform.GetChild(1).localPosition = Vector3.Lerp(startPos, lastPos, 3.33f * time);
                }
                time += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
            //滑动第一关的空白底板
            dranButtonGrid.ResetUi();
            // The two later phases lerp from the current position with a factor rising to about
            // 0.51, easing toward the target without reaching it; the snap below finishes the
            // move.
            time = 0;

            while (time < 0.3f)
            {
                if (childCount == 1)
                {
                    transform.GetChild(0).localPosition = Vector3.Lerp(transform.GetChild(0).localPosition, lastPos1, 1.7f * time);
                }
                else if (childCount == 2)
                {
                    transform.GetChild(1).localPosition = Vector3.Lerp(transform.GetChild(1).localPosition, lastPos1, 1.7f * time);
                }
                time += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
            time = 0;

            while (time < 0.3f)
            {
                if (childCount == 1)
                {
                    transform.GetChild(0).localPosition = Vector3.Lerp(transform.GetChild(0).localPosition, Vector3.zero, 1.7f * time);
                }
                else if (childCount == 2)
                {
                    transform.GetChild(1).localPosition = Vector3.Lerp(transform.GetChild(1).localPosition, Vector3.zero, 1.7f * time);
                }
                time += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
            if (childCount == 1)
            {
                transform.GetChild(0).localPosition = Vector3.zero;
            }
            else if (childCount == 2)
            {
                transform.GetChild(1).localPosition = Vector3.zero;
                // The outgoing board is destroyed only after the new one has reached its resting
                // position.
                Destroy(transform.GetChild(0).gameObject);
            }

            // Normal-mode levels 0 to 2 start tutorial steps pointed at fixed point ids "002" and
            // "005", which those levels must contain; other levels show the shop object instead.
            if (HardFlg == 0)
            {
                if (nowLevelIndex == 0)
                {
                    jiaocheng.Level1(pointTranDict["002"].position);
                }
                else if (nowLevelIndex == 1)
                {
                    jiaocheng.Level2_01(pointTranDict["005"].position);
                }
                else if (nowLevelIndex == 2)
                {
                    jiaocheng.Level2_01(pointTranDict["005"].position);
                }
                else
                {
                    shopObj.SetActive(true);
                }
            }
            else
            {
                shopObj.SetActive(true);
            }

            uiMask.SetActive(false);
        }


        /// <summary>
        /// Same three-phase slide as ChangeStar, but with caller-supplied positions, so a mode
        /// switch slides boards along x instead of z.
        /// </summary>
        private IEnumerator ChangeStarToHard(Vector3 startPos, Vector3 endPos, Vector3 lastPos, Vector3 lastPos1)
        {

            //遮罩已开启，答题的时候无法点击按钮
            uiMask.SetActive(true);
            //加载数据
            loadData();
            audioSourceController.playAudio(nextLevelAudio);
            // childCount includes the board just created by loadData, as in ChangeStar.
            int childCount = transform.childCount;
            float time = 0;
            //速度（3.33f）
            while (time < 0.3f)
            {
                if (childCount == 1)
                {
                    transform.GetChild(0).localPosition = Vector3.Lerp(startPos, lastPos, 3.33f * time);
                }
                else if (childCount == 2)
                {
                    transform.GetChild(0).localPosition = Vector3.Lerp(Vector3.zero, endPos, 3.33f * time);
                    transform.GetChild(1).localPosition = Vector3.Lerp(startPos, lastPos, 3.33f * time);
                }
                time += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
            //滑动第一关的空白底板
            dranButtonGrid.ResetUi();
            time = 0;
            while (time < 0.3f)
            {
                if (childCount == 1)
                {
                    transform.GetChild(0).localPosition = Vector3.Lerp(transform.GetChild(0).localPosition, lastPos1, 1.7f * time);
                }
                else if (childCount == 2)
                {
                    transform.GetChild(1).localPosition = Vector3.Lerp(transform.GetChild(1).localPosition, lastPos1, 1.7f * time);
                }
                time += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
            time = 0;
            while (time < 0.3f)
            {
                if (childCount == 1)
                {
                    transform.GetChild(0).localPosition = Vector3.Lerp(transform.GetChild(0).localPosition, Vector3.zero, 1.7f * time);
                }
                else if (childCount == 2)
                {
                    transform.GetChild(1).localPosition = Vector3.Lerp(transform.GetChild(1).localPosition, Vector3.zero, 1.7f * time);
                }
                time += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
            if (childCount == 1)
            {
                transform.GetChild(0).localPosition = Vector3.zero;
            }
            else if (childCount == 2)
            {
                transform.GetChild(1).localPosition = Vector3.zero;
                Destroy(transform.GetChild(0).gameObject);
            }
            // Same tutorial or shop choice as ChangeStar, with levels 1 and 2 sharing one branch.
            if (HardFlg == 0)
            {
                if (nowLevelIndex == 0)
                {
                    jiaocheng.Level1(pointTranDict["002"].position);
                }
                else if (nowLevelIndex == 1 || nowLevelIndex == 2)
                {
                    jiaocheng.Level2_01(pointTranDict["005"].position);
                }
                else
                {
                    shopObj.SetActive(true);
                }
            }
            else
            {
                shopObj.SetActive(true);
            }
            uiMask.SetActive(false);
        }

        //里面涉及到每个关卡的按钮的颜色
        public void ResetUIButtons()
        {
            // Rebuilds the colour buttons for the saved level of the current mode without touching
            // the board.
            int childCount = uiParent.childCount;
            for (int i = 0; i < childCount; i++)
            {
                Destroy(uiParent.GetChild(i).gameObject);
            }
            //颜色按钮的颜色
            foreach (string color in (HardFlg == 0 ? data[PlayerPrefs.GetInt("levelIndex", 0)] : superData[PlayerPrefs.GetInt("superLevelIndex", 0)]).colors)
            {
                // A button with a "999" entry is rotated until "999" comes first; e.g. "1,999,2"
                // becomes "999,2,1".
                string[] colors1 = color.Split(new char[] { ',' });
                bool isLight = false;
                foreach (string id in colors1)
                {
                    if (id == "999")
                    {
                        isLight = true;
                        break;
                    }
                }
                // The rotation runs only when "999" is present, so the while loop always ends.
                if (isLight)
                {
                    while (colors1[0] != "999")
                    {
                        string id = colors1[0];
                        for (int i = 0; i < colors1.Length; i++)
                        {
                            if (i == colors1.Length - 1)
                            {
                                colors1[i] = id;
                            }
                            else
                            {
                                colors1[i] = colors1[i + 1];
                            }
                        }
                    }
                }

                // The button prefab is chosen by colour count: one colour uses uiPrefab[0], four
                // use uiPrefab[3].
                UiDragController uiUDrag = Instantiate(uiPrefab[colors1.Length - 1], uiParent).GetComponent<UiDragController>();
                uiUDrag.setColor(colors1);
                uiUDrag.controller = this;
            }
        }
        /// <summary>
        /// Builds one level under a new board object: background, points, line segments, arcs
        /// around each point, then the colour buttons. Callers must clear the dictionaries first,
        /// because points are added with Add.
        /// </summary>
        public void loadData()
        {
            // Saved normal-mode indices above 4 reveal the hard-mode selector; the check runs on
            // every load in either mode.
            if (PlayerPrefs.GetInt("levelIndex", 0) > 4)
            {
                hardUI.SetActive(true);
            }

            // The level number shown is the saved index plus one, and the same index picks the
            // level data.
            LevelJson json = null;
            if (HardFlg == 0)
            {
                nowLevelIndex = PlayerPrefs.GetInt("levelIndex", 0);
                //安卓--打开游戏记录
                youmeng.GameStartOrEnd(nowLevelIndex.ToString(), 0);
                levelText.text = "第" + (nowLevelIndex + 1).ToString() + "关";
                json = data[PlayerPrefs.GetInt("levelIndex", 0)];
            }
            else
            {
                nowLevelIndex = PlayerPrefs.GetInt("superLevelIndex", 0);
                //打开游戏记录
                youmeng.GameStartOrEnd("h" + nowLevelIndex.ToString(), 0);
                levelText.text = "超难模式-第" + (nowLevelIndex + 1).ToString() + "关";
                json = superData[PlayerPrefs.GetInt("superLevelIndex", 0)];
            }
            // Grid size from the level drives the background and mask scaling, e.g. xCount 5 gives
            // a background x scale of 25/5 = 5.
            int xLength = int.Parse(json.xCount);
            int yLength = int.Parse(json.yCount);
            //所有关卡的缩放大小
            float scale = float.Parse(json.scale, CultureInfo.InvariantCulture);
            // Saved "guanzi" values 5 and above enable backGroundMask[guanzi - 5]; lower values
            // leave every mask hidden.
            int guanzi = PlayerPrefs.GetInt("guanzi", 0);
            foreach (GameObject o in backGroundMask)
            {
                o.SetActive(false);
            }
            if (guanzi >= 5)
            {
                backGroundMask[guanzi - 5].SetActive(true);
            }
            // The new board starts at z -35 as a child of this object; the ChangeStar coroutines
            // then slide it into place.
            Transform parentTransform = new GameObject().GetComponent<Transform>();
            parentTransform.parent = transform;
            parentTransform.localPosition = new Vector3(0, 0, -35f);
            SpriteRenderer spriteRenderer = Instantiate(backGroundPrefab, parentTransform).GetComponent<SpriteRenderer>();
            spriteRenderer.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
            // The 25 by 30 background is split into xLength by yLength tiles.
            spriteRenderer.transform.localScale = new Vector3(25f / xLength, 30f / yLength, 1);
            spriteRenderer.size = new Vector2(xLength, yLength);
            //每个关卡一次生成的数据
            foreach (LevelPointData levelPointData in json.pointDatas)
            {
                // pos holds "x,z", parsed with the invariant culture, so decimals always use a
                // dot; every point gets y = 0.
                string[] posClass = levelPointData.pos.Split(new char[] { ',' });
                //计算点的位置，必须是固定的位置
                Vector3 point1 = new Vector3(float.Parse(posClass[0], CultureInfo.InvariantCulture), 0, float.Parse(posClass[1], CultureInfo.InvariantCulture));
                //生成点
                Transform pointTransform = Instantiate(pointPrefab, parentTransform).GetComponent<Transform>();
                pointTransform.localPosition = point1;
                //scale跟预设一样
                pointTransform.localScale = new Vector3(scale, scale, scale);
                PointController pointController = pointTransform.GetComponent<PointController>();
                pointController.controller = this;
                pointController.pointId = levelPointData.id;
                pointController.type = levelPointData.type;
                pointController.colors = levelPointData.colors;
                pointController.Initialization();

                //计算横竖线的长度
                pointController.shuMask.localScale = new Vector3(3, 1, 30f / yLength / scale);
                // Dividing by the point's own scale keeps the masks the width of one grid cell in
                // board units.
                pointController.hengMask.localScale = new Vector3(25f / xLength / scale, 1, 3f);

                //存储点的位置
                pointTranDict.Add(pointController.pointId, pointTransform);
                pointControlDict.Add(pointController.pointId, pointController);
            }
            //加载点与点之间的连接数据
            foreach (LevelConnetPoint connect in json.connets)
            {
                //记录连接线上的start--end-id
                lineDict[connect.ids] = new List<LineController>();
                // A connection may list more than two ids; each adjacent pair becomes one segment,
                // and every segment is stored under the whole chain's key.
                string[] ids = connect.ids.Split(new char[] { ',' });
                //两个点创建一条线
                for (int i = 0; i < ids.Length - 1; i++)
                {
                    // Segments use board-local positions, so their placement matches the points'
                    // local placement.
                    Vector3 pos1 = pointTranDict[ids[i]].localPosition;
                    Vector3 pos2 = pointTranDict[ids[i + 1]].localPosition;
                    Transform lineTransform = Instantiate(linePrefab, parentTransform).GetComponent<Transform>();
                    Vector3 vc = pos2 - pos1;
                    // Vector3.Angle is unsigned, from 0 to 180. All points lie at y 0, so the
                    // cross-product dot is 0 and symbol ends up 1, flipped to -1 when the segment
                    // heads toward +z.
                    float angle = Vector3.Angle(vc, Vector3.right);
                    float symbol = Vector3.Dot(Vector3.right, Vector3.Cross(pos2, pos1)) < 0 ? -1 : 1;
                    if (vc.z >= 0)
                    {
                        symbol = Vector3.Dot(Vector3.right, Vector3.Cross(pos2, pos1)) < 0 ? 1 : -1;
                    }
                    // Example: pos1 (0,0,0), pos2 (0,0,5) gives 90 flipped to -90, and Euler y -90
                    // turns local +x toward +z, so the segment's x axis points from pos1 to pos2.
                    angle *= symbol;
                    lineTransform.localPosition = pos1;
                    // Local x is stretched to the segment length, and the width follows the level
                    // scale.
                    lineTransform.localScale = new Vector3(Vector3.Distance(pos1, pos2), 1, 3f * scale);
                    lineTransform.localRotation = Quaternion.Euler(0, angle, 0);

                    //目前的是3f为了方便于小视野。
                    lineTransform.GetChild(0).localPosition -= Vector3.right / Vector3.Distance(pos1, pos2) * 0.19f * scale * 3f;
                    // Children are pulled back along x by a length fixed in world units, divided
                    // by the segment length because the parent is stretched along x.
                    lineTransform.GetChild(1).localPosition -= Vector3.right / Vector3.Distance(pos1, pos2) * 0.132f * scale * 3f;
                    lineTransform.GetChild(2).localPosition -= Vector3.right / Vector3.Distance(pos1, pos2) * 0.132f * scale * 3f;

                    //记录对应的点
                    SetpointToPointDict(ids[i], ids[i + 1]);

                    // Every segment of a chain records the chain's first and last ids, not its own
                    // pair, so end colours refer to the chain ends.
                    LineController lineController = lineTransform.gameObject.GetComponent<LineController>();
                    lineController.lineId = connect.ids;
                    lineController.pointId1 = ids[0];
                    lineController.pointId2 = ids[ids.Length - 1];
                    lineDict[connect.ids].Add(lineController);
                    // Stores the negated segment angle under its "id1,id2" pair.
                    lineAngle[ids[i] + "," + ids[i + 1]] = angle * -1;
                }


            }
            // Sorts each point's neighbours by descending Angle_360 of the vector from neighbour
            // to point; arcs are built in this order, so arc i always faces neighbour i.
            foreach (KeyValuePair<string, List<string>> stringListPair in pointToPointDict)
            {
                stringListPair.Value.Sort((x, y) =>
                    {
                        Vector3 xv = pointTranDict[stringListPair.Key].localPosition - pointTranDict[x].localPosition;
                        Vector3 yv = pointTranDict[stringListPair.Key].localPosition - pointTranDict[y].localPosition;
                        float xx = Angle_360(Vector3.right, xv);
                        float yy = Angle_360(Vector3.right, yv);
                        return yy.CompareTo(xx);
                    });
            }
            //创建每段圆弧
            foreach (KeyValuePair<string, List<string>> stringListPair in pointToPointDict)
            {
                //只有non-color才生成
                if (pointControlDict[stringListPair.Key].type != "1")
                {
                    // Points of type "1" get no arcs and no meshDict entry.
                    meshDict[stringListPair.Key] = new List<CricularMesh>();
                    // A single neighbour gets one full 360-degree ring.
                    if (stringListPair.Value.Count == 1)
                    {
                        CricularMesh mesh = Instantiate(circularMesh, pointControlDict[stringListPair.Key].circular).GetComponent<CricularMesh>();
                        mesh.startAngleDegree = 0;
                        mesh.angleDegree = 360;

                        mesh.CreateMesh();
                        mesh.activeChange(false);
                        meshDict[stringListPair.Key].Add(mesh);
                    }
                    else if (stringListPair.Value.Count >= 2)
                    {
                        // With two or more neighbours, arc i is centred on the direction of
                        // neighbour i and reaches halfway toward each adjacent neighbour in the
                        // sorted ring.
                        for (int i = 0; i < stringListPair.Value.Count; i++)
                        {
                            CricularMesh mesh = Instantiate(circularMesh, pointControlDict[stringListPair.Key].circular).GetComponent<CricularMesh>();
                            Vector3 pos1 = pointTranDict[stringListPair.Key].localPosition - pointTranDict[stringListPair.Value[i]].localPosition;
                            // Indices wrap at both ends, so the first neighbour's left is the last
                            // one.
                            Vector3 posLeft = pointTranDict[stringListPair.Key].localPosition - pointTranDict[stringListPair.Value[(i - 1) >= 0 ? i - 1 : stringListPair.Value.Count - 1]].localPosition;
                            Vector3 posRight = pointTranDict[stringListPair.Key].localPosition - pointTranDict[stringListPair.Value[(i + 1) <= stringListPair.Value.Count - 1 ? i + 1 : 0]].localPosition;
                            float linkAngle = Angle_360(Vector3.right, pos1);
                            float angle1 = Angle_360(pos1, posLeft);
                            float angle2 = Angle_360(posRight, pos1);
                            // The start angle is wrapped into 0 to 360. Example: four neighbours
                            // 90 degrees apart give angle1 = angle2 = 90, so each arc spans 90 and
                            // the four tile the circle.
                            mesh.startAngleDegree = 360 - linkAngle - angle1 * 0.5f;
                            if (mesh.startAngleDegree < 0)
                            {
                                mesh.startAngleDegree += 360;
                            }
                            mesh.angleDegree = (angle1 + angle2) * 0.5f;
                            mesh.CreateMesh();
                            mesh.activeChange(false);
                            meshDict[stringListPair.Key].Add(mesh);
                        }
                    }

                }
            }
            // The saved "huan" index picks both the head sprite and the handle sprite, so it must
            // be in range for touRenders and shoubingRenders.
            int huanDef = PlayerPrefs.GetInt("huan", 0);
            //颜色按钮的创建
            foreach (string color in json.colors)
            {
                // Same "999"-first rotation as ResetUIButtons, so buttons from either path keep
                // the same colour order.
                string[] colors1 = color.Split(new char[] { ',' });
                bool isLight = false;
                foreach (string id in colors1)
                {
                    if (id == "999")
                    {
                        isLight = true;
                        break;
                    }
                }
                if (isLight)
                {
                    while (colors1[0] != "999")
                    {
                        string id = colors1[0];
                        for (int i = 0; i < colors1.Length; i++)
                        {
                            if (i == colors1.Length - 1)
                            {
                                colors1[i] = id;
                            }
                            else
                            {
                                colors1[i] = colors1[i + 1];
                            }
                        }
                    }
                }

                UiDragController uiUDrag = Instantiate(uiPrefab[colors1.Length - 1], uiParent).GetComponent<UiDragController>();
                uiUDrag.setColor(colors1);
                uiUDrag.controller = this;


                // A null handle sprite leaves the tietu object as the prefab has it.
                uiUDrag.dian.sprite = touRenders[huanDef];

                //在这里修改对应手柄的皮肤
                if (shoubingRenders[huanDef] != null)
                {
                    uiUDrag.tietu.gameObject.SetActive(true);
                    uiUDrag.tietu.sprite = shoubingRenders[huanDef];
                }

            }
            // Set after all children are placed.
            parentTransform.localScale = Vector3.one;
        }

        //记录对应的点
        private void SetpointToPointDict(string pointId1, string pointId2)
        {
            // Records the link in both directions; a pair listed by two connections is added
            // twice, giving that point an extra arc.
            List<string> pointIds = null;
            pointToPointDict.TryGetValue(pointId1, out pointIds);
            if (pointIds == null)
            {
                pointIds = new List<string>();
            }
            pointIds.Add(pointId2);
            pointToPointDict[pointId1] = pointIds;
            pointToPointDict.TryGetValue(pointId2, out pointIds);
            if (pointIds == null)
            {
                pointIds = new List<string>();
            }
            pointIds.Add(pointId1);
            pointToPointDict[pointId2] = pointIds;
        }


        /// <summary>
        /// Logs the angle between two vectors, their cross product and the angle from asin of the
        /// normalized cross length, then returns the cross product. Asin only gives 0 to 90, so a
        /// 120-degree pair logs 60 there.
        /// </summary>
        private Vector3 GetCross(Vector3 a, Vector3 b)
        {
            Vector3 c = Vector3.Cross(a, b);
            //求得两个向量之间的夹角
            Debug.Log(Vector3.Angle(a, b));
            //求出两个向量的叉积,也可叫做垂直向量
            Debug.Log(c);
            //由叉积的模求出两个向量的夹角
            Debug.Log(Mathf.Asin(Vector3.Distance(Vector3.zero, Vector3.Cross(a.normalized, b.normalized))) * Mathf.Rad2Deg);
            return c;
        }

        /// <summary>
        /// Signed angle around y mapped to 0 to 360 by the sign of the cross product's y. Example:
        /// from (1,0,0) to (0,0,1) the cross y is -1, giving 360 - 90 = 270; toward (0,0,-1) it
        /// gives 90.
        /// </summary>
        public float Angle_360(Vector3 from_, Vector3 to_)
        {
            if (Vector3.Cross(from_, to_).y >= 0)
            {
                return Vector3.Angle(from_, to_);
            }
            else
            {
                return 360 - Vector3.Angle(from_, to_);
            }
        }

        //场景1的底图添加颜色
        public void RestUiOnChange()
        {
            // Public pass-through to the button grid's ResetUi.
            dranButtonGrid.ResetUi();
        }



        /// <summary>
        /// Places a dropped colour button on the target point in pointcon, then moves displaced
        /// buttons, recolours line ends through LineComplite and updates the hint popup. Uses
        /// several cases: return the target's old button to the tray, swap it onto the dropped
        /// button's previous point, or put the dropped button back where it came from when it does
        /// not fit.
        /// </summary>
        public void UIsetPointColor(UiDragController uiDrag)
        {
            dranButtonGrid.RestUiOnChange();
            // No target, a type "2" target, or a colour count unlike the target's arc count ends
            // the call with nothing changed.
            if (pointcon == null || pointcon.type == "2" || uiDrag.colors.Length != meshDict[pointcon.pointId].Count)
            {
                return;
            }

            switch (nowLevelIndex)
            {
                case 1:
                    if (HardFlg == 0)
                    {
                        jiaocheng.Level2_02();
                    }

                    break;
                case 2:
                    if (HardFlg == 0)
                    {
                        if (pointcon.pointId == "005")
                        {
                            jiaocheng.Level2_02();
                        }
                    }

                    break;
                default:
                    break;
            }
            // In normal level 2 the tutorial stops once point "005" receives its exact colours.
            if (nowLevelIndex == 2 && HardFlg == 0 && pointcon.pointId == "005" && pointcon.colors == string.Join(",", uiDrag.colors))
            {
                jiaocheng.StopLevel();
            }
            Debug.Log(string.Join(",", uiDrag.colors));
            // The target already holds a button and the dropped one came from the tray: the old
            // button is shown again as the tray's last sibling and loses its point.
            if (pointcon.UiObj != null && uiDrag.pointCon == null)
            {
                pointcon.UiObj.GetComponent<UiDragController>().pointCon = null;
                pointcon.UiObj.SetActive(true);
                int count = pointcon.UiObj.transform.parent.childCount;
                pointcon.UiObj.transform.SetSiblingIndex(count - 1);
            }
            else if (pointcon.UiObj != null && uiDrag.pointCon != null)
            {
                // The dropped button came from another point: the target's old button moves onto
                // that point, but only if its colour count matches that point's arcs.
                UiDragController uiDrag1 = pointcon.UiObj.GetComponent<UiDragController>();
                PointController point1 = uiDrag.pointCon;
                // Chains are found by substring match on the key, so a point id that is part of
                // another id also matches.
                if (uiDrag1.colors.Length == meshDict[point1.pointId].Count)
                {
                    //找到与另一个点相连的线
                    List<string> lineIds = new List<string>();
                    foreach (KeyValuePair<string, List<LineController>> keyValue in lineDict)
                    {
                        if (keyValue.Key.Contains(point1.pointId))
                        {
                            lineIds.Add(keyValue.Key);
                        }
                    }
                    point1.UiObj = uiDrag1.gameObject;
                    //改状态为填充
                    point1.changeStatus(1);
                    uiDrag1.pointCon = point1;
                    uiDrag1.gameObject.SetActive(false);
                    for (int i = 0; i < meshDict[point1.pointId].Count; i++)
                    {
                        meshDict[point1.pointId][i].activeChange(true);
                        meshDict[point1.pointId][i].setColor(uiDrag1.colors[i]);
                        // Arc i and neighbour i share an index (see the sort in loadData), so
                        // colour i goes to the end of the chain running toward that neighbour.
                        string point2 = pointToPointDict[point1.pointId][i];
                        foreach (string lineId in lineIds)
                        {
                            if (lineId.Contains(point1.pointId) && lineId.Contains(point2))
                            {
                                foreach (LineController line in lineDict[lineId])
                                {
                                    // An end colour goes to lineColor1 when this point is the
                                    // chain's first id, otherwise to lineColor2.
                                    if (line.pointId1 == point1.pointId)
                                    {
                                        line.lineColor1 = uiDrag1.colors[i];
                                    }
                                    else
                                    {
                                        line.lineColor2 = uiDrag1.colors[i];
                                    }
                                }
                                LineComplite(lineId);
                                break;
                            }
                        }
                        // LineComplite clears meshDict when the level is solved; stopping here
                        // avoids looking up arcs that no longer exist.
                        if (meshDict.Count == 0)
                        {
                            return;
                        }
                    }
                }
            }
            // The dropped button fits the target: it is attached and hidden, and each arc and its
            // chain end take the button's colours in order.
            if (uiDrag.colors.Length == meshDict[pointcon.pointId].Count)
            {
                //找到与另一个点相连的线
                List<string> lineIds = new List<string>();
                foreach (KeyValuePair<string, List<LineController>> keyValue in lineDict)
                {
                    if (keyValue.Key.Contains(pointcon.pointId))
                    {
                        lineIds.Add(keyValue.Key);
                    }
                }
                pointcon.UiObj = uiDrag.gameObject;
                //改状态为填充
                pointcon.changeStatus(1);
                uiDrag.pointCon = pointcon;
                uiDrag.gameObject.SetActive(false);
                // A chain already coloured in this call is skipped, so a later arc whose neighbour
                // lies on the same chain does not overwrite it.
                List<string> finishLine = new List<string>();
                for (int i = 0; i < meshDict[pointcon.pointId].Count; i++)
                {
                    meshDict[pointcon.pointId][i].activeChange(true);
                    meshDict[pointcon.pointId][i].setColor(uiDrag.colors[i]);
                    string point2 = pointToPointDict[pointcon.pointId][i];
                    foreach (string lineId in lineIds)
                    {
                        if (lineId.Contains(pointcon.pointId) && lineId.Contains(point2))
                        {
                            bool isHave = false;
                            foreach (string s in finishLine)
                            {
                                if (s == lineId)
                                {
                                    isHave = true;
                                    break;
                                }
                            }
                            if (!isHave)
                            {
                                foreach (LineController line in lineDict[lineId])
                                {
                                    if (line.pointId1 == pointcon.pointId)
                                    {
                                        line.lineColor1 = uiDrag.colors[i];
                                    }
                                    else
                                    {
                                        line.lineColor2 = uiDrag.colors[i];
                                    }
                                }
                                finishLine.Add(lineId);
                                LineComplite(lineId);
                                break;
                            }
                        }
                    }

                    if (meshDict.Count == 0)
                    {
                        break;
                    }
                }
            }
            else if (uiDrag.pointCon != null)
            {
                // The button does not fit the target but came from a point, so it is placed back
                // on that point and its colours are reapplied.
                List<string> lineIds = new List<string>();
                foreach (KeyValuePair<string, List<LineController>> keyValue in lineDict)
                {
                    if (keyValue.Key.Contains(uiDrag.pointCon.pointId))
                    {
                        lineIds.Add(keyValue.Key);
                    }
                }
                uiDrag.pointCon.UiObj = uiDrag.gameObject;
                //改状态为填充
                uiDrag.pointCon.changeStatus(1);
                uiDrag.gameObject.SetActive(false);
                for (int i = 0; i < meshDict[uiDrag.pointCon.pointId].Count; i++)
                {
                    meshDict[uiDrag.pointCon.pointId][i].activeChange(true);
                    meshDict[uiDrag.pointCon.pointId][i].setColor(uiDrag.colors[i]);
                    string point2 = pointToPointDict[uiDrag.pointCon.pointId][i];
                    foreach (string lineId in lineIds)
                    {
                        if (lineId.Contains(uiDrag.pointCon.pointId) && lineId.Contains(point2))
                        {
                            foreach (LineController line in lineDict[lineId])
                            {
                                if (line.pointId1 == uiDrag.pointCon.pointId)
                                {
                                    line.lineColor1 = uiDrag.colors[i];
                                }
                                else
                                {
                                    line.lineColor2 = uiDrag.colors[i];
                                }
                            }
                            LineComplite(lineId);
                            break;
                        }
                    }
                    if (meshDict.Count == 0)
                    {
                        break;
                    }
                }
            }

            //提示激活
            if (nowTipPointController != null && nowTipPointController.UiObj != null)
            {
                // The hint closes only when the hinted point now holds its exact colour string;
                // otherwise the popup plays "baidong" again.
                string s = string.Join(",", nowTipPointController.UiObj.GetComponent<UiDragController>().colors);
                if (nowTipPointController.colors == s)
                {
                    // The handle is kept so GetTip can stop a pending close when a new hint opens.
                    tipClose = StartCoroutine(TipClose());
                    nowTipPointController = null;
                }
                else
                {
                    tipAnimator.Play("baidong");
                }
            }
            else if (nowTipPointController != null && nowTipPointController.UiObj == null)
            {
                tipAnimator.Play("baidong");
            }



            dranButtonGrid.RestUiOnChange();
            // The target is consumed by every call that gets past the early return.
            pointcon = null;

        }

        private Coroutine tipClose;
        /// <summary>
        /// Hides the popup 3.3 seconds after its close animation starts.
        /// </summary>
        private IEnumerator TipClose()
        {
            tipAnimator.Play("Close");
            yield return new WaitForSeconds(3.3f);
            tipRect.gameObject.SetActive(false);
        }
        /// <summary>
        /// Rotates a button's colours left by one, e.g. "1,2,3" becomes "2,3,1", and reapplies it
        /// through UIsetPointColor; a single colour is left alone.
        /// </summary>
        public void ChangePointColor(UiDragController uiDrag)
        {
            if (uiDrag.colors.Length == 1)
            {
                return;
            }
            // The colors array is changed in place, so the button keeps the new order.
            string s = uiDrag.colors[0];
            for (int i = 0; i < uiDrag.colors.Length; i++)
            {
                if (i == uiDrag.colors.Length - 1)
                {
                    uiDrag.colors[i] = s;
                }
                else
                {
                    uiDrag.colors[i] = uiDrag.colors[i + 1];
                }
            }
            UIsetPointColor(uiDrag);

        }

        /// <summary>
        /// Lights a chain whose end colours match or include the "999" wildcard, dims it when they
        /// differ, then checks every chain to see if the level is solved.
        /// </summary>
        public void LineComplite(string lineId)
        {
            bool isLighting = false;
            if (lineDict[lineId][0].lineColor1 == lineDict[lineId][0].lineColor2 || lineDict[lineId][0].lineColor1 == "999" || lineDict[lineId][0].lineColor2 == "999")
            {
                // Null or empty ends, for example after ChangePointStatus, never light a chain.
                if (lineDict[lineId][0].lineColor1 != null && lineDict[lineId][0].lineColor2 != null && lineDict[lineId][0].lineColor1 != "" && lineDict[lineId][0].lineColor2 != "")
                {
                    foreach (LineController s in lineDict[lineId])
                    {
                        StartCoroutine(s.Lighting());
                    }
                    // Particle path points come from world positions of every id in the chain, in
                    // the key's order.
                    string[] ss = lineId.Split(new char[] { ',' });
                    List<Vector3> positions = new List<Vector3>();
                    foreach (string id in ss)
                    {
                        positions.Add(pointTranDict[id].position);
                    }

                    LineParticleController line = Instantiate(lightingParticle).GetComponent<LineParticleController>();
                    line.positions = positions;
                    StartCoroutine(line.Lighting());
                    isLighting = true;
                }
            }
            // Reached also when one end is set and the other is null, since those compare unequal.
            if (!isLighting && lineDict[lineId][0].lineColor1 != lineDict[lineId][0].lineColor2)
            {
                foreach (LineController p in lineDict[lineId])
                {
                    StartCoroutine(p.NoLighting());
                }
            }


            // The level counts as solved only if every segment has both ends set and they match or
            // one is "999".
            bool isLevelComplete = true;
            foreach (KeyValuePair<string, List<LineController>> keyValue in lineDict)
            {
                foreach (LineController lineControl in keyValue.Value)
                {
                    if (lineControl.lineColor1 == null || lineControl.lineColor2 == null || lineControl.lineColor1 == "" || lineControl.lineColor2 == "")
                    {
                        isLevelComplete = false;
                        break;
                    }
                    if (lineControl.lineColor1 != lineControl.lineColor2 && lineControl.lineColor1 != "999" && lineControl.lineColor2 != "999")
                    {
                        isLevelComplete = false;
                        break;
                    }
                }
                if (!isLevelComplete)
                {
                    break;
                }
            }
            if (isLevelComplete)
            {
                if (HardFlg == 0)
                {
                    // Each mode saves its own next index. Reaching a multiple of 5 grants a hint,
                    // and passing the last level wraps to 0; e.g. with 10 levels, finishing index
                    // 9 gives 10, which grants a hint and saves 0.
                    int index = PlayerPrefs.GetInt("levelIndex", 0) + 1;
                    //通过一定的数量送一个提示。
                    if (index % 5 == 0)
                    {
                        SetTipCountText(1);
                    }
                    //安卓--关卡结束
                    youmeng.GameStartOrEnd((index - 1).ToString(), 1);
                    if (index > data.Count - 1)
                    {
                        index = 0;
                    }
                    PlayerPrefs.SetInt("levelIndex", index);


                    //安卓--通关统计
                    youmeng.GameComplete(index.ToString());
                    // nowLevelIndex still holds the level just finished, so the first three normal
                    // levels end their tutorial.
                    if (nowLevelIndex == 0 || nowLevelIndex == 1 || nowLevelIndex == 2)
                    {
                        jiaocheng.StopLevel();
                    }

                }
                else
                {
                    int index = PlayerPrefs.GetInt("superLevelIndex", 0) + 1;
                    //通过一定的数量送一个提示。
                    if (index % 5 == 0)
                    {
                        SetTipCountText(1);
                    }
                    //安卓--关卡结束
                    youmeng.GameStartOrEnd("h" + (index - 1).ToString(), 1);
                    if (index > superData.Count - 1)
                    {
                        index = 0;
                    }
                    PlayerPrefs.SetInt("superLevelIndex", index);
                    youmeng.GameComplete("h" + index.ToString());
                }
                completeController.LevelComplete();
                // Clearing the arcs tells the colouring loops still running around this call to
                // stop.
                meshDict.Clear();
                Debug.Log("cccccccccccccccccccccccccc");
            }
        }
        //撤销数据
        public void ChangePointStatus(bool value, PointController conFlg)
        {
            // Only false does anything: the point's ends are cleared on every chain containing its
            // id, each chain is re-evaluated, and its arcs are hidden.
            if (!value)
            {
                //撤销，这个点没颜色了需要变成无色的时候，找到这个点相关的两条线
                List<string> lineIds = new List<string>();
                foreach (KeyValuePair<string, List<LineController>> keyValue in lineDict)
                {
                    if (keyValue.Key.Contains(conFlg.pointId))
                    {
                        lineIds.Add(keyValue.Key);
                    }
                }
                foreach (string id in lineIds)
                {
                    foreach (LineController line in lineDict[id])
                    {
                        // Setting null rather than a colour makes LineComplite dim the chain and
                        // treat the level as unsolved.
                        if (line.pointId1 == conFlg.pointId)
                        {
                            line.lineColor1 = null;
                        }
                        else
                        {
                            line.lineColor2 = null;
                        }
                    }
                    LineComplite(id);
                }
                conFlg.changeStatus(0);
                for (int i = 0; i < meshDict[conFlg.pointId].Count; i++)
                {
                    meshDict[conFlg.pointId][i].activeChange(false);
                }
            }
        }
        //设置点的颜色
        public void DefaultPointColor(PointController value)
        {
            // Applies the point's own required colours without a button, and only when their count
            // matches its arcs; the status changes either way.
            value.changeStatus(1);

            string[] colors = value.colors.Split(new char[] { ',' });
            //找到与另一个点相连的线
            List<string> lineIds = new List<string>();
            foreach (KeyValuePair<string, List<LineController>> keyValue in lineDict)
            {
                if (keyValue.Key.Contains(value.pointId))
                {
                    lineIds.Add(keyValue.Key);
                }
            }
            if (colors.Length == meshDict[value.pointId].Count)
            {

                for (int i = 0; i < meshDict[value.pointId].Count; i++)
                {
                    meshDict[value.pointId][i].activeChange(true);
                    meshDict[value.pointId][i].setColor(colors[i]);
                    string point2 = pointToPointDict[value.pointId][i];
                    foreach (string lineId in lineIds)
                    {
                        if (lineId.Contains(value.pointId) && lineId.Contains(point2))
                        {
                            foreach (LineController line in lineDict[lineId])
                            {
                                if (line.pointId1 == value.pointId)
                                {
                                    line.lineColor1 = colors[i];
                                }
                                else
                                {
                                    line.lineColor2 = colors[i];
                                }
                            }
                            LineComplite(lineId);
                            break;
                        }
                    }
                    // Stops early if the level was solved and meshDict cleared.
                    if (meshDict.Count == 0)
                    {
                        break;
                    }
                }
            }
            pointcon = null;
        }
        /// <summary>
        /// Highlights every type "0" point whose arc count equals the given count.
        /// </summary>
        public void CanMovePoint(int count)
        {
            foreach (KeyValuePair<string, PointController> value in pointControlDict)
            {
                if (value.Value.type == "0" && meshDict[value.Key].Count == count)
                {
                    value.Value.lightCircule.gameObject.SetActive(true);
                }
            }
        }

        public void LightClean()
        {
            foreach (KeyValuePair<string, PointController> value in pointControlDict)
            {
                value.Value.lightCircule.gameObject.SetActive(false);
            }
        }

        //安卓--困难模式按钮
        public void ChangeHardMode()
        {
            // Clears the board lookups and buttons like ResetData, toggles the mode, and slides
            // boards along x in opposite directions for entering and leaving hard mode.
            pointControlDict = new Dictionary<string, PointController>();
            pointToPointDict = new Dictionary<string, List<string>>();
            pointTranDict = new Dictionary<string, Transform>();
            lineDict = new Dictionary<string, List<LineController>>();
            lineAngle = new Dictionary<string, float>();
            meshDict = new Dictionary<string, List<CricularMesh>>();
            int cc = uiParent.childCount;
            for (int i = 0; i < cc; i++)
            {
                Destroy(uiParent.GetChild(i).gameObject);
            }
            if (HardFlg == 0)
            {
                HardFlg = 1;
                // Entering hard mode, the new board comes in from x 40 and the old one leaves
                // toward -40.
                StartCoroutine(ChangeStarToHard(new Vector3(40, 0, 0), new Vector3(-40, 0, 0), new Vector3(10, 0, 0), new Vector3(-2, 0, 0)));
            }
            else
            {
                HardFlg = 0;
                StartCoroutine(ChangeStarToHard(new Vector3(-40, 0, 0), new Vector3(40, 0, 0), new Vector3(-10, 0, 0), new Vector3(2, 0, 0)));
            }
        }
    }
}
