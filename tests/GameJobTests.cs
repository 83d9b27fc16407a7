using System.Linq;
using UnityEngine;
using Xunit;

namespace Meldario.Tests
{
    /// <summary>The game jobs, played through the scene that the player builds.</summary>
    public class GameJobTests
    {
        [Fact]
        public void G1_StartBuildsTheLevelWithTheTutorial()
        {
            using var play = new Play();
            play.Game();
            // With no prefs set the game opens at levelIndex 0: two empty points joined by one
            // line, two single-colour pickers in the bar and the drag tutorial.
            play.Do("start");
            string screen = play.Screen;
            Assert.Contains("第1关", screen);
            Assert.Contains("point 001 type 0  empty", screen);
            Assert.Contains("point 002 type 0  empty", screen);
            Assert.Contains("line 001,002  ends -/-", screen);
            Assert.Contains("bar: 1:[1]  2:[1]", screen);
            Assert.Contains("[tutorial finger: drag]", screen);
        }

        [Fact]
        public void G2_PlacingPickersColoursArcsAndLightsTheLine()
        {
            using var play = new Play();
            play.Game();
            // "drag 1 002" drops the first bar picker on point 002; the line's end at 002 takes
            // its colour, giving ends -/1.
            play.Do("start", "drag 1 002");
            Assert.Contains("point 002 type 0  1", play.Screen);
            // The trailing newline makes sure nothing, such as "lit", follows on that line yet.
            Assert.Contains("line 001,002  ends -/1\n", play.Screen);
            play.Do("drag 1 001");
            // Once both ends hold colour 1 the line shows lit.
            Assert.Contains("line 001,002  ends 1/1  lit", play.Screen);
        }

        [Fact]
        public void G2_PickerWithTheWrongColourCountIsNotPlaced()
        {
            using var play = new Play(("levelIndex", 1));
            play.Game();
            // Picker 1 does not fit point 005 here, so the point stays empty; this level's bar
            // starts with three pickers (G4 places two and takes one back to reach two), so a
            // count of three means the picker went back.
            play.Do("start", "drag 1 005");
            Assert.Contains("point 005 type 0  empty", play.Screen);
            Assert.Equal(3, play.G.BarPickers.Count);
        }

        [Fact]
        public void G3_TappingAPlacedPickerTurnsItsColours()
        {
            using var play = new Play(("levelIndex", 1));
            play.Game();
            play.Do("start", "drag 3 005");
            string before = play.Arcs("005");
            play.Do("tap 005");
            string after = play.Arcs("005");
            // Tapping reverses the order of the placed picker's colours, for example "3,6" becomes
            // "6,3".
            Assert.Equal(string.Join(",", before.Split(',').Reverse()), after);
            // After the first tap the tutorial finger shows the tap hint.
            Assert.Contains("[tutorial finger: tap]", play.Screen);
        }

        [Fact]
        public void G4_MovingAPickerSwapsItOrTakesItBack()
        {
            using var play = new Play(("levelIndex", 1));
            play.Game();
            // After the first drag the bar's next picker becomes picker 1, so the two drags place
            // different pickers, with colours 3 and 6.
            play.Do("start", "drag 1 002", "drag 1 008");
            Assert.Contains("on points: 002:[3]  008:[6]", play.Screen);
            // Moving a picker onto an occupied point swaps the two.
            play.Do("move 002 008");
            Assert.Contains("point 002 type 0  6", play.Screen);
            Assert.Contains("point 008 type 0  3", play.Screen);
            play.Do("move 008 off");
            Assert.Contains("point 008 type 0  empty", play.Screen);
            // Moving to "off" returns the picker to the bar: three at the start, two placed, one
            // back, so two.
            Assert.Equal(2, play.G.BarPickers.Count);
        }

