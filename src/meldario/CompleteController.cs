/*
 * Runs the level-complete sequence. LevelComplete plays an expanding fade effect, awards 10–20
 * gold, and raises a chest progress value stored in PlayerPrefs under "chest". It then slides
 * three panels in and counts the numbers up. When progress reaches 100, the continue button is
 * replaced by open and skip choices for the chest. OpenBaoxiangAds and NoOpen grant rewards, take
 * 100 off the chest value, and reach NextLevel through coroutines. Next slides the panels out,
 * calls controller.ResetData, and brings the game UI back. Every slide returns to positions
 * captured in Start, so Start must run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace meldario
{
public class CompleteController : MonoBehaviour
{
    public GameManager manager;
    public YoumengController youmeng;
    public GameController controller;
    public GameObject continueUIObj;
    public RectTransform GameUi, GameButton,tujianUI;
    public RectTransform completeUiRect, sliderRect, goldRect;
    public Ads ads;
    public AdsTimeController adsTimeController;
    public Animator animator,kaibaoxiang;
    public Transform baoxiangImages;
    public Transform kuodaImage;
    public SpriteRenderer kuodaSpriteRender;
    public GameObject mask;
    public List<Sprite> huans;
    public Image daojuImage;

    public Image goldImage;
    public List<Text> goldTexts;
    public Image kaibaoxiangImg;
    public Image fangqibaoxiangImg;
    public GameObject baoxiangBack;
    public GameObject openBaoxiang, particleGetGold, GoldImage,itemImage,effects_huode,continueButton;    
    public RectTransform jiangpin;
    public Text getGoldText;

    public Slider chestSlider;
    public Text chestText, goldText;
    public Image chesetBackGround1, chesetBackGround2, chesetImage, chesetFillImage;

    public AudioSourceController audioSourceController;
    public AudioClip gameClear,openBoxiangAudio;

    /// <summary>
    /// Rest positions recorded in Start. Every slide offsets from these by ±840 and ends by
    /// snapping back to them.
    /// </summary>
    private Vector3 inLocalPos, outLocalPos,localComplete,localSlider,localGold;
    public Image continueImage;
    void Start()
    {
        // GameUi slides between its own starting position and this position taken from tujianUI.
        inLocalPos = tujianUI.localPosition;
        outLocalPos = GameUi.localPosition;
        localComplete = completeUiRect.localPosition;
        localSlider = sliderRect.localPosition;
        localGold = goldRect.localPosition;
    }

    /// <summary>
    /// 游戏完成接口
    /// </summary>
    public void LevelComplete()
    {
        StartCoroutine(GameComplete());
    }

    /// <summary>
    /// 游戏完成协程
    /// </summary>
    /// <returns></returns>
    IEnumerator GameComplete()
    {
        // These resets are needed because the coroutine reruns every level, and earlier runs leave
        // panels hidden or shown.
        GoldImage.transform.localPosition = Vector3.zero;

        continueButton.SetActive(true);
        openBaoxiang.SetActive(false);
        GoldImage.SetActive(false);
        effects_huode.SetActive(false);
        mask.SetActive(true);
        baoxiangBack.SetActive(false);
        continueUIObj.GetComponent<Image>().raycastTarget = true;

        // The effect grows from scale 10 to 16. t advances by fixedDeltaTime per fixed step, so
        // the loop lasts about one second; with a step of 0.02 it takes about 50 iterations.
        kuodaImage.localScale = new Vector3(10, 10, 10);

        yield return new WaitForSeconds(0.5f);
        
        kuodaImage.gameObject.SetActive(true);
        float t = 0;
        audioSourceController.playAudio(gameClear);
        while (t < 1)
        {
            kuodaImage.localScale = Vector3.Slerp(new Vector3(10, 10, 10), new Vector3(16, 16, 16), t);
            // Only the alpha changes here, fading from 1 to 0 as the effect grows.
            kuodaSpriteRender.color = Color.Lerp(new Color(255, 255, 255, 1), new Color(255, 255, 255, 0), t);
            t += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        kuodaImage.gameObject.SetActive(false);

        //设置宝箱界面最原始状态
        goldImage.color = Color.white;
        // Alpha is restored to 1 because the chest-full branch below fades these elements to 0 on
        // earlier runs.
        for (int i = 0; i < goldTexts.Count; i++)
        {
            goldTexts[i].color = new Color(goldTexts[i].color.r, goldTexts[i].color.g, goldTexts[i].color.b, 1);
        }
        fangqibaoxiangImg.gameObject.SetActive(false);
        kaibaoxiangImg.gameObject.SetActive(false);
        chestText.color = new Color(chestText.color.r,chestText.color.g,chestText.color.b,1);
        chesetBackGround1.color = new Color(chesetBackGround1.color.r, chesetBackGround1.color.g, chesetBackGround1.color.b, 1);
        chesetBackGround2.color = new Color(chesetBackGround2.color.r, chesetBackGround2.color.g, chesetBackGround2.color.b, 1);
        chesetImage.color = new Color(chesetImage.color.r, chesetImage.color.g, chesetImage.color.b, 1);
        chesetFillImage.color = new Color(chesetFillImage.color.r, chesetFillImage.color.g, chesetFillImage.color.b, 1);
        

        animator.Play("default");
        kaibaoxiang.Play("default");
        baoxiangImages.gameObject.SetActive(false);

        // Levels up to index 5 add a fixed 20. Later levels add Random.Range(10, 21); the int
        // overload excludes the upper bound, so the gain is 10–20. Example: a stored 85 plus 20
        // gives 105.
        int chest = PlayerPrefs.GetInt("chest", 0);
        int startChest = chest;
        if (PlayerPrefs.GetInt("levelIndex") <= 5)
        {
            chest += 20;
        }
        else
        {
            chest += Random.Range(10, 21);
        }

        // Continuing the example, 105 is clamped to 100. The continue button hides and the chest
        // backdrop shows, so the player must choose to open or skip the chest.
        if (chest >= 100)
        {
            chest = 100;           
            baoxiangBack.SetActive(true);
            continueButton.SetActive(false);
        }
        PlayerPrefs.SetInt("chest", chest);
        // The gold is credited at once. The counter animation further down only shows it.
        int getGold = Random.Range(10, 21);
        manager.GetGold(getGold);
        youmeng.Bonus(getGold);
        youmeng.CoinGain(getGold,1);
        continueUIObj.SetActive(true);
        chestSlider.value = startChest;
        chestText.text = startChest.ToString();
        goldText.text = "0";
        continueImage.raycastTarget = false;

        // These ±840 offsets put the panels off-screen horizontally before the three slide-in
        // loops run.
        completeUiRect.localPosition = localComplete + new Vector3(840, 0, 0);
        sliderRect.localPosition = localSlider + new Vector3(-840, 0, 0);
        goldRect.localPosition = localGold + new Vector3(840, 0, 0);

        t = 0;
        // Multiplying t by 4 maps 0–0.25 s onto 0–1. The loop exits before reaching 1, so the line
        // after it snaps the panel exactly into place.
        while (t < 0.25f)
        {
            completeUiRect.localPosition = Vector3.Lerp(localComplete + new Vector3(840, 0, 0), localComplete, t*4);
            GameUi.localPosition = Vector3.Lerp(outLocalPos, inLocalPos, t*4);
            GameButton.localPosition = Vector3.Lerp(new Vector3(0, 60, 90), new Vector3(0, -413, 90), t*4);
            t += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        completeUiRect.localPosition = localComplete;

        t = 0;
        while (t < 0.25f)
        {            
            sliderRect.localPosition = Vector3.Lerp(localSlider + new Vector3(-840, 0, 0), localSlider, t*4);
            t += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        sliderRect.localPosition = localSlider;

        t = 0;
        while (t < 0.25f)
        {
            goldRect.localPosition = Vector3.Lerp(localGold + new Vector3(840, 0, 0), localGold, t*4);
            t += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        goldRect.localPosition = localGold;

        t = 0;
        while (t < 1)
        {
            // The one-second count-up truncates with an int cast. From 85 to 100 at t = 0.5, the
            // text shows 92%.
            chestSlider.value = Mathf.Lerp(startChest, chest, t);
            chestText.text = ((int)Mathf.Lerp(startChest, chest, t)).ToString()+"%";
            goldText.text = ((int)Mathf.Lerp(0, getGold, t)).ToString();
            t += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

      
        t = 0;
        // Full chest: the progress and gold displays fade out over 0.5 s (2·t) while the open
        // button fades in. Raycasts on continueUIObj are turned off so only the choice buttons
        // respond.
        if (chest >= 100)
        {
            animator.Play("open");
            openBaoxiang.SetActive(true);
            continueUIObj.GetComponent<Image>().raycastTarget = false;
            kaibaoxiangImg.gameObject.SetActive(true);
            fangqibaoxiangImg.gameObject.SetActive(true);

            Color chestTextColor = chestText.color;
            Color chestTextColorEnd = new Color(chestText.color.r, chestText.color.g, chestText.color.b, 0);
            Color chestBackGround1Color = chesetBackGround1.color;
            Color chestBackGround1ColorEnd = new Color(chesetBackGround1.color.r, chesetBackGround1.color.g, chesetBackGround1.color.b, 0);
            Color chestBackGround2Color = chesetBackGround2.color;
            Color chestBackGround2ColorEnd = new Color(chesetBackGround2.color.r, chesetBackGround2.color.g, chesetBackGround2.color.b, 0);
            Color chestImageColor = chesetImage.color;
            Color chestImageColorEnd = new Color(chesetImage.color.r, chesetImage.color.g, chesetImage.color.b, 0);
            Color chestFillImageColor = chesetFillImage.color;
            Color chestFillImageColorEnd = new Color(chesetFillImage.color.r, chesetFillImage.color.g, chesetFillImage.color.b, 0);

            Color goldImageColor = Color.white;
            Color goldImageColorEnd = new Color(1, 1, 1, 0);
            // All gold texts fade from the color of the first entry, so goldTexts must not be
            // empty.
            Color goldTextColor = goldTexts[0].color;
            Color goldTextColorEnd = new Color(goldTexts[0].color.r, goldTexts[0].color.g, goldTexts[0].color.b, 0);

            while (t < 0.5f)
            {
                //渐变关闭

                chestText.color = Color.Lerp(chestTextColor, chestTextColorEnd, 2*t);
                chesetBackGround1.color = Color.Lerp(chestBackGround1Color, chestBackGround1ColorEnd, 2 * t);
                chesetBackGround2.color = Color.Lerp(chestBackGround2Color, chestBackGround2ColorEnd, 2 * t);
                chesetImage.color = Color.Lerp(chestImageColor, chestImageColorEnd, 2 * t);
                chesetFillImage.color = Color.Lerp(chestFillImageColor, chestFillImageColorEnd, 2 * t);

                goldImage.color = Color.Lerp(goldImageColor, goldImageColorEnd, 2 * t);
                foreach (var item in goldTexts)
                {
                    item.color = Color.Lerp(goldTextColor, goldTextColorEnd, 2 * t);
                }

                //显示宝箱界面
                kaibaoxiangImg.color = Color.Lerp(goldImageColorEnd, goldImageColor, 2 * t);
                t += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
        }
        else
        {
            // Below 100, the continue image becomes clickable. A full-screen ad shows only when
            // adsTimeController allows it.
            continueImage.raycastTarget = true;            
            if (adsTimeController.CanPlayAds()) 
            {
                ads.ShowExpressFullScreenVideoAd();
            }
        }
        // Final values are set directly, because the count-up loop stops short of t = 1.
        chestSlider.value = chest;
        chestText.text = chest.ToString()+"%";
        goldText.text = getGold.ToString();
        // The gold image and effects appear 1.5 s later, and the mask is hidden only at that
        // point.
        yield return new WaitForSeconds(1.5f);
        GoldImage.SetActive(true);
        effects_huode.SetActive(true);
        mask.SetActive(false);
    }

    public void NextLevel()
    {
        StartCoroutine(Next());

    }

    IEnumerator Next()
    {
        #region 1-5关
        // Next reads levelIndex after xiayiguan or shangyiguan have stored the new value. At index
        // 5, GameUi stays hidden for the whole transition and is re-shown at the end.
        int indexFlg = PlayerPrefs.GetInt("levelIndex", 0);
        if (indexFlg == 5)
        {
            //隐藏信息UI
            GameUi.gameObject.SetActive(false);
        }
        #endregion

        openBaoxiang.SetActive(false);
        //弹出信息UI
        float t = 0;
        while (t <0.25f)
        {
            // All three panels leave to the left (−840) over 0.25 s, whichever side they entered
            // from.
            completeUiRect.localPosition = Vector3.Lerp(localComplete, localComplete + new Vector3(-840, 0, 0), t * 4);
            sliderRect.localPosition = Vector3.Lerp(localSlider, localSlider + new Vector3(-840, 0, 0), t * 4);
            goldRect.localPosition = Vector3.Lerp(localGold, localGold + new Vector3(-840, 0, 0), t * 4);
            t += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        continueUIObj.SetActive(false);

        // Game data is reset only once the result panels are off-screen and continueUIObj is
        // hidden, and before GameUi slides back.
        controller.ResetData();

        t = 0;
        while (t < 0.5f)
        {
            // This reverses the entry slide over 0.5 s (t·2).
            GameUi.localPosition = Vector3.Lerp(inLocalPos, outLocalPos, t * 2);
            GameButton.localPosition = Vector3.Lerp(new Vector3(0, -413, 90), new Vector3(0,60,90), t * 2);
            t += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        GameUi.localPosition = outLocalPos;
        GameButton.localPosition = new Vector3(0,10,90);

        #region 1-5关
        if (indexFlg == 5)
        {
            GameUi.gameObject.SetActive(true);
        }
        #endregion
    }

    public void OpenBaoxiang()
    {
        // Returns without doing anything unless the stored chest value has reached 100.
        if (PlayerPrefs.GetInt("chest", 0) < 100)
        {
            return;
        }
        ads.UserChoseToWatchAd(3);
        
    }

    /// <summary>
    /// 观看宝箱广告
    /// </summary>
    public void OpenBaoxiangAds()
    {
        kaibaoxiangImg.gameObject.SetActive(false);
        fangqibaoxiangImg.gameObject.SetActive(false);
        // Collects the ids 1–11 whose "huan" + id flag is still 0.
        List<int> huanIds = new List<int>();
        for (int i = 1; i < 12; i++)
        {
            if (PlayerPrefs.GetInt("huan" + i, 0) == 0)
            {
                huanIds.Add(i);
            }
        }
        int chest = PlayerPrefs.GetInt("chest", 0);
        // When every flag is set, the chest gives 200 gold instead, shown on the first grandchild
        // of baoxiangImages. GetGoldAndItemIEnum still runs in both branches and adds a further 50
        // gold.
        if (huanIds.Count == 0)
        {
            animator.Play("open");
            kaibaoxiang.Play("kaibaoxiang");
            baoxiangImages.gameObject.SetActive(true);
            int getGold = 200;
            baoxiangImages.GetChild(0).GetChild(0).GetComponent<Text>().text = getGold.ToString();
            manager.GetGold(getGold);
        }
        else
        {
            // Picks a uniform random position among the candidates; the foreach counts up to it.
            // Example: candidates {2, 5, 9} and index 1 give id 5, so "huan5" is set to 1. Because
            // huans is indexed by id, it needs at least 12 entries.
            int index = Random.Range(0, huanIds.Count);
            int flg = 0;
            foreach (int id in huanIds)
            {
                if (flg == index)
                {
                    //玩家中奖
                    PlayerPrefs.SetInt("huan" + id, 1);
                    StartCoroutine(GetHuanImage());
                    daojuImage.sprite = huans[id];                    
                    animator.Play("open");
                    break;
                }
                flg++;
            }
        }

        //设置宝箱状态UI
        StartCoroutine(setBaoxiangUi(chest));

        //获取金币
        StartCoroutine(GetGoldAndItemIEnum());

        // Re-enables raycasts on continueUIObj, which GameComplete turned off while the open and
        // skip choices were showing.
        continueUIObj.GetComponent<Image>().raycastTarget = true;
    }

    IEnumerator GetHuanImage()
    {
        // openBaoxiang is shown 1.5 s after the item is picked.
        yield return new WaitForSeconds(1.5f);
        openBaoxiang.SetActive(true);
    }

    /// <summary>
    /// 未观看宝箱广告，只获取金币
    /// </summary>
    public void NoOpen()
    {
        // Both coroutines start together. The chest value is read here, before setBaoxiangUi
        // subtracts 100 from it.
        StartCoroutine(OnlyGetGoldIEnum());
        StartCoroutine(setBaoxiangUi(PlayerPrefs.GetInt("chest", 0)));
    }

    IEnumerator setBaoxiangUi(int chest)
    {
        // The reduced value is saved at once and the slider then animates down over about one
        // second. Since GameComplete clamps at 100, this normally goes from 100 to 0.
        int startChest = chest;
        chest -= 100;
        PlayerPrefs.SetInt("chest", chest);
        float t = 0;
        while (t < 1)
        {
            chestSlider.value = Mathf.Lerp(startChest, chest, t);
            chestText.text = ((int)chestSlider.value).ToString() + "%";
            t += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
    }

    public void xiayiguan()
    {
        // Moves forward with wrap-around, building a new LevelData and calling ReadJson on every
        // call. With 30 levels, index 29 becomes 30, which is over 29, so it wraps to 0.
        int levelIndex = PlayerPrefs.GetInt("levelIndex",0);
        levelIndex = levelIndex + 1;
        if (levelIndex > new LevelData().ReadJson().Count - 1)
        {
            levelIndex = 0;
        }
        PlayerPrefs.SetInt("levelIndex", levelIndex);
        NextLevel();
    }

    public void shangyiguan()
    {
        // Moves back with wrap-around: index 0 becomes −1, which wraps to the last level, count −
        // 1.
        int levelIndex = PlayerPrefs.GetInt("levelIndex", 0);
        levelIndex = levelIndex - 1;
        if (levelIndex < 0)
        {
            levelIndex = new LevelData().ReadJson().Count - 1;
        }
        PlayerPrefs.SetInt("levelIndex", levelIndex);
        NextLevel();
    }


    /// <summary>
    /// 只获取金币
    /// </summary>
    /// <returns></returns>
    IEnumerator OnlyGetGoldIEnum()
    {
        // This 50 gold is separate from the 10–20 given in GameComplete. The particle is tilted
        // 15° here, and GetGoldAndItemIEnum resets that tilt.
        mask.SetActive(true);
        
        GoldImage.transform.localPosition = Vector3.zero;
        GoldImage.SetActive(true);
        particleGetGold.transform.localRotation = Quaternion.Euler(0,0,15);
        particleGetGold.SetActive(true);
        manager.GetGold(50);
        youmeng.Bonus(50);

        Image goldImageFlg = GoldImage.GetComponent<Image>();
        float t = 0;
        // The gold image fades over about one second, followed by a 0.3 s pause.
        while (t < 1)
        {
            goldImageFlg.color = Color.Lerp(Color.white, new Color(1,1,1,0), t);
            t += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForSeconds(0.3f);

        // NextLevel only starts a coroutine and returns, so the mask and particles are cleared
        // while the panels are still sliding out.
        NextLevel();

        mask.SetActive(false);
        
        particleGetGold.SetActive(false);
        goldImageFlg.color = Color.white;

    }

    /// <summary>
    /// 获取金币和道具
    /// </summary>
    /// <returns></returns>
    IEnumerator GetGoldAndItemIEnum()
    {
        mask.SetActive(true);
        itemImage.SetActive(true);
        GoldImage.SetActive(true);

        // The item and the gold sit side by side, at x = +247 and x = −247.
        itemImage.transform.localPosition = new Vector3(247, 0, 0);
        itemImage.transform.parent.GetComponent<Animator>().Play("getItem");

        GoldImage.transform.localPosition = new Vector3(-247, 0, 0);
        particleGetGold.transform.localRotation = Quaternion.identity;
        particleGetGold.SetActive(true);
        manager.GetGold(50);
        youmeng.Bonus(50);

        Image goldImageFlg = GoldImage.GetComponent<Image>();
        float t = 0;
        // jiangpin moves from its current position toward GameUi's local position over about one
        // second, after a 0.5 s delay.
        Vector3 startPos = jiangpin.localPosition;
        yield return new WaitForSeconds(0.5f);
        while (t < 1)
        {
            jiangpin.localPosition = Vector3.Lerp(startPos, GameUi.localPosition, t);
            goldImageFlg.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), t);

            getGoldText.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), t);
            t += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForSeconds(1f);

        NextLevel();

        mask.SetActive(false);

        particleGetGold.SetActive(false);
        itemImage.SetActive(false);

        // Colors are restored to white so the next reward sequence starts fully visible.
        goldImageFlg.color = Color.white;
        getGoldText.color = Color.white;
    }
}
}
