// Part of the console stand-in for the Unity player: the level editor scene (player --editor),
// built in code with the objects and fields that LevelEditor looks up (no Unity scene file).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using meldario;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Builds in code the object tree that LevelEditor reads: a tagged main camera, the editor with
    /// its ten input fields, background, level-button holder and point, line and button prefabs,
    /// and then calls Load once every slot is filled. Command turns console words into editor
    /// calls, text written into the fields, taps on board points and lines, and key presses that
    /// can span frames. Screen reports the field texts, the visible level list, the editor's
    /// rotation and background size, and each point and line found directly under the editor's
    /// transform. The fields map is shared: set writes through it and Screen reads it back.
    /// </summary>
    public class EditorScene : Scene
    {
        public readonly LevelEditor Editor;
        /// <summary>
        /// Keyed by the short names that the set command accepts; the same InputField objects go
        /// into the editor's slots, so text written by set is the text the editor reads.
        /// </summary>
        readonly Dictionary<string, InputField> fields = new Dictionary<string, InputField>();

        public EditorScene()
        {
            settleSeconds = 0.04f;
            var camera = Make<Camera>("Main Camera", null);
            camera.gameObject.tag = "MainCamera";
            camera.transform.localPosition = new Vector3(0, 0, -50);

            Editor = Make<LevelEditor>("LevelEditor", null);
            var canvas = Make<RectTransform>("Canvas", null);
            foreach (string name in new[] { "level", "point", "type", "colors", "posx", "posy", "index", "x", "y", "scale" })
                fields[name] = Make<InputField>(name, canvas);
            var e = Editor;
            e.levelId = fields["level"];
            e.pointIdField = fields["point"];
            e.typeField = fields["type"];
            e.colors = fields["colors"];
            e.posXField = fields["posx"];
            e.posYField = fields["posy"];
            e.indexField = fields["index"];
            e.Xfield = fields["x"];
            e.Yfield = fields["y"];
            e.scaleField = fields["scale"];
            e.backGround = Make<SpriteRenderer>("BackGround", null);
            // buttonParent is the Buttons holder under LevelList, so the buttons made by
            // setButtons are what the load command and Screen search.
            var list = Make("LevelList", canvas, false, true);
            e.buttonParent = Make("Buttons", list.transform, true, true).transform;

            // Each prefab hangs under the base scene's prefabs holder; the point prefab gets a dot
            // sprite child, and the button's Label text is what Screen prints per level.
            var point = Make<EditorPoint>("EditorPoint", prefabs.transform);
            Make<SpriteRenderer>("dot", point.transform);
            e.pointPrefab = point.gameObject;
            var line = Make<EditorLine>("EditorLine", prefabs.transform);
            line.sprite = line.gameObject.AddComponent<SpriteRenderer>();
            e.linePrefab = line.gameObject;
            var button = Make<EditorLevelButton>("LevelButton", prefabs.transform, true, true);
            button.levelText = Make<Text>("Label", button.transform);
            e.buttonPrefab = button.gameObject;
            Load();
        }

        /// <summary>
        /// Enumerating a Transform yields only its direct children, so deeper objects under the
        /// editor are not found; children without a T are dropped.
        /// </summary>
        IEnumerable<T> OnBoard<T>() where T : Component =>
            Editor.transform.Cast<Transform>().Select(t => t.GetComponent<T>()).Where(c => c != null);

        /// <summary>
        /// Any name that fails to parse is rejected, and KeyCode.None is refused even though it
        /// parses.
        /// </summary>
        static bool Key(string name, out KeyCode key) => Enum.TryParse(name, out key) && key != KeyCode.None;

        /// <summary>
        /// w[0] is the verb and arg is the second word or empty; null means success and any string
        /// is the error shown.
        /// </summary>
        protected override string Command(string[] w, ref float seconds)
        {
            string arg = w.Length > 1 ? w[1] : "";
            KeyCode key;
            switch (w[0])
            {
                case "list": Editor.setButtons(); return null;
                case "load":
                    // Only buttons active in the hierarchy match, so a level whose button is
                    // hidden cannot be loaded even if it exists.
                    var b = Editor.buttonParent.Cast<Transform>().Select(t => t.GetComponent<EditorLevelButton>())
                        .FirstOrDefault(x => x.levelId == arg && x.gameObject.activeInHierarchy);
                    if (b == null) return "no level button shown for: " + arg;
                    b.LoadData();
                    return null;
                case "set":
                    // The words after the field name are rejoined with single spaces, so "set
                    // colors 1 2" stores "1 2"; "set colors" alone empties the field.
                    if (w.Length < 2 || !fields.ContainsKey(arg)) return "fields: " + string.Join(" ", fields.Keys);
                    fields[arg].text = string.Join(" ", w.Skip(2));
                    return null;
                case "grid": Editor.SetBackGround("grid"); return null;
                case "resize": Editor.SetBackGround(); return null;
                case "click":
                    // click and clickline both take the first direct child of the editor whose id
                    // matches.
                    var p = OnBoard<EditorPoint>().FirstOrDefault(x => x.id == arg);
                    if (p == null) return "no point: " + arg;
                    Tap(p, Vector2.zero);
                    return null;
                case "clickline":
                    var l = OnBoard<EditorLine>().FirstOrDefault(x => x.id == arg);
                    if (l == null) return "no line: " + arg;
                    Tap(l, Vector2.zero);
                    return null;
                case "key":
                    if (!Key(arg, out key)) return "no such key: " + arg;
                    // Pressing, running one Frame and releasing keeps the key down for exactly one
                    // frame; keydown and keyup leave it to later commands.
                    Input.Press(key);
                    Frame();
                    Input.Release(key);
                    return null;
                case "keydown":
                    if (!Key(arg, out key)) return "no such key: " + arg;
                    Input.Press(key);
                    return null;
                case "keyup":
                    if (!Key(arg, out key)) return "no such key: " + arg;
                    Input.Release(key);
                    return null;
                case "hold":
                    if (w.Length != 3 || !Key(arg, out key) || !TryFloat(w[2], out float held)) return "hold KEY SECONDS";
                    Input.Press(key);
                    // The frame count is held divided by Time.fixedDeltaTime, rounded: at 0.02,
                    // 0.5 s gives 25 frames, and 0.05 gives 2.5, which Math.Round takes to 2; a
                    // count of zero runs no frame between press and release.
                    for (int i = (int)Math.Round(held / Time.fixedDeltaTime); i > 0; i--) Frame();
                    Input.Release(key);
                    return null;
                case "edit": Editor.EditPoint(); return null;
                case "delete": Editor.DeletePoint(); return null;
                case "linecolor": Editor.SetLineColor(arg); return null;
                case "save": Editor.SaveLevelData(); return null;
                case "destroy": Editor.DestoryLevelData(); return null;
            }
            return "unknown command: " + string.Join(" ", w);
        }

        /// <summary>
        /// Fields come on one line as name=text; the level line appears only while the button
        /// holder is active in the hierarchy; empty colors print as "-".
        /// </summary>
        public override string Screen()
        {
            var sb = new StringBuilder();
            sb.Line(string.Join("  ", fields.Select(f => f.Key + "=" + f.Value.text)));
            if (Editor.buttonParent.gameObject.activeInHierarchy)
                sb.Line("levels: " + string.Join(" ", Editor.buttonParent.Cast<Transform>().Select(t => t.GetComponent<EditorLevelButton>().levelText.text)));
            sb.Line("rotation " + F(Editor.transform.rotation.eulerAngles.z) + "   background " + F(Editor.backGround.size.x) + "x" + F(Editor.backGround.size.y));
            foreach (var p in OnBoard<EditorPoint>())
                sb.Line("point " + p.id + " type " + p.type + " colors " + (string.IsNullOrEmpty(p.colors) ? "-" : p.colors) +
                        " at " + F(p.transform.localPosition.x) + "," + F(p.transform.localPosition.y));
            // Lines sharing an id are grouped so each id prints once, using the first object's
            // color.
            foreach (var l in OnBoard<EditorLine>().GroupBy(x => x.id).Select(g => g.First()))
                sb.Line("line " + l.id + " color " + (string.IsNullOrEmpty(l.color) ? "-" : l.color));
            return sb.ToString();
        }
    }
}