        [Fact]
        public void G5_ColourChangerShowsAndTurnsItsOwnColours()
        {
            using var play = new Play(("levelIndex", 3));
            play.Game();
            play.Do("start");
            string before = play.Arcs("005");
            // Level index 3 already shows a colour changer at 005 with colours 5 and 7; their
            // order is not fixed, so they are sorted before the compare.
            Assert.Equal(new[] { "5", "7" }, before.Split(',').OrderBy(c => c));
            play.Do("tap 005");
            Assert.Equal(string.Join(",", before.Split(',').Reverse()), play.Arcs("005"));
        }

        [Fact]
        public void G6_CompletingALevelPaysAndContinuesToTheNext()
        {
            using var play = new Play();
            play.Game();
            play.Do("start");
            // Solving level 1 advances levelIndex to 1, pays 10 to 20 gold and adds 20% to the
            // chest.
            play.Solve();
            Assert.Equal(1, PlayerPrefs.GetInt("levelIndex"));
            int gold = PlayerPrefs.GetInt("gold");
            Assert.InRange(gold, 10, 20);
            Assert.Contains("chest 20%   gold +" + gold + " [continue]", play.Screen);
            play.Do("continue");
            Assert.Contains("第2关", play.Screen);
            // Continue opens the next level and clears the completion screen.
            Assert.DoesNotContain("LEVEL COMPLETE", play.Screen);
        }

        [Fact]
        public void G6_ATapThatCompletesCountsOnceEveryFifthGivesATipAndTheLastWraps()
        {
            using var play = new Play(("levelIndex", 4));
            play.Game();
            // The last tap on the fifth level completes it; the log must hold exactly one
            // FinishLevel and one Bonus, so a completing tap is counted once.
            play.Do("start", "drag 1 005", "drag 1 008", "drag 1 002", "drag 1 006", "tap 005");
            string log = play.Log.ToString();
            Assert.Single(log.Split('\n'), l => l.StartsWith("[Umeng] FinishLevel"));
            Assert.Single(log.Split('\n'), l => l.StartsWith("[Umeng] Bonus"));
            Assert.Equal(5, PlayerPrefs.GetInt("levelIndex"));
            Assert.Equal(3, PlayerPrefs.GetInt("tipCount"));
            play.Do("continue");
            // Level index 5 is the sixth and last level, so solving it wraps levelIndex back to 0.
            play.Solve();
            Assert.Equal(0, PlayerPrefs.GetInt("levelIndex"));
        }

        [Fact]
        public void G7_ChestAtAHundredOpensForARingOrIsSkipped()
        {
            // The chest starts at 80, and one completed level adds 20, reaching 100.
            using var play = new Play(("chest", 80));
            play.Game();
            play.Do("start");
            play.Solve();
            Assert.Contains("chest 100% ", play.Screen);
            Assert.Contains("[chest open] [chest skip]", play.Screen);
            int gold = PlayerPrefs.GetInt("gold");
            play.Do("chest open");
            // Opening gives exactly one of the eleven rings huan1 to huan11, plus 50 gold, empties
            // the chest and goes to the next level.
            Assert.Single(Enumerable.Range(1, 11), i => PlayerPrefs.GetInt("huan" + i) == 1);
            Assert.Equal(gold + 50, PlayerPrefs.GetInt("gold"));
            Assert.Equal(0, PlayerPrefs.GetInt("chest"));
            Assert.Contains("第2关", play.Screen);
        }

        [Fact]
        public void G7_ChestGivesGoldWhenAllRingsAreOwnedAndOnlyGoldWhenSkipped()
        {
            var prefs = Enumerable.Range(1, 11).Select(i => ("huan" + i, 1)).Append(("chest", 80)).ToArray();
            using var play = new Play(prefs);
            play.Game();
            play.Do("start");
            play.Solve();
            // Gold is read after Solve, so the level's own pay is left out of the checks below.
            int gold = PlayerPrefs.GetInt("gold");
            play.Do("chest open");
            // With every ring owned, opening gives 250 gold in place of a ring.
            Assert.Equal(gold + 250, PlayerPrefs.GetInt("gold"));

            PlayerPrefs.SetInt("chest", 80);
            play.Solve();
            gold = PlayerPrefs.GetInt("gold");
            play.Do("chest skip");
            // Skipping gives only 50 gold and still moves on to the next level.
            Assert.Equal(gold + 50, PlayerPrefs.GetInt("gold"));
            Assert.Contains("第3关", play.Screen);
        }

