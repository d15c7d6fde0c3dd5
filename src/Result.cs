/*
 * Shows the clear screen for one stage: it reads the chosen stage number from PlayerPrefs,
 * displays that stage's picture and a random line from one of two characters, and reports the
 * finish time stored for the stage. The same stage number drives three lookups: the picture index
 * (stage minus one), the dialogue case and the zero-padded time keys. All three therefore need a
 * 1-based stage. A time faster than the saved best, or any time when no best exists yet, is saved
 * back and shown in red. Both buttons fade the music out and hand a scene name to a newly
 * instantiated fade object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;//UI

public class Result : MonoBehaviour
{
    /// <summary>
    /// Shared audio player; Start begins its background music, and each button plays sound effect 0
    /// before leaving.
    /// </summary>
    public Sounds sounds;
    public GameObject fade_obj;//フェードのオブジェクト
    public string next_scene_name;//次のシーン名
    public string retry_name;//リトライのシーン名
    /// <summary>
    /// Copied into the FadeTime of every fade object this script creates.
    /// </summary>
    public float scene_time;//シーン移動の時間

    /// <summary>
    /// The two character portraits; Start disables exactly one of them, so only one character
    /// appears to be speaking.
    /// </summary>
    public Image komati;
    public Image danngorou;

    /// <summary>
    /// Receives the dialogue line chosen for the stage; it is left unchanged when the stage number
    /// is outside 1 to 30.
    /// </summary>
    public Text character;
    /// <summary>
    /// 1-based stage number read from the "Stage" key, which StageSelect.StageButton writes.
    /// </summary>
    private int stage_num;

    /// <summary>
    /// Must carry a Pictures component whose pictures list has an entry for every stage; entry n-1
    /// belongs to stage n.
    /// </summary>
    public GameObject s_obj;
    private Pictures s_stage;
    /// <summary>
    /// Receives the sprite of the finished stage's picture.
    /// </summary>
    public Image s_stage_image;

    /// <summary>
    /// Shows the finish time; its colour turns red when this run sets a new best.
    /// </summary>
    public Text time;//プレイ時間

    void Start()
    {
        sounds.OnBGM();
        // GetInt yields 0 when the key has never been set, so this screen relies on a stage having
        // been chosen first; stage 0 would index picture -1.
        stage_num = PlayerPrefs.GetInt("Stage");
        s_stage = s_obj.GetComponent<Pictures>();
        // Stage 3 uses pictures[2], matching the 0-based numbering of the time keys below.
        s_stage_image.sprite = s_stage.pictures[stage_num - 1].sprite;

        // The int overload of Random.Range excludes its maximum, so this returns 1 or 2 with equal
        // odds and hides one portrait or the other.
        if (UnityEngine.Random.Range(1, 3) == 1)
        {
            komati.enabled = false;
        }
        else
        {
            danngorou.enabled = false;
        }
        

        // Each case picks one of two fixed lines with the same 1-or-2 coin flip; stage numbers
        // with no case keep whatever text the label already had.
        switch (stage_num)
        {
            case 1:
                // The coin is flipped anew on every visit, so returning to this screen for the
                // same stage may show the other line.
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "きれいなアジサイだね。　梅雨は雨がたくさん降るよね。";
                }
                else
                {
                    character.text = "雨が降ったら母さんが迎えに来てくれるかな？♪";
                }
                break;
            case 2:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "モミジが真っ赤できれいだね！";
                }
                else
                {
                    character.text = "この山の上から景色を見てみたいな～。";
                }
                break;
            case 3:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "ねこさんたちが座っているよ。";
                }
                else
                {
                    character.text = "あそこで二匹で何をしているのかな？";
                }
                break;
            case 4:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "つぶらな瞳でどこを見ているんだろう…";
                }
                else
                {
                    character.text = "散歩中に少し休憩。歩きすぎて疲れちゃったのかな？";
                }
                break;
            case 5:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "わぁかわいい。雪玉で作ったうさぎさんだよ！";
                }
                else
                {
                    character.text = "雪が積もったらいろんな遊びができるよ！";
                }
                break;
            case 6:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "秋も深まりモミジの葉っぱ、散っちゃったなぁ";
                }
                else
                {
                    character.text = "赤、オレンジ、黄色、モミジは散ったけど葉っぱはきれいなままだね";
                }
                break;
            case 7:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "すごくふわふわしているねこさんだ。";
                }
                else
                {
                    character.text = "このねこさんを見ているとなんだか眠たくなってくるね。";
                }
                break;
            case 8:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "私もワンちゃんと一緒にお昼寝したいなー";
                }
                else
                {
                    character.text = "こっち見て一緒に寝よーって言ってるみたいだね！";
                }
                break;
            case 9:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "雲がうずまき巻いているよ！すごいね！";
                }
                else
                {
                    character.text = "近くにあるお山は富士山かな？";
                }
                break;
            case 10:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "太陽に向かって咲くひまわり、きれいだね。";
                }
                else
                {
                    character.text = "ひまわりってライオンの顔みたいだね";
                }
                break;
            case 11:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "しましま模様のねこさんがくつろいでいるね。";
                }
                else
                {
                    character.text = "どこか見ているけどなにかあるのかな？";
                }
                break;
            case 12:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "芝生でひなたぼっこ、気持ちよさそう…";
                }
                else
                {
                    character.text = "何を見てるんだろう？誰かいたのかな？";
                }
                break;
            case 13:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "お猿さんが温泉に入っているよ！";
                }
                else
                {
                    character.text = "一緒に温泉に入りたいな～。";
                }
                break;
            case 14:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "富士山の山頂に雪が降り積もっていてまるでプリンみたい";
                }
                else
                {
                    character.text = "ど～こ～か～ら見～て～も、き～れ～い～だ～なぁ～♪";
                }
                break;
            case 15:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "木の枝に小鳥さんが止まっているよ。";
                }
                else
                {
                    character.text = "この木は何の木かな？桜の木？それとも梅の木？";
                }
                break;
            case 16:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "青くてきれいなアジサイだね";
                }
                else
                {
                    character.text = "アジサイ見に行きたいなぁ～";
                }
                break;
            case 17:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "すごく毛がふさふさしているわんちゃんだね。";
                }
                else
                {
                    character.text = "丸くてかわいい！";
                }
                break;
            case 18:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "…よく見ると可愛いね！";
                }
                else
                {
                    character.text = "ねむそう…すこし疲れているのかな？";
                }
                break;
            case 19:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "すっごく大きい観覧車だ！";
                }
                else
                {
                    character.text = "乗ってみたーい！すごく遠くまでみれそう！";
                }
                break;
            case 20:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "これは何の花なのかな？";
                }
                else
                {
                    character.text = "青く輝いてるみたいできれいだなぁ～！";
                }
                break;
            case 21:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "水族館に来たみたいだね。";
                }
                else
                {
                    character.text = "あの大きい魚のお顔が面白いね。";
                }
                break;
            case 22:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "お昼寝、気持ちよさそう";
                }
                else
                {
                    character.text = "これを見てると眠くなってきちゃうね。";
                }
                break;
            case 23:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "ねこさんがおなかを出してゴローンとしているよ。";
                }
                else
                {
                    character.text = "両手が招き猫みたい。";
                }
                break;
            case 24:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "南国のリゾート、行ってみたいなぁ～！";
                }
                else
                {
                    character.text = "海がとてもきれい、こんな海で海水浴したい。";
                }
                break;
            case 25:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "ピンク色の花だけど桜じゃないみたい。";
                }
                else
                {
                    character.text = "きれいなお花だけど何のお花なのかな？";
                }
                break;
            case 26:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "ふかふかな落ち葉の上でおやすみ";
                }
                else
                {
                    character.text = "ぐっすり眠ってるね。";
                }
                break;
            case 27:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "大きいコイがたくさん泳いでいるよ。";
                }
                else
                {
                    character.text = "色が違うけど同じコイなのかな？";
                }
                break;
            case 28:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "プードルがもっと遊んで～っておねだりしてるよ！";
                }
                else
                {
                    character.text = "ボールのおもちゃがお気に入りなのかな？";
                }
                break;
            case 29:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "青くて細長い花と白い花があるね。";
                }
                else
                {
                    character.text = "お花摘みしてみたいな。";
                }
                break;
            case 30:
                if (UnityEngine.Random.Range(1, 3) == 1)
                {
                    character.text = "きれいな木漏れ日…この木の下で休憩したい！";
                }
                else
                {
                    character.text = "見てるだけで涼しくなってくるね！";
                }
                break;
        }

        string timeText;
        int alltime;//総時間

        // Stage 3 reads key "Time0002": D4 pads the 0-based index to four digits, the same form
        // StageSelect builds from its loop index.
        timeText = "Time" + string.Format("{0:D4}", (stage_num - 1));
        alltime = PlayerPrefs.GetInt(timeText);
        // The stored value is total seconds, e.g. 135 gives 2分15秒.
        int minute = alltime / 60;  //合計秒÷60
        int second = alltime % 60;  //合計秒÷60の余り
        // Minutes and seconds are joined without padding, so 65 seconds shows as 1分5秒.
        time.text = "完成時間　" + minute.ToString() + "分" + second.ToString() + "秒";

        //ベストタイム
        string bestTimeText;//時間保存するための
        int bestTime;//総ベストタイム

        // Best times use the same padded index, so stage 3 compares against "BestTime0002".
        bestTimeText = "BestTime" + string.Format("{0:D4}", (stage_num - 1));//Time1～番号なのでNumは-1
        bestTime = PlayerPrefs.GetInt(bestTimeText);

        // A stored best of 0 means no record yet (GetInt's default for a missing key), so the
        // first clear always saves; with best 90, a time of 75 saves 75, while a time of 90 keeps
        // the old record.
        if (alltime < bestTime || bestTime == 0)
        {
            // Red marks the displayed time as a new best.
            time.color = new Color(1f, 0f, 0f);
            PlayerPrefs.SetInt(bestTimeText, alltime);
            // Save writes the record to storage right away rather than only when the application
            // quits.
            PlayerPrefs.Save();
        }
        
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Starts the music fade-out, then creates a fade object and passes it the target scene and
    /// duration; the scene change itself is left to FadeController.
    /// </summary>
    private void FadeScene(string scene_name)
    {
        sounds.OffBGM();
        GameObject fade = Instantiate(fade_obj);
        // Both fields are set in the same frame as Instantiate, before the new object's Start
        // runs.
        fade.GetComponent<FadeController>().nextScene = scene_name;
        fade.GetComponent<FadeController>().FadeTime = scene_time;
    }

    //次ステージへ行く
    public void NextSceneButton()
    {
        // The sound effect plays through PlayOneShot, so it overlaps the music fade that FadeScene
        // starts.
        sounds.OnSE(0);
        FadeScene(next_scene_name);
    }

    //リトライ
    public void RetryButton()
    {
        // Same steps as the next-stage button, aimed at retry_name instead.
        sounds.OnSE(0);
        FadeScene(retry_name);
    }

}
