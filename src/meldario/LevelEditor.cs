/*
 * Runs an in-scene editor for levels made of points joined by ordered lines, and stores them as
 * LevelJson entries through LevelData. Points are EditorPoint children of this object. Each line
 * is a comma-joined id string in pointLink, with its color at the same index in color, and
 * ResetLine rebuilds the drawn EditorLine objects from those two lists whenever they change.
 * Levels are picked with the buttons made by setButtons, restored by LoadData and written back by
 * SaveLevelData, which also derives color sequences for type "0" points. Update rotates the board,
 * nudges the selected point and records new lines while Left Shift is held.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace meldario
{
    public class LevelEditor : MonoBehaviour
    {
        /// <summary>
        /// Reads and writes the level list: Awake and LoadData fill data from ReadJson, and
        /// SaveLevelData and DestoryLevelData hand the whole list back to CreateFile.
        /// </summary>
        private LevelData levelData = new LevelData();

        public InputField levelId;
        /// <summary>
        /// Fields for the selected point, filled by SelectPoint. EditPoint reads back id, type and
        /// colors, while the position fields only display values.
        /// </summary>
        public InputField pointIdField;
        public InputField typeField;
        public InputField colors;
        public InputField posXField;
        public InputField posYField;

        public InputField indexField;

        /// <summary>
        /// Grid column and row counts, parsed as integers by SetBackGround; they also decide how
        /// many points the generated grid has.
        /// </summary>
        public InputField Xfield;
        public InputField Yfield;
        public InputField scaleField;

        public GameObject pointPrefab;
        public GameObject linePrefab;

        public SpriteRenderer backGround;

        //ボタン
        public GameObject buttonPrefab;
        public Transform buttonParent;

        /// <summary>
        /// 点間の線の設定
        /// </summary>
        public List<string> pointLink = new List<string>();
        /// <summary>
        /// Line colors, index-aligned with pointLink. Every add or remove on one list is mirrored
        /// on the other, and a line's color is found by its link's index.
        /// </summary>
        public List<string> color = new List<string>();

        /// <summary>
        /// True while Left Shift is held; SelectPoint then appends clicked points to linePoints in
        /// click order to form a new line.
        /// </summary>
        private bool lineNewFlg = false;
        private List<EditorPoint> linePoints = new List<EditorPoint>();
        private List<EditorLine> lines = new List<EditorLine>();

        private List<GameObject> buttons;
        /// <summary>
        /// Every level read from the file; it is edited in memory and written back whole.
        /// </summary>
        private List<LevelJson> data;

        private LevelJson nowLevel;
        private List<EditorPoint> editorPoints = new List<EditorPoint>();

        private EditorPoint nowSelectPoint;
        private EditorLine nowSelectLine;

        private void Awake()
        {
            buttons = new List<GameObject>();
            // Loads the level list at start so setButtons can list levels before any level is
            // loaded.
            data = levelData.ReadJson();
        }

        /// <summary>
        /// Shows the level-picker panel (the parent of buttonParent) and replaces earlier buttons
        /// with one per level in data. Each button is given its level id and this editor.
        /// </summary>
        public void setButtons()
        {
            buttonParent.parent.gameObject.SetActive(true);
            foreach (var item in buttons)
            {
                Destroy(item);
            }
            buttons = new List<GameObject>();
            foreach (var item in data)
            {
                GameObject b = Instantiate(buttonPrefab, buttonParent);
                EditorLevelButton e = b.GetComponent<EditorLevelButton>();
                e.SetData(item.id, this);
                buttons.Add(b);
            }
        }

        private void Update()
        {
            // Q and E spin the whole board about z at 30 degrees per second; E acts only when Q is
            // not held.
            if (Input.GetKey(KeyCode.Q))
            {
                transform.Rotate(Vector3.forward * Time.deltaTime * 30f);
            }
            else if (Input.GetKey(KeyCode.E))
            {
                transform.Rotate(Vector3.forward * Time.deltaTime * -30f);
            }
            if (nowSelectPoint != null)
            {
                // Arrow keys move the selected point in world space at 30/5 = 6 units per second,
                // and held keys combine into diagonal moves.
                if (Input.GetKey(KeyCode.UpArrow))
                {
                    nowSelectPoint.transform.position += Vector3.up * Time.deltaTime * (30f / 5);
                }
                if (Input.GetKey(KeyCode.DownArrow))
                {
                    nowSelectPoint.transform.position += Vector3.down * Time.deltaTime * (30f / 5);
                }
                if (Input.GetKey(KeyCode.LeftArrow))
                {
                    nowSelectPoint.transform.position += Vector3.left * Time.deltaTime * (30f / 5);
                }
                if (Input.GetKey(KeyCode.RightArrow))
                {
                    nowSelectPoint.transform.position += Vector3.right * Time.deltaTime * (30f / 5);
                }
            }

            // Pressing Left Shift starts a fresh recording; releasing it turns the recorded points
            // into a line if at least two were clicked.
            if (Input.GetKeyDown(KeyCode.LeftShift))
            {
                lineNewFlg = true;
                linePoints = new List<EditorPoint>();
            }
            else if (Input.GetKeyUp(KeyCode.LeftShift))
            {
                lineNewFlg = false;
                if (linePoints.Count >= 2)
                {//線作る
                    // Builds e.g. ",001,002,005" and then drops the leading comma to give
                    // "001,002,005"; the matching color starts empty.
                    string id = "";
                    foreach (var item in linePoints)
                    {
                        id += "," + item.id;
                    }
                    id = id.Substring(1, id.Length - 1);
                    pointLink.Add(id);
                    color.Add("");
                }
                // Redraws even when no line was added, and the recording is discarded either way.
                ResetLine();
                linePoints = new List<EditorPoint>();
            }

            // Delete removes the selected line's entry from both parallel lists by its id string,
            // then redraws.
            if (nowSelectLine != null && Input.GetKeyDown(KeyCode.Delete))
            {
                int index = pointLink.IndexOf(nowSelectLine.id);
                pointLink.RemoveAt(index);
                color.RemoveAt(index);
                ResetLine();
            }
        }

        /// <summary>
        /// Fits the background to the grid counts. Scale 25/x by 30/y times size x by y always
        /// spans 25 by 30 units, e.g. x = 5 gives scale 5 and size 5. Rewriting the fields
        /// normalizes their text, such as "05" to "5".
        /// </summary>
        public void SetBackGround()
        {
            int x = int.Parse( Xfield.text);
            int y = int.Parse(Yfield.text);

            ResetLine();
            Xfield.text = x.ToString();
            Yfield.text = y.ToString();

            backGround.transform.localScale = new Vector3(25f / x, 30f / y, 1);
            backGround.size = new Vector2(x, y);
        }

        /// <summary>
        /// Starts a new level: clears everything, fits the background, then places one point at the
        /// center of each of the x by y cells.
        /// </summary>
        public void SetBackGround (string aaa)
        {
            ResetAllData();

            int x = int.Parse(Xfield.text);
            int y = int.Parse(Yfield.text);

            ResetLine();
            Xfield.text = x.ToString();
            Yfield.text = y.ToString();

            backGround.transform.localScale = new Vector3(25f / x, 30f / y, 1);
            backGround.size = new Vector2(x, y);

            int pointNumber = 1;

            for (int i = 0; i < x; i++)
            {
                // Cell centers across the 25-unit width, shifted so the board is centered on 0.
                // For x = 5, i = 0 gives -10 and i = 4 gives 10.
                float posX = 25f / x * i + 12.5f / x - 12.5f;
                for (int j = 0; j < y; j++)
                {
                    // The same for the 30-unit height. For y = 6, j = 0 gives -12.5 and j = 5
                    // gives 12.5.
                    float posY = 30f / y * j + 15f / y - 15f;

                    // Ids run down each column first, because j is the inner loop, and are
                    // zero-padded to at least three digits: 7 becomes "007", 1234 stays "1234".
                    string idFlg = pointNumber + "";
                    while (idFlg.Length < 3)
                    {
                        idFlg = "0" + idFlg;
                    }

                    CreatePoint(posX, posY, idFlg);
                    pointNumber++;
                }
            }
            return;
        }


        public void SelectLine(EditorLine value)
        {
            nowSelectLine = value;
        }

        /// <summary>
        /// Recolors the selected line; an id no longer in pointLink is ignored.
        /// </summary>
        public void SetLineColor(string value)
        {
            int index = pointLink.IndexOf(nowSelectLine.id);
            if (index < 0)
            {
                return;
            }
            color[index] = value;
            ResetLine();
        }

        public void SelectPoint(EditorPoint value)
        {
            // While Shift is held, selecting a point also records it for the new line.
            if (lineNewFlg)
            {
                linePoints.Add(value);
            }

            nowSelectPoint = value;
            pointIdField.text = value.id;
            typeField.text = value.type;
            colors.text = value.colors;
            // Shows the local position at 50 per unit from the board's corner. x in -12.5..12.5
            // maps to 0..1250 and y in -15..15 maps to 0..1500, e.g. x = -10 shows 125.
            posXField.text = ((value.transform.localPosition.x + 12.5) * 50d) + "";
            posYField.text = ((value.transform.localPosition.y + 15f) * 50f) + "";
        }

        public void LoadData(string value)
        {
            //すでに生成されている各オブジェ削除
            ResetAllData();

            buttonParent.parent.gameObject.SetActive(false);
            data = levelData.ReadJson();
            foreach (var item in data)
            {
                if (item.id == value)
                {
                    nowLevel = item;
                    break;
                }
            }
            if (nowLevel != null)
            {
                //データ復元
                levelId.text = nowLevel.id;
                Xfield.text = nowLevel.xCount;
                Yfield.text = nowLevel.yCount;
                scaleField.text = nowLevel.scale;
                // Rotation is stored as invariant-culture text, the same form SaveLevelData
                // writes.
                transform.rotation = Quaternion.Euler( new Vector3(0, 0, float.Parse(nowLevel.rotation, CultureInfo.InvariantCulture)));

                // The fields are filled first because SetBackGround reads the counts from Xfield
                // and Yfield.
                SetBackGround();

                foreach (var item in nowLevel.pointDatas)
                {
                    GameObject go = Instantiate(pointPrefab, transform);
                    EditorPoint ep = go.GetComponent<EditorPoint>();
                    editorPoints.Add(ep);
                    ep.editor = this;
                    ep.id = item.id;
                    ep.type = item.type;
                    ep.colors = item.colors;
                    // pos is "x,y" in invariant culture, as SaveLevelData writes it.
                    ep.transform.localPosition = new Vector3(float.Parse(item.pos.Split(',')[0], CultureInfo.InvariantCulture), float.Parse(item.pos.Split(',')[1], CultureInfo.InvariantCulture), 0f);
                }
                // Links and colors are appended in pairs to keep the lists aligned; ResetLine
                // below draws them once all points exist.
                foreach (var item in nowLevel.connets)
                {
                    pointLink.Add(item.ids);
                    color.Add(item.color);
                }
            }

            ResetLine();

        }

        public void SaveLevelData()
        {
            // Snapshots the editor into a new LevelJson, stores it over any level with the same id
            // or appends it, then writes all levels and clears the scene.
            nowLevel = new LevelJson();
            nowLevel.id = levelId.text;
            nowLevel.xCount = Xfield.text;
            nowLevel.yCount = Yfield.text;
            nowLevel.scale = scaleField.text;
            nowLevel.rotation = transform.rotation.eulerAngles.z.ToString(CultureInfo.InvariantCulture);

            //ポイント保存
            List<LevelPointData> levelPointData = new List<LevelPointData>();
            foreach (var item in editorPoints)
            {
                LevelPointData dt = new LevelPointData();
                dt.id = item.id;
                dt.pos = item.transform.localPosition.x.ToString(CultureInfo.InvariantCulture) + "," + item.transform.localPosition.y.ToString(CultureInfo.InvariantCulture);
                dt.type = item.type;
                // A type "2" point lists the color of each link whose text contains its id, in
                // pointLink order; other types leave colors unset here.
                if (item.type == "2")
                {//カラーチェンジの場合色情報を持たせる

                    List<string> ss = new List<string>();
                    for (int i = 0; i< pointLink.Count; i++)
                    {
                        if (pointLink[i].Contains(item.id))
                        {
                            ss.Add(color[i]);
                        }
                    }

                    dt.colors = String.Join(",", ss.ToArray());
                }
                levelPointData.Add(dt);
            }
            nowLevel.pointDatas = levelPointData;

            //画面内の点の並びデータ
            List<LevelConnetPoint> cons = new List<LevelConnetPoint>();
            // Links are saved in their current order together with their colors.
            for (int i =0; i< pointLink.Count; i++)
            {
                LevelConnetPoint lcp = new LevelConnetPoint();
                lcp.ids = pointLink[i];
                lcp.color = color[i];
                cons.Add(lcp);
            }
            nowLevel.connets = cons;

            //点の消え方
            List<string> pointColors = new List<string>();
            // index tracks each point's position in editorPoints. That matches levelPointData,
            // which was filled in the same order with one entry per point.
            int index = -1;
            foreach (var item in editorPoints)
            {
                index++;
                // Only type "0" points get a color sequence; the others are skipped but still
                // counted in index.
                if (item.type != "0")
                {
                    continue;
                }
                List<string> lines = new List<string>();
                for (int i = 0; i < pointLink.Count; i++)
                {
                    if (pointLink[i].Contains(item.id))
                    {
                        string[] ss = pointLink[i].Split(',');
                        // Only line ends count. At the start of a line the neighbor is the second
                        // id, at the end the second-to-last, and a point in the middle adds
                        // nothing: "003,004,009" gives 004 for both 003 and 009.
                        if (ss[0] == item.id)
                        {
                            lines.Add(ss[1]);
                        }
                        else if(ss[ss.Length -1] == item.id)
                        {
                            lines.Add(ss[ss.Length - 2]);
                        }
                    }
                }

                // Orders neighbors by the clockwise angle (see Angle_360) of the vector from the
                // neighbor to this point, largest first. A neighbor id not found among the points
                // keeps a zero vector.
                lines.Sort((x,y) =>
                {
                    Vector3 x2 = Vector3.zero;
                    Vector3 y2 = Vector3.zero;

                    foreach (var point in editorPoints)
                    {
                        if (point.id == x)
                        {
                            x2 = item.transform.localPosition - point.transform.localPosition;
                        }
                        else if (point.id == y)
                        {
                            y2 = item.transform.localPosition - point.transform.localPosition;
                        }
                    }
                    float xAngle = Angle_360(Vector3.right, x2);
                    float yAngle = Angle_360(Vector3.right, y2);

                    return yAngle.CompareTo(xAngle);
                });

                List<string> lineColor = new List<string>();
                // For each neighbor in sorted order, takes the color of the first link holding
                // both ids that this point has not used yet. lineCheck concatenates the used link
                // strings under this point's id, so no link is counted twice.
                Dictionary<string, string> lineCheck = new Dictionary<string, string>();
                foreach (var l in lines)
                {
                    for (int i= 0; i < pointLink.Count; i++)
                    {
                        if (pointLink[i].Contains(item.id) && pointLink[i].Contains(l))
                        {
                            string flg = "";
                            lineCheck.TryGetValue(item.id, out flg);
                            if (flg == null) flg = "";

                            //既読の線処理
                            if (!flg.Contains( pointLink[i]))
                            {
                                flg += pointLink[i];
                                lineCheck[item.id] = flg;
                                lineColor.Add(color[i]);
                                Debug.Log("aaaaaaaaaaaaa");
                                break;
                            }
                            
                        }
                    }
                }
                // The point itself stores the unrotated sequence.
                levelPointData[index].colors = String.Join(",", lineColor.ToArray());

                //ランダム配置の制御
                int r = UnityEngine.Random.Range(0, 5);
                Debug.Log(r + "aaaaaaa");
                for (int i=0; i< r && lineColor.Count > 0; i++)
                {
                    string firstColor = lineColor[0];
                    for (int j = 0; j < lineColor.Count; j++)
                    {
                        if (j == lineColor.Count - 1)
                        {
                            lineColor[j] = firstColor;
                        }
                        else
                        {
                            lineColor[j] = lineColor[j + 1];
                        }
                    }
                }

                pointColors.Add(String.Join(",", lineColor.ToArray()));
                Debug.Log( pointColors.Count);
            }
            //全体をランダム化
            pointColors = ListRandom(pointColors);
            nowLevel.colors = pointColors;


            bool hasFlg = false;

            int num = 0;
            // Looks for an existing level with the same id to overwrite in place; without one, the
            // new level goes at the end.
            foreach (var item in data)
            {
                if (item.id == levelId.text)
                {
                    data[num] = nowLevel;
                    hasFlg = true;
                    break;
                }
                num++;
            }
            if (!hasFlg)
            {
                data.Add(nowLevel);
            }

            levelData.CreateFile(data);
            ResetAllData();
        }

        private List<string> ListRandom(List<string> myList)
        {
            // Shuffles in place by swapping each index with a random index from the whole list,
            // and returns the same list instance; an empty list comes back unchanged.
            System.Random ran = new System.Random();
            int n = 0;
            string t;
            for (int i = 0; i < myList.Count; i++)
            {
                n = ran.Next(0, myList.Count);
                if (n != i)
                {
                    t = myList[i];
                    myList[i] = myList[n];
                    myList[n] = t;
                }
            }
            return myList;
        }

        public void DestoryLevelData()
        {
            // Removes the first level whose id matches levelId and stops at once, so the foreach
            // does not go on over a changed list. The file is rewritten even when nothing matched.
            foreach (var item in data)
            {
                if (item.id == levelId.text)
                {
                    data.Remove(item);
                    break;
                }
            }
            levelData.CreateFile(data);
            ResetAllData();
        }

        public void CreatePoint(float posX, float posY, string idFlg)
        {
            //ID被りNG
            foreach (var item in editorPoints)
            {
                if (item.id == idFlg)
                {
                    return;
                }
            }

            GameObject go = Instantiate(pointPrefab, transform);
            EditorPoint ep = go.GetComponent<EditorPoint>();
            editorPoints.Add(ep);
            ep.editor = this;
            ep.id = idFlg;
            ep.type = "1";
            ep.colors = colors.text;

            ep.transform.localPosition = new Vector3(posX, posY, 0f);
        }

        public void EditPoint()
        {
            // Before the selected point's id changes, every link is rewritten. Links whose text
            // contains the old id are split, and only elements exactly equal to it are replaced:
            // renaming 010 to 020 turns "001,010" into "001,020".
            for (int i = pointLink.Count - 1; i >= 0; i--)
            {
                if (pointLink[i].Contains(nowSelectPoint.id))
                {
                    pointLink[i] = String.Join(",", Array.ConvertAll(pointLink[i].Split(','), s => s == nowSelectPoint.id ? pointIdField.text : s));
                }
            }
            nowSelectPoint.id = pointIdField.text;
            nowSelectPoint.type = typeField.text;
            nowSelectPoint.colors = colors.text;

            ResetLine();
        }

        public void DeletePoint()
        {
            // Removes the selected point and clears the fields; the id is kept first so its links
            // can be found afterwards.
            string id = nowSelectPoint.id;
            editorPoints.Remove(nowSelectPoint);
            Destroy(nowSelectPoint.gameObject);
            nowSelectPoint = null;
            pointIdField.text = "";
            typeField.text = "";
            colors.text = "";
            posXField.text = "";
            posYField.text = "";

            // Drops every link that has the id as a whole element, together with its color.
            // Walking backwards keeps the indices valid after RemoveAt.
            for (int i =pointLink.Count -1; i>= 0; i--)
            {
                if (Array.IndexOf(pointLink[i].Split(','), id) >= 0)
                {
                    pointLink.RemoveAt(i);
                    color.RemoveAt(i);
                    ResetLine();
                }
            }
        }


        public void ResetLine()
        {
            // Destroys all drawn lines, then draws one segment per consecutive pair of ids in each
            // link, so "001,002,003" yields two segments that share the link string as id.
            foreach (var item in lines)
            {
                Destroy(item.gameObject);
            }
            lines = new List<EditorLine>();
           foreach (var link in pointLink)
           {
                string[] ss = link.Split(',');
                for (int i = 0; i < ss.Length -1; i++)
                {
                    Vector3 posBase = Vector3.zero;
                    Vector3 posTarget = Vector3.zero;
                    // An id not found leaves that end at the origin.
                    foreach (var point in editorPoints)
                    {
                        if (point.id == ss[i])
                        {
                            posBase = point.transform.localPosition;
                        }
                        else if (point.id == ss[i + 1])
                        {
                            posTarget = point.transform.localPosition;
                        }
                    }
                    Transform t = Instantiate(linePrefab, transform).GetComponent<Transform>();

                    Vector3 v = posTarget - posBase;//始点から終点へのベクトルを取得
                    float angle = Vector3.Angle(v, Vector3.right);//X方向との角度を取得
                    // With every point at z 0, the cross product has no x part, so the dot is 0
                    // and sign is 1. It becomes -1 when the segment points down or is level,
                    // turning the unsigned 0..180 angle into a signed one: (0,0) to (0,-1) gives
                    // -90.
                    int sign = Vector3.Dot(Vector3.right, Vector3.Cross(posTarget, posBase)) < 0f ? -1 : 1;
                    if (v.y <= 0f)
                    {
                        sign = Vector3.Dot(Vector3.right, Vector3.Cross(posTarget, posBase)) < 0f ? 1 : -1;
                    }
                    angle *= sign ;

                    // Placed at the start point, stretched along x by the segment length, then
                    // turned toward the end point.
                    t.localPosition = posBase;
                    t.localScale = new Vector3(Vector3.Distance(posBase, posTarget), 1, 1);
                    t.localRotation = Quaternion.Euler(0, 0, angle);
                    EditorLine el = t.GetComponent<EditorLine>();
                    el.id = link;
                    el.editor = this;
                    // The color is found at the link's first index, so identical link strings
                    // share the first one's color.
                    el.SetColor(color[pointLink.IndexOf(link)]);
                    lines.Add(el);
                }
           }
        }

        /// <summary>
        /// 二点間の角方向の取得
        /// </summary>
        /// <param name="from_"></param>
        /// <param name="to_"></param>
        /// <returns></returns>
        public float Angle_360(Vector3 from_, Vector3 to_)
        {
            // With from_ as Vector3.right, as SaveLevelData passes it, Cross(from_, to_).z equals
            // to_.y. Vectors pointing down or level return the plain angle and upward ones return
            // 360 minus it, a clockwise angle in 0..360: (0,-1) gives 90 and (0,1) gives 270.
            if (Vector3.Cross(from_, to_).z <= 0)
            {
                return Vector3.Angle(from_, to_);
            }
            else
            {
                return 360f - Vector3.Angle(from_, to_);
            }
        }

        public void ResetAllData()
        {
            // Empties the editor. Both link lists are cleared before ResetLine, so it only
            // destroys the drawn lines and draws none.
            nowLevel = null;
            transform.rotation = Quaternion.identity;
            foreach (var item in editorPoints)
            {
                Destroy(item.gameObject);
            }
            editorPoints = new List<EditorPoint>();
            pointLink = new List<string>();
            color = new List<string>();
            ResetLine();
        }
    }
}