        [Fact]
        public void G7_ChestUnderAHundredDoesNotOpen()
        {
            using var play = new Play(("chest", 40));
            play.Game();
            play.Do("start");
            // OpenBaoxiang is called directly with the chest at 40; it shows no ad and leaves the
            // chest as it was.
            play.G.Complete.OpenBaoxiang();
            Assert.DoesNotContain("[Ad]", play.Log.ToString());
            Assert.Equal(40, PlayerPrefs.GetInt("chest"));
        }

        [Fact]
        public void G8_TipShowsThePointToFillAndItsColours()
        {
            using var play = new Play(("levelIndex", 1));
            play.Game();
            play.Do("start", "tip");
            // The tip names one of the two open points and the colour it wants, which differs
            // between them.
            Assert.Matches("tip: point (002 wants 3|008 wants 6) ", play.Screen);
            Assert.Contains("tips 1", play.Screen);

            var tip = System.Text.RegularExpressions.Regex.Match(play.Screen, "tip: point (\\d+) wants (\\d+)").Groups;
            var picture = play.G.Controller.tipRect.GetComponent<SpriteRenderer>();
            Sprite first = picture.sprite;
            // The index found is zero-based, and drag counts bar pickers from 1, hence the + 1;
            // the picker whose first colour the tip wants goes to the named point, then a second
            // tip is asked for.
            play.Do("drag " + (play.G.BarPickers.FindIndex(b => b.colors[0] == tip[2].Value) + 1) + " " + tip[1].Value, "tip");
            Assert.Contains("tip: point ", play.Screen);
            // The old sprite comparing equal to null means it was destroyed, while the renderer
            // now shows a new one.
            Assert.True(first == null && picture.sprite != null, "the earlier tip picture is destroyed");
        }

        [Fact]
        public void G9_HardModeSwitchesToTheHardLevelsAndBack()
        {
            using var play = new Play(("levelIndex", 5));
            play.Game();
            play.Do("start");
            Assert.Contains("[hard mode]", play.Screen);
            // Hard mode swaps in the hard level set and its own bar.
            play.Do("hard");
            Assert.Contains("超难模式-第1关", play.Screen);
            Assert.Contains("bar: 1:[0]  2:[9,2,0,7]", play.Screen);
            string bar = play.Screen.Split('\n').First(l => l.StartsWith("bar: "));
            play.G.Controller.ResetUIButtons();
            play.Do("wait 0.02");
            // ResetUIButtons followed by a short wait must leave the bar line as it was.
            Assert.Contains(bar + "\n", play.Screen);
            play.Do("hard");
            // Leaving hard mode returns to the same normal level, 第6关 (levelIndex 5).
            Assert.Contains("第6关", play.Screen);
        }

        [Fact]
        public void G9_HardModeButtonIsHiddenUpToLevelFive()
        {
            using var play = new Play(("levelIndex", 4));
            play.Game();
            play.Do("start");
            Assert.DoesNotContain("[hard mode]", play.Screen);
            // With the button hidden, Run returns false, so the hard command is refused.
            Assert.False(play.Scene.Run("hard"));
        }

