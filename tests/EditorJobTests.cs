/*
 * Runs the level editor by typed commands through Play: Editor() builds the editor scene, Do sends
 * each command in turn, and Screen gives a text view of the board that the asserts search. A save
 * command writes the level into LevelDatas.json under play.Dir, and destroy removes it, which
 * LevelFile reads back after each step. Game() then switches to the game scene over the same
 * files, so a level saved in the editor can be started and solved there. The last test swaps the
 * current culture to check that saved positions survive a comma decimal separator.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace Meldario.Tests
{
    /// <summary>The level editor jobs, through the editor scene that the player builds, on a copy of the data.</summary>
    public class EditorJobTests
    {
        /// <summary>
        /// The file is read fresh on each call, so every assert sees what the latest save or
        /// destroy wrote.
        /// </summary>
        static string LevelFile(Play play) => File.ReadAllText(Path.Combine(play.Dir, "Resources", "Datas", "LevelDatas.json"));

        [Fact]
        public void E1_ListsTheLevelsAndLoadsOne()
        {
            using var play = new Play();
            play.Editor();
            play.Do("list");
            // The data holds six levels, and the later tests expect six entries after saving level
            // 1 again.
            Assert.Contains("levels: 1 2 3 4 5 6", play.Screen);
            play.Do("load 3");
            string screen = play.Screen;
            // Loading replaces the level list on screen with the level's own points, lines and
            // rotation.
            Assert.DoesNotContain("levels:", screen);
            Assert.Contains("level=3", screen);
            Assert.Contains("point 004 type 1", screen);
            Assert.Contains("line 001,004,007 color 4", screen);
            Assert.Contains("rotation 0 ", screen);
        }

        [Fact]
        public void E2_MakesAGridAndResizesTheBackground()
        {
            using var play = new Play();
            play.Editor();
            play.Do("set x 2", "set y 3", "grid");
            string screen = play.Screen;
            // A 2 by 3 grid gives 2 × 3 = 6 points, numbered from 001; the first and last sit at
            // opposite corners, mirrored through the origin.
            Assert.Equal(6, screen.Split('\n').Count(l => l.StartsWith("point ")));
            Assert.Contains("point 001 type 1 colors - at -6.25,-10", screen);
            Assert.Contains("point 006 type 1 colors - at 6.25,10", screen);
            // Resize changes only the background to the new size; the point count stays at the 6
            // made by the earlier grid.
            play.Do("set x 4", "resize");
            Assert.Contains("background 4x3", play.Screen);
            Assert.Equal(6, play.Screen.Split('\n').Count(l => l.StartsWith("point ")));
        }

        [Fact]
        public void E3_SelectsMovesEditsAndDeletesAPointWithItsLines()
        {
            using var play = new Play();
            play.Editor();
            // Clicking a point selects it, and the selection line on screen shows its id and type.
            play.Do("list", "load 2", "click 005");
            Assert.Contains("point=005  type=0", play.Screen);
            // Holding the arrow key moves the selected point; the assert fixes where it ends after
            // this hold.
            play.Do("hold RightArrow 1");
            Assert.Contains("point 005 type 0 colors 6,3 at 6,0", play.Screen);
            // Renaming the point to 050 carries its line along, so the line now reads 002,050 and
            // keeps colour 3.
            play.Do("set point 050", "set type 2", "edit");
            Assert.Contains("point 050 type 2", play.Screen);
            Assert.Contains("line 002,050 color 3", play.Screen);
            // Deleting the point removes every line that touches it; here that leaves no line at
            // all.
            play.Do("delete");
            Assert.DoesNotContain("point 050", play.Screen);
            Assert.DoesNotContain("line ", play.Screen);
        }

        [Fact]
        public void E4_ChainsColoursDeletesAndRotatesLines()
        {
            using var play = new Play();
            play.Editor();
            // With LeftShift held, clicking points in turn chains them into one line, which starts
            // without a colour ("-").
            play.Do("set x 3", "set y 1", "grid", "keydown LeftShift", "click 001", "click 002", "click 003", "keyup LeftShift");
            Assert.Contains("line 001,002,003 color -", play.Screen);
            play.Do("clickline 001,002,003", "linecolor 7");
            Assert.Contains("line 001,002,003 color 7", play.Screen);
            // The Delete key removes the line picked by clickline.
            play.Do("clickline 001,002,003", "key Delete");
            Assert.DoesNotContain("line ", play.Screen);
            play.Do("hold Q 1");
            Assert.Contains("rotation 30 ", play.Screen);
        }

        [Fact]
        public void E5_SavesALevelThatTheGamePlaysAndDestroysIt()
        {
            using var play = new Play();
            play.Editor();
            // Level 77 on a 3 by 3 grid gives points 001 to 009.
            play.Do("set level 77", "set scale 1", "set x 3", "set y 3", "set colors", "grid");
            foreach (string id in new[] { "002", "004", "005", "006" }) play.Do("click " + id, "set type 0", "edit");
            // Each line is made by shift-clicking its two ends, then picked with clickline and
            // coloured.
            foreach (var (ids, color) in new[] { ("004,005", "1"), ("005,006", "2"), ("002,005", "3") })
                play.Do("keydown LeftShift", "click " + ids.Split(',')[0], "click " + ids.Split(',')[1], "keyup LeftShift", "clickline " + ids, "linecolor " + color);
            play.Do("save");
            Assert.Contains("\"id\":\"77\"", LevelFile(play));

            play.Game();
            // levelIndex counts from zero, so 6 opens the seventh level, shown as 第7关, which is
            // the level saved above after the six already in the file.
            UnityEngine.PlayerPrefs.SetInt("levelIndex", 6);
            play.Do("start");
            Assert.Contains("第7关", play.Screen);
            Assert.Contains("bar: ", play.Screen);
            play.Solve();

            play.Editor();
            // Destroy removes only level 77; the assert on id 6 shows the other levels stay.
            play.Do("set level 77", "destroy");
            Assert.DoesNotContain("\"id\":\"77\"", LevelFile(play));
            Assert.Contains("\"id\":\"6\"", LevelFile(play));
        }

        [Fact]
        public void E5_SavingAgainReplacesTheLevelWithTheSameId()
        {
            using var play = new Play();
            play.Editor();
            play.Do("list", "load 1", "click 001", "set point 009", "edit", "save");
            string saved = LevelFile(play);
            // Saving level 1 again must replace it: exactly one id 1 entry remains, its line now
            // runs from the renamed 009, and ReadJson still finds six levels.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(saved, "\"id\":\"1\""));
            Assert.Contains("\"ids\":\"009,002\"", saved);
            Assert.Equal(6, new meldario.LevelData().ReadJson().Count);

            // A type 0 point on no line; seed 1 makes the save shift its (empty) colours.
            UnityEngine.Random.InitState(1);
            // The current log length marks a start, so the check below looks only at what this
            // save writes.
            int logged = play.Log.ToString().Length;
            play.Do("set level 78", "set x 1", "set y 2", "grid", "click 001", "set type 0", "edit", "save");
            Assert.DoesNotContain("0aaaaaaa", play.Log.ToString().Substring(logged));
            // A level whose type 0 point lies on no line is still saved.
            Assert.Contains("\"id\":\"78\"", LevelFile(play));
        }

        [Fact]
        public void E5_UnderACommaLocaleSavedPositionsLoadInTheEditorAndTheGame()
        {
            // A culture whose decimal separator is a comma and whose group separator is a dot, set
            // as current so any formatting or parsing that follows the current culture would
            // change.
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = comma;
            try
            {
                using var play = new Play();
                play.Editor();
                // Saving and loading level 2 again must give back the point at -8.33, so save and
                // load agree under this culture.
                play.Do("list", "load 2", "save", "list", "load 2");
                Assert.Contains("point 002 type 0 colors 3 at -8.33,0", play.Screen);

                play.Game();
                UnityEngine.PlayerPrefs.SetInt("levelIndex", 1);
                play.Do("start");
                // The game places the same point at x -8.33 within 0.01, so the saved text is read
                // the same way there.
                Assert.Equal(-8.33f, play.G.Points.First(p => p.pointId == "002").transform.localPosition.x, 0.01f);
            }
            finally
            {
                // Restored in finally so the comma culture does not leak into other tests even
                // when an assert fails.
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
