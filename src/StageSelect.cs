/*
 * Runs the stage-select screen: it fills 30 stage buttons with their pictures, greys out stages
 * with no saved best time and prints the best time under the others. Pressing a stage stores its
 * number under "Stage" and fades out. The paging buttons slide the stage canvas 815 units in
 * Update, and the menu and quit panels start hidden.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StageSelect : MonoBehaviour
{
    public Sounds sounds;
    public GameObject fade_obj;//フェードのオブジェクト
    public string next_scene_name;//次のシーン名
    public string back_scene_name;//戻るのシーン名前
    public float scene_time;//シーン移動の時間
    public GameObject menu_panel;//メニューパネル
    public GameObject end_panel;//ゲームを終えるパネル
    public RectTransform stage_canvas;//ページ移動させるStageCanvas用,RectTransformじゃ無いとだめだった。
    bool next_page_move;//次ページ移動
    bool back_page_move;//戻るページ移動
    /// <summary>
    /// X position of the canvas when the current page move began; the move ends 815 units away from
    /// it.
    /// </summary>
    float page_pos;//ページの位置

    public GameObject s_stage_obj;
    Pictures picture;

    /// <summary>
    /// Slot i shows pictures[i] and the best time saved under index i, so the Pictures list needs
    /// at least as many entries as this array.
    /// </summary>
    public Image[] stage = new Image[30];
    public Text[] time = new Text[30];

    void Start()
    {
        menu_panel.SetActive(false);
        end_panel.SetActive(false);

        picture = s_stage_obj.GetComponent<Pictures>();
        for (int i = 0; i < stage.Length; i++)
        {
            stage[i].sprite = picture.pictures[i].sprite;

            string bestTimeText;//時間保存するための
            int bestTime;//ベストタイム

            bestTimeText = "BestTime" + string.Format("{0:D4}", i);
            bestTime = PlayerPrefs.GetInt(bestTimeText);

            // Zero is read as never cleared: the thumbnail is darkened to 30% and its time label
            // is left untouched.
            if (bestTime == 0)
            {
                stage[i].color = new Color(0.3f, 0.3f, 0.3f);
            }
            else
            {
                int minute = bestTime / 60;  //合計秒÷60
                int second = bestTime % 60;  //合計秒÷60の余り
                time[i].text = "完成時間\n" + minute.ToString() + "分" + second.ToString() + "秒";
            }
        }
        sounds.OnBGM();
    }

    void Update()
    {
        if (next_page_move)
        {
            // Moves at 1200 units per second; once the position reaches the target it snaps onto
            // page_pos - 815, so a frame that overshoots still ends on the page boundary.
            if (page_pos - 815 >= stage_canvas.transform.position.x)
            {
                stage_canvas.transform.position = new Vector3(page_pos - 815, 0, 0);
                next_page_move = false;
            }
            else
            {
                stage_canvas.transform.position -= new Vector3(1200 * Time.deltaTime, 0, 0);
            }
        }
        if (back_page_move)
        {
            if (page_pos + 815 <= stage_canvas.transform.position.x)
            {
                stage_canvas.transform.position = new Vector3(page_pos + 815, 0, 0);
                back_page_move = false;
            }
            else
            {
                stage_canvas.transform.position += new Vector3(1200 * Time.deltaTime, 0, 0);
            }
        }
    }

    /***********************************************************************/
    //シーン移動処理
    private void FadeScene(string scene_name)
    {
        sounds.OffBGM();
        GameObject fade = Instantiate(fade_obj);
        fade.GetComponent<FadeController>().nextScene = scene_name;
        fade.GetComponent<FadeController>().FadeTime = scene_time;
    }

    //ステージボタン
    public void StageButton(int n)
    {
        sounds.OnSE(0);
        // Result reads this value as a 1-based stage, so buttons must pass 1 to 30; the saved-time
        // keys use n - 1.
        PlayerPrefs.SetInt("Stage", n);
        FadeScene(next_scene_name);
    }

    //メニューボタン
    public void MenuButtonClick()
    {
        sounds.OnSE(0);
        menu_panel.SetActive(true);
    }

    //戻るボタン
    public void SceneBackButton()
    {
        sounds.OnSE(1);
        FadeScene(back_scene_name);
    }

    //メニューの戻るボタン
    public void CloseMenuButton()
    {
        sounds.OnSE(1);
        menu_panel.SetActive(false);
    }

    //ゲームを終えるボタン
    public void EndButtonClick()
    {
        sounds.OnSE(0);
        end_panel.SetActive(true);
    }

    //ゲームを終えるの戻るボタン
    public void CloseEndButton()
    {
        sounds.OnSE(1);
        end_panel.SetActive(false);
    }

    //ゲームを終えるの終了ボタン
    public void GameEndButton()
    {
        sounds.OnSE(1);
        Application.Quit();//ゲームを終了する処理
    }

    //次ページ
    public void PageNextButton(bool next)
    {
        if (next)
        {
            sounds.OnSE(1);
            next_page_move = true;
            back_page_move = false;
            // Recording the start here and clearing the opposite flag lets only one slide run at a
            // time, aimed 815 units from where this press found the canvas.
            page_pos = stage_canvas.transform.position.x;
        }
    }

    //前ページ
    public void PageBackButton(bool back)
    {
        if (back)
        {
            sounds.OnSE(1);
            back_page_move = true;
            next_page_move = false;
            page_pos = stage_canvas.transform.position.x;
        }
    }
    /***********************************************************************/
}
