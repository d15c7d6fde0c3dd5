/*
 * Drives the title screen: it shows one of two characters at random, fills a speech label with a
 * greeting chosen by the current hour, and starts the background music. The how-to panel opens and
 * closes behind a white flash. A button sets fade_flg for the wanted state and is_fade_flg as a
 * lock. FadeOut brightens a full-screen white texture drawn in OnGUI and switches the panel while
 * the screen is white, then FadeIn clears it and releases the lock. The start button fades to the
 * next scene, and the end button quits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;//UI使うために必要

public class Title : MonoBehaviour
{
    public Sounds sounds;
    public GameObject fade_obj;//フェードのオブジェクト
    public string next_scene_name;//次のシーン名
    public float scene_time;//シーン移動の時間

    public GameObject how_panel;//遊びかたパネル

    Texture2D fadeTexture; //フェード用テクスチャ
    Color nowColor; //テクスチャの色
    Color toColor; //何色へ移行するか
    Color fromColor;//何色から移行するのか
    float currentTime;//経過時間
    /// <summary>
    /// Length of each half of the panel flash, used by both FadeOut and FadeIn.
    /// </summary>
    public float FadeTime = 1f;//1秒かけて

    bool fade_flg;//パネルのフェードインアウトのtrueはin,falseはout
    bool is_fade_flg;//フェードをしているかどうか

    public Image komati;
    public Image danngorou;

    public Text talk;

    void Start()
    {
        how_panel.SetActive(false);

        //FadeOut用。
        fadeTexture = new Texture2D(1, 1, TextureFormat.RGB24, false);
        // A 1x1 white texture is enough, because OnGUI stretches it over the whole screen and
        // GUI.color tints it.
        fadeTexture.SetPixel(0, 0, Color.white);
        fadeTexture.Apply();
        nowColor = Color.white;
        // Alpha 0 keeps the overlay invisible until the first flash.
        nowColor.a = 0f;

        // Range(0, 2) returns 0 or 1, so each character is hidden half the time.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            komati.enabled = false;
        }
        else
        {
            danngorou.enabled = false;
        }

        //今日は何の日か。
        // 現在の日時情報を取得
        System.DateTime dt = System.DateTime.Now;

        // 曜日を取得
        string day_text;
        // The name comes from the current culture, so only English names match a branch; otherwise
        // the formatted text, with its parentheses, is kept.
        day_text = dt.ToString("(dddd)");
        if (day_text == "(Monday)")
        {
            day_text = "月曜日";
        }
        else if (day_text == "(Tuesday)")
        {
            day_text = "火曜日";
        }
        else if (day_text == "(Wednesday)")
        {
            day_text = "水曜日";
        }
        else if (day_text == "(Thursday)")
        {
            day_text = "木曜日";
        }
        else if (day_text == "(Friday)")
        {
            day_text = "金曜日";

        }
        else if (day_text == "(Saturday)")
        {
            day_text = "土曜日";

        }
        else if (day_text == "(Sunday)")
        {
            day_text = "日曜日";

        }

        int hour;
        hour = dt.Hour;

        //時間によってランダムでしゃべる言葉を変える。
        if (hour >= 4 && hour < 10)
        {
            // Between 4:00 and 9:59 one of seven messages is picked; Range(0, 7) yields 0 to 6.
            int num = UnityEngine.Random.Range(0, 7);
            if (num == 0)
            {
                // The format copies 月, 日 and の literally, so 5 March gives 03月05日の followed by the
                // weekday.
                talk.text = "おはよう、今日は" + dt.ToString("MM月dd日の") + day_text + "だよ！";
            }
            else if (num == 1)
            {
                talk.text = "おっはよー、今日もパズル日和だね！";
            }
            else if (num == 2)
            {
                talk.text = "おはよぉ～！　まだ少し眠いよ～・・・";
            }
            else if (num == 3)
            {
                talk.text = "おはようございまーす";
            }
            else if (num == 4)
            {
                talk.text = "朝ごはんちゃんと食べた？";
            }
            else if (num == 5)
            {
                talk.text = "おはよう、いいお天気かな？";
            }
            else if (num == 6)
            {
                talk.text = "今日も一日頑張ろう！";
            }
        }
        else if (hour >= 10 && hour < 17)
        {
            int num = UnityEngine.Random.Range(0, 5);
            if (num == 0)
            {
                talk.text = "こんにちは、今日は" + dt.ToString("MM月dd日の") + day_text + "だよ！";
            }
            else if (num == 1)
            {
                talk.text = "こんにちはー、おなかすいたー";
            }
            else if (num == 2)
            {
                talk.text = "ようこそ！今日もパズルするよね？";
            }
            else if (num == 3)
            {
                talk.text = "昼寝は気持ちいいよね！！";
            }
            else if (num == 4)
            {
                talk.text = "お昼ごはんは何を食べたの？";
            }
        }
        else if (hour >= 17 && hour < 24)
        {
            int num = UnityEngine.Random.Range(0, 5);
            if (num == 0)
            {
                talk.text = "こんばんは今日は" + dt.ToString("MM月dd日の") + day_text + "だよ！";
            }
            else if (num == 1)
            {
                talk.text = "こんばんは、もう夜だね…";
            }
            else if (num == 2)
            {
                talk.text = "晩御飯はもう食べた？";
            }
            else if (num == 3)
            {
                talk.text = "なんだか眠くなってきちゃった…";
            }
            else if (num == 4)
            {
                talk.text = "明日はなにしようかな～？";
            }

        }
        else if (hour >= 0 && hour < 4)
        {
            // From midnight to 3:59 only sleepy lines are used, none of them with the date.
            int num = UnityEngine.Random.Range(0, 3);
            if (num == 0)
            {
                talk.text = "うにゃ・・・おやすみ・・・";
            }
            else if (num == 1)
            {
                talk.text = "眠いよぉ～・・・";
            }
            else if (num == 2)
            {
                talk.text = "おやすみぃ～・・・";

            }
        }
        sounds.OnBGM();
    }

    void Update()
    {
    }

    /***********************************************************************/

    private void FadeScene()
    {
        sounds.OffBGM();
        GameObject fade = Instantiate(fade_obj);
        fade.GetComponent<FadeController>().nextScene = next_scene_name;
        fade.GetComponent<FadeController>().FadeTime = scene_time;
    }

    //次のシーンへ
    public void StartButton()
    {
        sounds.OnSE(0);
        FadeScene();
    }

    //ゲームを終了する
    public void EndButton()
    {
        sounds.OnSE(0);
        Application.Quit();//ゲームを終了する処理
    }

    //遊び方ボタン
    public void HowButtonClick()
    {
        // The lock ignores clicks while a flash runs, so a second press cannot start overlapping
        // coroutines.
        if (!is_fade_flg)
        {
            sounds.OnSE(0);
            fade_flg = true;
            is_fade_flg = true;
            StartCoroutine(FadeOut());
        }
    }

    //遊び方の戻るボタン
    public void CloseHowButton()
    {
        if (!is_fade_flg)
        {
            sounds.OnSE(0);
            fade_flg = false;
            is_fade_flg = true;
            StartCoroutine(FadeOut());
        }
    }

    //Fadeに使用
    private void OnGUI()
    {
        // Runs for every GUI event and draws the overlay even at alpha 0; nowColor is the only
        // thing the coroutines change.
        GUI.color = nowColor;
        GUI.DrawTexture(Rect.MinMaxRect(0, 0, Screen.width, Screen.height), fadeTexture);
    }

    //フェードアウト処理
    IEnumerator FadeOut()
    {
        // The lerp runs from transparent to opaque white; currentTime / FadeTime passes 1 on the
        // last frame and Color.Lerp clamps it, so the screen ends fully white.
        nowColor.a = 1;
        fromColor = Color.white;
        toColor = fromColor;
        fromColor.a = 0;
        currentTime = 0f;
        while (currentTime <= FadeTime)
        {
            currentTime += Time.deltaTime;
            nowColor = Color.Lerp(fromColor, toColor, currentTime / FadeTime);
            yield return null;
        }
        // The panel switches only while the screen is fully covered, which hides the change.
        if (fade_flg)
        {
            how_panel.SetActive(true);
        }
        else
        {
            how_panel.SetActive(false);
        }
        StartCoroutine(FadeIn());
    }

    //フェードイン処理
    IEnumerator FadeIn()
    {
        fromColor = Color.white;
        toColor = fromColor;
        toColor.a = 0;
        // Counting down fades the overlay from opaque back to transparent; with FadeTime 1 the
        // alpha is about 0.5 after half a second.
        currentTime = FadeTime;
        while (currentTime >= 0)
        {
            currentTime -= Time.deltaTime;
            nowColor = Color.Lerp(toColor, fromColor, currentTime / FadeTime);
            yield return null;
        }

        // Releasing the lock only after FadeIn finishes keeps the how-to buttons inactive for the
        // whole flash.
        is_fade_flg = false;
    }
    /***********************************************************************/
}