        [Fact]
        public void G10_ShopSellsARandomPipeAndSkinsRebuildTheBoard()
        {
            using var play = new Play(("levelIndex", 3), ("gold", 350), ("huan4", 1));
            play.Game();
            play.Do("start", "shop");
            // 350 gold, with ring 4 owned; the random pipe costs 100.
            Assert.Contains("random pipe costs 100 [affordable]", play.Screen);
            play.Do("buy");
            Assert.Equal(250, PlayerPrefs.GetInt("gold"));
            int bought = PlayerPrefs.GetInt("guanzi");
            // guanzi holds the bought pipe's number from 1 to 11, and the numbered key marks it
            // owned.
            Assert.InRange(bought, 1, 11);
            Assert.Equal(1, PlayerPrefs.GetInt("guanzi" + bought));
            // After one purchase the price doubles to 200.
            Assert.Contains("random pipe costs 200", play.Screen);
            Assert.True(play.G.Pipes[bought].nowSelect.activeSelf);

            // Pipe 0 and ring 4 are chosen and saved, and the shop page turns right.
            play.Do("pipe 0", "ring 4", "page right");
            Assert.Equal(0, PlayerPrefs.GetInt("guanzi"));
            Assert.Equal(4, PlayerPrefs.GetInt("huan"));
            Assert.Contains("SHOP page right", play.Screen);
            // Choosing a ring rebuilds every point with that ring's sprite.
            Assert.All(play.G.Points, p => Assert.Equal("tou4", p.touRenders[0].sprite.name));
            // Ring 5 is not owned, so choosing it is refused.
            Assert.False(play.Scene.Run("ring 5"));
        }

        [Fact]
        public void G10_BuyingWithoutEnoughGoldOrWithEveryPipeOwnedChangesNothing()
        {
            using var play = new Play(("levelIndex", 3), ("gold", 150), ("guanzi2", 1));
            play.Game();
            play.Do("start", "shop");
            Assert.DoesNotContain("[affordable]", play.Screen);
            play.Do("buy");
            // Without enough gold, buy spends nothing and no further pipe is owned.
            Assert.Equal(150, PlayerPrefs.GetInt("gold"));
            Assert.Equal(0, Enumerable.Range(1, 11).Count(i => i != 2 && PlayerPrefs.GetInt("guanzi" + i) == 1));

            foreach (int i in Enumerable.Range(1, 11)) PlayerPrefs.SetInt("guanzi" + i, 1);
            PlayerPrefs.SetInt("gold", 5000);
            play.Game();
            play.Do("start", "shop", "buy");
            // With all eleven pipes owned there is nothing to sell, so even 5000 gold stays
            // untouched.
            Assert.Equal(5000, PlayerPrefs.GetInt("gold"));
        }

        [Fact]
        public void G11_MusicIsSwitchedOffAcrossRestartsAndChangesTrack()
        {
            using var play = new Play();
            play.Game();
            play.Do("music", "track");
            Assert.Contains("music musicOff", play.Screen);
            Assert.Equal("music1", play.G.Music.GetComponent<AudioSource>().clip.name);
            play.Game();
            // The rebuilt scene keeps the music off and the source muted.
            Assert.Contains("music musicOff", play.Screen);
            Assert.True(play.G.Music.GetComponent<AudioSource>().mute);
        }

        [Fact]
        public void G12_NextAndPreviousLevelButtons()
        {
            using var play = new Play();
            play.Game();
            play.Do("start", "next");
            Assert.Contains("第2关", play.Screen);
            play.Do("prev");
            Assert.Contains("第1关", play.Screen);
            // Going back from the first level wraps to the last of the six, 第6关, and next wraps
            // forward to 第1关.
            play.Do("prev");
            Assert.Contains("第6关", play.Screen);
            play.Do("next");
            Assert.Contains("第1关", play.Screen);
            // The wrap also stores levelIndex 0.
            Assert.Equal(0, PlayerPrefs.GetInt("levelIndex"));
        }

        [Fact]
        public void G13_ArrowsAndSwipeScrollABarOfMoreThanEight()
        {
            using var play = new Play(("levelIndex", 5));
            play.Game();
            play.Do("start");
            // Level index 5 has more than eight pickers, so a right arrow shows, but no left one
            // at the start.
            Assert.Contains("[>]", play.Screen);
            Assert.DoesNotContain("[<]", play.Screen);
            play.Do("scroll right");
            // Each page moves the bar 245: from the start at 104 (as in the test below), 104 - 245
            // = -141.
            Assert.Equal(-141f, play.G.Bar.rect.offsetMin.x);
            Assert.Contains("[<] [>]", play.Screen);
            play.Do("swipe -60");
            // A swipe of -60 turns one more page: -141 - 245 = -386.
            Assert.Equal(-386f, play.G.Bar.rect.offsetMin.x);
            play.Do("scroll left");
            Assert.Equal(-141f, play.G.Bar.rect.offsetMin.x);

            play.G.Bar.clickChange(-1);
            play.G.Bar.gameObject.SetActive(false);
            play.G.Bar.gameObject.SetActive(true);
            play.Do("scroll right");
            // After clickChange(-1) and the bar being turned off and on, one scroll right must
            // again end at -386.
            Assert.Equal(-386f, play.G.Bar.rect.offsetMin.x);
        }

        [Fact]
        public void G13_NoArrowsForEightPickersOrFewer()
        {
            using var play = new Play(("levelIndex", 2));
            play.Game();
            play.Do("start", "swipe -60");
            Assert.DoesNotContain("[>]", play.Screen);
            // With eight pickers or fewer a swipe does nothing and the bar stays at its start
            // offset of 104.
            Assert.Equal(104f, play.G.Bar.rect.offsetMin.x);
        }

        [Fact]
        public void G14_AnalyticsEventsReachTheUmengStandIn()
        {
            using var play = new Play();
            play.Game();
            play.Do("start");
            play.Solve();
            string log = play.Log.ToString();
            // Levels show up zero-based in the events: the first level is logged as 0.
            Assert.Contains("[Umeng] Start ", log);
            Assert.Contains("[Umeng] ProfileSignIn ", log);
            Assert.Contains("[Umeng] StartLevel 0", log);
            Assert.Contains("[Umeng] FinishLevel 0", log);
            Assert.Contains("[Umeng] Event 10101 {coinCount=", log);
            Assert.Contains("[Umeng] Bonus ", log);
        }

        [Fact]
        public void G16_RewardedAdGivesATipWhenNoneAreLeft()
        {
            using var play = new Play(("levelIndex", 1), ("tipCount", 0));
            play.Game();
            play.Do("start");
            // With no tips left the button offers an ad.
            Assert.Contains("tips 0 (ad)", play.Screen);
            play.Do("tip");
            // The rewarded video pays for the tip, logs event 10901 and then shows the tip.
            Assert.Contains("[Ad] rewarded video shown", play.Log.ToString());
            Assert.Contains("[Umeng] Event 10901 1", play.Log.ToString());
            Assert.Contains("tip: point ", play.Screen);
        }

        [Fact]
        public void G16_FullScreenAdAfterALevelOnlyAfterSevenMinutes()
        {
            using var play = new Play(("levelIndex", 1));
            play.Game();
            play.Do("start");
            play.Solve();
            // The first level ends well inside seven minutes, so no full-screen ad.
            Assert.DoesNotContain("[Ad] full-screen video shown", play.Log.ToString());
            play.Do("continue", "wait 420");
            // The 420-second wait adds to the time already run, passing the seven-minute gate
            // checked in AdsTimeTests, so the next completion shows the ad.
            play.Solve();
            Assert.Contains("[Ad] full-screen video shown", play.Log.ToString());
        }

        [Fact]
        public void G17_EffectsSoundsLightsTwinklesSpinsAndTipPicture()
        {
            // Pipe skin 6 is chosen, and the sounds, the picture, the light, the stars and the
            // glow are checked through their lines on Screen.
            using var play = new Play(("guanzi", 6));
            play.Game();
            play.Do("start", "drag 1 002", "tip");
            string first = play.Screen;
            Assert.Contains("sound nextLevel", first);
            Assert.Contains("picture made", first);
            play.Do("drag 1 001");
            string screen = play.Screen;
            Assert.Contains("sound endDrag", screen);
            Assert.Contains("light run", screen);
            Assert.Contains("stars twinkling", screen);
            Assert.Contains("glow spinning", screen);
        }
    }
}
