/*
 * Runs one puzzle stage. Start reads the stage number, builds a reference board, a player board
 * and a shuffled tray of pieces, and starts a one-second timer chain. After that, pointer events
 * move sprites between slots: Click picks a sprite up, Enter and Exit track the slot under the
 * pointer, and Up drops the sprite there. These handlers share p_move_flg, enter_flg, enter_image,
 * p_move_w and scale_flg, so Enter, Exit and Up only act after a Click. Once every player slot's
 * sprite name matches the reference board, Up saves the elapsed time and starts GameEnd, which
 * fades to the next scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MainGame : MonoBehaviour
{
	// Sound管理用変数
	public Sounds sounds;

	// シーン遷移用変数・フェードオブジェクト
	public GameObject fade_obj;

	// 次へ進むシーン名
	public string next_scene_name;
	
	// 戻るシーン名
	public string back_scene_name;
	
	// もう一度挑戦ボタンを押した時に読み込むシーン名
	public string retry_name;

	// シーンを遷移する時のフェードインアウトにかかる時間
	public float scene_time;
	
	// ゲームモード決定用変数
	private int stage_num;
	
	// パズルの問題画像
	public GameObject[] stage_canvas;
	
	// 現在のステージ番号の問題画像
	private Pictures stage_image;

	// 問題画像
	public GameObject base_image;
	
	// プレイヤー画像
	public GameObject player_image;

	// GameObjectクラスの配列を作成
	private GameObject[] base_picture;
	
	// GameObjectクラスの配列を作成
	private GameObject[] player_picture;

	// GameObjectクラスの配列を作成
	private GameObject[] random_picture;

	// ランダム処理
	private bool[] random_flg;

	// 画像配列の要素管理用 変数
	private int[] picture_num;
	
	// 画像の個数
	private int piece_num;

	// プレイヤー画像にポインタが入った時
	private bool enter_flg;

	// ポインタが入った画像・入れ替える画像
	private Image enter_image;

	// クリックボタンで移動する画像
	public Image p_click_image;
	
	// p_click_imageを動かす時のフラグ
	private bool p_move_flg;

	// プレイヤー画像をポインタが入った時に拡大するかのフラグ
	private bool scale_flg;
	
	// クリックボタンで一時保存する画像
	private Image p_move_w;

    //ゲームクリア画像
	public Image game_clear_image;
	
	//枠
	public Image waku;
	
	// 時間の表示をするText
	public Text timer;
	
	// 時間のカウントを管理するint型の変数
	private int timer_count;
	
	// 最短完成時間を表示するText
	public Text best_time;

	/// <summary>
	/// stage_num must be between 1 and stage_canvas.Length. Only 1 to 30 match a layout branch; for
	/// any other value the piece arrays stay unassigned.
	/// </summary>
	void Start ()
	{
		// ステージ番号を取得
		stage_num = PlayerPrefs.GetInt ("Stage");
		
		sounds.OnBGM();

		// どの回答画像を利用するのか指定している
		stage_image = stage_canvas [stage_num - 1].GetComponent<Pictures> ();

		// タイマーを開始している
		timer.text = "経過時間\n00分00秒";
		// The coroutine is started by its string name so that the StopCoroutine("TimerCount") call
		// inside it can refer to it by that same name.
		StartCoroutine ("TimerCount");

		// ゲームモードごとに出てくるパズル画像の個数は違う。
		// それぞれのパズルピースごとの処理
		// ※ピース数を変更するには配列の宣言しているところと、for文内で利用しているピース数を変更することが必要。
		if (stage_num > 0 && stage_num <= 5) {
			// Stages 1 to 5 use 16 pieces in a 4x4 grid of 160x120 cells.
			piece_num = 16;
			base_picture = new GameObject[16];
			player_picture = new GameObject[16];
			random_picture = new GameObject[16];
			random_flg = new bool[16];
			picture_num = new int[16];
			for (int i = 0; i < 16; i++) {
				// Column is i % 4 and row is i / 4. For example, i=5 gives column 1, row 1, so x =
				// -720+160 = -560 and y = 340-120 = 220.
				base_picture [i] = Instantiate (base_image, new Vector3 (-720.0f + 160.0f * (i % 4), 340.0f - 120.0f * (i / 4), 0.0f), Quaternion.identity);
				base_picture [i].transform.SetParent (base_image.transform.parent);
				base_picture [i].GetComponent<Image> ().sprite = stage_image.pictures [i].sprite;
				base_picture [i].GetComponent<Image> ().rectTransform.sizeDelta = new Vector2 (160, 120);
			}
			for (int i = 0; i < 16; i++) {
				// Uses the same grid as the reference board, shifted 730 to the right. The name
				// "player" is what the Enter and Exit handlers test before resizing the click
				// image.
				player_picture [i] = Instantiate (player_image, new Vector3 (10.0f + 160.0f * (i % 4), 340.0f - 120.0f * (i / 4), 0.0f), Quaternion.identity);
				player_picture [i].transform.SetParent (player_image.transform.parent);
				player_picture [i].GetComponent<Image> ().rectTransform.sizeDelta = new Vector2 (160, 120);
				player_picture [i].name = "player";
			}
			// Shuffles by rejection sampling: random_flg marks tray slots already used, so across
			// the 16 passes each slot gets exactly one piece, and picture_num[i] records the slot
			// that piece i received.
			for (int i = 0; i < 16; i++) {
				int random_num = Random.Range (0, 16);
				while (random_flg [random_num]) {
					random_num = Random.Range (0, 16);
				}
				random_flg [random_num] = true;
				picture_num [i] = random_num;
				// The tray holds 8 per row. For example, random_num=11 gives column 3, row 1, so x
				// = -700+600 = -100 and y = -210-140 = -350.
				random_picture [random_num] = Instantiate (player_image, new Vector3 (-700.0f + 200.0f * (random_num % 8), -210.0f - 140.0f * (random_num / 8), 0.0f), Quaternion.identity);
				random_picture [random_num].transform.SetParent (player_image.transform.parent);
				random_picture [random_num].GetComponent<Image> ().sprite = stage_image.pictures [i].sprite;
				random_picture [random_num].GetComponent<Image> ().rectTransform.sizeDelta = new Vector2 (160, 120);
				// Names each tray piece by its answer index, so piece 3 becomes "random03".
				random_picture [random_num].name = string.Format ("random{0:D2}", i);
			}
			// The click image starts at half the cell size because Click doubles it while a piece
			// is carried, giving a full 160x120.
			p_click_image.rectTransform.sizeDelta = new Vector2(80,60);
            p_click_image.enabled = false;
        } else if (stage_num > 5 && stage_num <= 10) {
			// Stages 6 to 10 use 20 pieces in a 5-wide, 4-high grid of 128x120 cells, with 10 tray
			// pieces per row.
			piece_num = 20;
			base_picture = new GameObject[20];
			player_picture = new GameObject[20];
			random_picture = new GameObject[20];
			random_flg = new bool[20];
			picture_num = new int[20];
			for (int i = 0; i < 20; i++) {
				base_picture [i] = Instantiate (base_image, new Vector3 (-752.0f + 128.0f * (i % 5), 370.0f - 120.0f * (i / 5), 0.0f), Quaternion.identity);
				base_picture [i].transform.SetParent (base_image.transform.parent);
				base_picture [i].GetComponent<Image> ().sprite = stage_image.pictures [i].sprite;
				base_picture [i].GetComponent<Image> ().rectTransform.sizeDelta = new Vector2 (128, 120);
			}
			for (int i = 0; i < 20; i++) {
				player_picture [i] = Instantiate (player_image, new Vector3 (-22.0f + 128.0f * (i % 5), 370.0f - 120.0f * (i / 5), 0.0f), Quaternion.identity);
				player_picture [i].transform.SetParent (player_image.transform.parent);
				player_picture [i].GetComponent<Image> ().rectTransform.sizeDelta = new Vector2 (128, 120);
				player_picture [i].name = "player";
			}
			for (int i = 0; i < 20; i++) {
				int random_num = Random.Range (0, 20);
				while (random_flg [random_num]) {
					random_num = Random.Range (0, 20);
				}
				random_flg [random_num] = true;
				picture_num [i] = random_num;
				random_picture [random_num] = Instantiate (player_image, new Vector3 (-750.0f + 168.0f * (random_num % 10), -180.0f - 140.0f * (random_num / 10), 0.0f), Quaternion.identity);
				random_picture [random_num].transform.SetParent (player_image.transform.parent);
				random_picture [random_num].GetComponent<Image> ().sprite = stage_image.pictures [i].sprite;
				random_picture [random_num].GetComponent<Image> ().rectTransform.sizeDelta = new Vector2 (128, 120);
				random_picture [random_num].name = string.Format ("random{0:D2}", i);
			}
            p_click_image.rectTransform.sizeDelta = new Vector2(64,60);
            p_click_image.enabled = false;
        } else if (stage_num > 10 && stage_num <= 15) {
			// Stages 11 to 15 use 25 pieces in a 5x5 grid of 128x96 cells. With 9 tray pieces per
			// row, slots 18 to 24 form a shorter third row.
			piece_num = 25;
			base_picture = new GameObject[25];
			player_picture = new GameObject[25];
			random_picture = new GameObject[25];
			random_flg = new bool[25];
			picture_num = new int[25];
			for (int i = 0; i < 25; i++) {
				base_picture [i] = Instantiate (base_image, new Vector3 (-752.0f + 128.0f * (i % 5), 370.0f - 96.0f * (i / 5), 0.0f), Quaternion.identity);
				base_picture [i].transform.SetParent (base_image.transform.parent);
				base_picture [i].GetComponent<Image> ().sprite = stage_image.pictures [i].sprite;
				base_picture [i].GetComponent<Image> ().rectTransform.sizeDelta = new Vector2 (128, 96);
			}
			for (int i = 0; i < 25; i++) {
				player_picture [i] = Instantiate (player_image, new Vector3 (-22.0f + 128.0f * (i % 5), 370.0f - 96.0f * (i / 5), 0.0f), Quaternion.identity);
				player_picture [i].transform.SetParent (player_image.transform.parent);
				player_picture [i].GetComponent<Image> ().rectTransform.sizeDelta = new Vector2 (128, 96);
				player_picture [i].name = "player";
			}
			for (int i = 0; i < 25; i++) {
				int random_num = Random.Range (0, 25);
				while (random_flg [random_num]) {
					random_num = Random.Range (0, 25);
				}
				random_flg [random_num] = true;
				picture_num [i] = random_num;
				random_picture [random_num] = Instantiate (player_image, new Vector3 (-720.0f + 178.0f * (random_num % 9), -180.0f - 111f * (random_num / 9), 0.0f), Quaternion.identity);
				random_picture [random_num].transform.SetParent (player_image.transform.parent);
				random_picture [random_num].GetComponent<Image> ().sprite = stage_image.pictures [i].sprite;
				random_picture [random_num].GetComponent<Image> ().rectTransform.sizeDelta = new Vector2 (128, 96);
				random_picture [random_num].name = string.Format ("random{0:D2}", i);
			}
            p_click_image.rectTransform.sizeDelta = new Vector2(64,48);
            p_click_image.enabled = false;
        } else if (stage_num > 15 && stage_num <= 20) {
			// Stages 16 to 20 use 30 pieces in a 6-wide, 5-high grid of 106.6x96 cells, with 10
			// tray pieces per row.
			piece_num = 30;
			base_picture = new GameObject[30];
			player_picture = new GameObject[30];
			random_picture = new GameObject[30];
			random_flg = new bool[30];
			picture_num = new int[30];
			for (int i = 0; i < 30; i++) {
				base_picture [i] = Instantiate (base_image, new Vector3 (-773.4f + 106.6f * (i % 6), 370.0f - 96.0f * (i / 6), 0.0f), Quaternion.identity);
				base_picture [i].transform.SetParent (base_image.transform.parent);
				base_picture [i].GetComponent<Image> ().sprite = stage_image.pictures [i].sprite;
				base_picture [i].GetComponent<Image> ().rectTransform.sizeDelta = new Vector2 (106.6f, 96);
			}
			for (int i = 0; i < 30; i++) {
				player_picture [i] = Instantiate (player_image, new Vector3 (-43.4f + 106.6f * (i % 6), 370.0f - 96.0f * (i / 6), 0.0f), Quaternion.identity);
				player_picture [i].transform.SetParent (player_image.transform.parent);
				player_picture [i].GetComponent<Image> ().rectTransform.sizeDelta = new Vector2 (106.6f, 96);
				player_picture [i].name = "player";
			}
			for (int i = 0; i < 30; i++) 
			{
				int random_num = Random.Range (0, 30);
				while (random_flg [random_num]) {
					random_num = Random.Range (0, 30);
				}
				random_flg [random_num] = true;
				picture_num [i] = random_num;
				random_picture [random_num] = Instantiate (player_image, new Vector3 (-830.0f + 176.6f * (random_num % 10), -180.0f - 111f * (random_num / 10), 0.0f), Quaternion.identity);
				random_picture [random_num].transform.SetParent (player_image.transform.parent);
				random_picture [random_num].GetComponent<Image> ().sprite = stage_image.pictures [i].sprite;
				random_picture [random_num].GetComponent<Image> ().rectTransform.sizeDelta = new Vector2 (106.6f, 96);
				random_picture [random_num].name = string.Format ("random{0:D2}", i);
			}
            p_click_image.rectTransform.sizeDelta = new Vector2(53.3f, 48);
            p_click_image.enabled = false;
        } else if (stage_num > 20 && stage_num <= 30) {
			// Stages 21 to 30 use 36 pieces in a 6x6 grid of 106.6x80 cells, with 12 tray pieces
			// per row.
			piece_num = 36;
			base_picture = new GameObject[36];
			player_picture = new GameObject[36];
			random_picture = new GameObject[36];
			random_flg = new bool[36];
			picture_num = new int[36];
			for (int i = 0; i < 36; i++) {
				base_picture [i] = Instantiate (base_image, new Vector3 (-773.4f + 106.6f * (i % 6), 370.0f - 80.0f * (i / 6), 0.0f), Quaternion.identity);
				base_picture [i].transform.SetParent (base_image.transform.parent);
				base_picture [i].GetComponent<Image> ().sprite = stage_image.pictures [i].sprite;
				base_picture [i].GetComponent<Image> ().rectTransform.sizeDelta = new Vector2 (106.6f, 80);
			}
			for (int i = 0; i < 36; i++) {
				player_picture [i] = Instantiate (player_image, new Vector3 (-43.4f + 106.6f * (i % 6), 370.0f - 80.0f * (i / 6), 0.0f), Quaternion.identity);
				player_picture [i].transform.SetParent (player_image.transform.parent);
				player_picture [i].GetComponent<Image> ().rectTransform.sizeDelta = new Vector2 (106.6f, 80);
				player_picture [i].name = "player";
			}
			for (int i = 0; i < 36; i++) {
				int random_num = Random.Range (0, 36);
				while (random_flg [random_num]) {
					random_num = Random.Range (0, 36);
				}
				random_flg [random_num] = true;
				picture_num [i] = random_num;
				random_picture [random_num] = Instantiate (player_image, new Vector3 (-860.0f + 156.6f * (random_num % 12), -180.0f - 95.0f * (random_num / 12), 0.0f), Quaternion.identity);
				random_picture [random_num].transform.SetParent (player_image.transform.parent);
				random_picture [random_num].GetComponent<Image> ().sprite = stage_image.pictures [i].sprite;
				random_picture [random_num].GetComponent<Image> ().rectTransform.sizeDelta = new Vector2 (106.6f, 80);
				random_picture [random_num].name = string.Format ("random{0:D2}", i);
			}
            p_click_image.rectTransform.sizeDelta = new Vector2(53.3f,40);
            p_click_image.enabled = false;
        }
        // クリアしたステージのベストタイムを取得
            string bestTime_key = string.Format("BestTime{0:D4}", stage_num - 1);
            // The key uses the zero-based stage index, so stage 1 reads "BestTime0000".
            // PlayerPrefs.GetInt returns 0 when the key is absent, which shows as dashes.
            int bestTime = PlayerPrefs.GetInt(bestTime_key);
            if (bestTime != 0)
            {
                // Splits the stored seconds into minutes and seconds, so 125 shows as 2分5秒.
                int bestTime_m = bestTime / 60;
                int bestTime_s = bestTime % 60;
                best_time.text = "最短完成時間\n" + bestTime_m.ToString() + "分" + bestTime_s.ToString() + "秒";
            } else
            {
                best_time.text = "最短完成時間\n--分--秒";
            }
    }

	void Update ()
	{
		// クリックボタンを押した時に移動するのでマウスの座標を取得して座標軸を変換している。
		if (p_move_flg) //p_move_flg が trueになると、入った処理。
        {
			// ScreenToWorldPoint uses z as the distance in front of the main camera; the result is
			// written to localPosition so the carried image follows the mouse.
			Vector3 mousePos = Input.mousePosition;
			mousePos.z = 400.0f;
			p_click_image.rectTransform.localPosition = Camera.main.ScreenToWorldPoint (mousePos);
		}
	}
	
	/// <summary>
	/// The fade object's FadeController starts fading on its own Start, which runs after these
	/// fields are set, so it loads scene_name over scene_time seconds.
	/// </summary>
	private void FadeScene(string scene_name)
	{
		sounds.OffBGM();
		
		GameObject fadeObj = Instantiate (fade_obj);
		fadeObj.GetComponent<FadeController>().nextScene = scene_name;
		fadeObj.GetComponent<FadeController>().FadeTime = scene_time;
	}


	// ポインタが画像に入った時の処理 
	public void PlayerImageEnterButton(Image img)
	{
		// クリックボタンの処理が行われている間で、かつ同じ場所であったら処理を飛ばす
		if (p_move_flg && img != p_click_image) 
		{
			// ポインタが入っている画像が利用者の画像で、クリック画像が大きくなっていたら小さくする処理
			if (scale_flg == true && img.name == "player") 
			{
				// Halves the doubled click image over a player slot so it fits the cell; scale_flg
				// keeps it from being halved twice.
				p_click_image.rectTransform.sizeDelta /= 2.0f;
				scale_flg = false;
			}
			
			// 利用者の画像のみ暗転処理を行う。
			if (img != p_click_image) {
				// Greys the hovered slot to mark it as the drop target; Exit and Up restore white.
				img.color = new Color (0.5f, 0.5f, 0.5f, 1.0f);
			}
			// ポインタが入った時にtrueになる。
			enter_flg = true;
			// 現在ポインタが入った画像を戻るポインタが出た時の処理を記入している変数に格納しておく。
			enter_image = img;
		}
	}

	// ポインタが画像から出た時の処理
	public void PlayerImageExitButton(Image img)
	{
		// クリックボタンの処理が行われている間のみ処理
		if (p_move_flg) {
			
			// クリック画像が小さくなっていたら、元の大きさに戻す。
			if (scale_flg == false && img.name == "player") 
			{
				// Leaving a player slot restores the doubled carry size that Click set.
				p_click_image.rectTransform.sizeDelta *= 2.0f;
				scale_flg = true;
			}
			
			// ポインタが出た画像を、元の色に戻す。
			img.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			// ポインタが出たので、falseにする。
			enter_flg = false;
			// enter_imageは初期化していないが、ポインタが次に入った時にenter_imageを書き換えて使用している。
		}
	}

	// プレイヤー画像のボタンを押した時の処理
	public void PlayerImageClickButton(Image img)
	{
		// 押したところがパズルのピースであった時にはなにも処理をしない
		if (img.sprite.name != "piece") {
			// Sprites named "piece" cannot be picked up. Here sound effect 0 plays, and the
			// clicked slot trades sprites with the click image, so the slot now shows whatever the
			// click image held before (called S0 below).
			sounds.OnSE(0);
			// 現在クリック画像にセットされているのは回答の画像なので、回答の画像とクリック画像の画像を入れ替える処理
			p_move_w = img;
			// The click image's sprite must be saved before it is overwritten, or the swap would
			// lose it.
			Sprite spriteW = p_click_image.sprite;
			p_click_image.enabled = true;
			p_click_image.sprite = img.sprite;
			p_move_w.sprite = spriteW;

			// クリックボタンを押した時に選んだ配置した場所からクリック画像を配置している。
			p_click_image.rectTransform.position = img.rectTransform.position;

			// クリック画像の大きさを２倍にして、見やすいようにしている。
			p_click_image.rectTransform.sizeDelta *= 2;
			// Marks the image as doubled so the Enter, Exit and Up handlers can each undo the
			// doubling exactly once.
			scale_flg = true;
			
			// クリックボタンを押した時の処理が行われていることを知らせるためにフラグをtrueにする。
			p_move_flg = true;
		}
	}

	// プレイヤー画像入れ替え処理
	public void PlayerUpButton()
	{
		// クリックボタンを押した時の処理が行われている間のみ処理
		if (p_move_flg) 
        {
            // ポインタがクリックボタンを押した時に選んだ場所とは違った画像の上で離した時の処理
            if (enter_flg)
            {
                // パズルのピースじゃない時
                if (enter_image.sprite.name != "piece")
                {
                    // Drop on another answer sprite: the origin slot p_move_w takes the target's
                    // sprite, the target takes the carried sprite, and the click image gets S0
                    // back.
                    sounds.OnSE(1);
                    // 先にクリックボタンを押した画像からクリック画像の画像を変数に格納しておく
                    Sprite spriteW = p_move_w.sprite;
                    // クリック画像からポインタが置いた場所の回答の画像を格納する
                    p_move_w.sprite = enter_image.sprite;
                    // ポインタを置いた場所の回答の画像にクリック画像の画像を格納する
                    enter_image.sprite = p_click_image.sprite;
                    // クリック画像に変数に一時的に格納していた回答の画像を格納する
                    p_click_image.sprite = spriteW;
                    // ポインタが出た時や、入った時に暗転しているのを戻す。
                    enter_image.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                }
                // パズルのピースである時
                else
                {
					sounds.OnSE(1);
					// Drop on a "piece" slot: the target takes the carried sprite and the click
					// image keeps the piece sprite, while the origin slot keeps S0.
					Sprite spriteW = enter_image.sprite;
                    // ポインタを置いた場所の画像が入れ替える場所にクリック画像の画像を格納する
                    enter_image.sprite = p_click_image.sprite;
                    // まだ、パズルのピースだったところに回答の画像を格納する
                    p_click_image.sprite = spriteW;
                    // ポインタが出た時や、入った時に暗転しているのを戻す。
                    enter_image.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                }
                // ポインタが出たので、falseにする。
                enter_flg = false;
                
                // ゲームの完成したかの判定
                int scorei = 0;

                // Checks slots in order and stops at the first mismatch, so scorei only reaches
                // piece_num when every slot matches. Matching compares sprite names, not sprite
                // objects.
                for (int i = 0; i < piece_num; i++) //画像の枚数分for文を回している
                {

                    // もし、問題盤面の画像とプレイヤーが作った盤面で、その場所にある画像の名前が一緒だった場合、scoreiを1たす
                    if (base_picture[i].GetComponent<Image>().sprite.name == player_picture[i].GetComponent<Image>().sprite.name)
                    {
                        scorei++;
                    }
                    else
                    {
                        break;
                    }
                    // もし、scoreiの数がゲームのモードによって決まっている数になった時にゲームクリアにする処理
                    if (scorei == piece_num)
                    {
                        // Saves the elapsed seconds under the zero-based stage index, so stage 3
                        // writes "Time0002".
                        string time_key = string.Format("Time{0:D4}", stage_num - 1);
                        PlayerPrefs.SetInt(time_key, timer_count);
                        PlayerPrefs.Save();
                        // GameEnd shows the clear image, which also stops TimerCount from counting
                        // or restarting.
                        StartCoroutine("GameEnd");
                    }
                }
			} 
            // ポインタをクリックボタンを押した時に選んだ場所の画像の上で離した時
            else 
            {
				// Released without entering another slot, so sound effect 2 plays and the swap
				// done by Click is reversed.
				sounds.OnSE(2);
				// クリック画像がクリックボタンを押した時に格納した回答の画像が入っているので移動前に格納していた場所の画像を変数に格納しておく。
				Sprite spriteW = p_move_w.sprite;
                // 移動前の場所にクリック画像の画像を格納して、クリック画像には移動前の場所の画像を戻している。
                p_move_w.sprite = p_click_image.sprite;
                // The origin slot regains the carried sprite and the click image holds S0 again,
                // leaving the board as it was before the Click.
                p_click_image.sprite = spriteW;
            }
            
            // クリックボタンを押した時の処理は終わったので、falseにする。
            p_click_image.enabled = false;
			// Clearing the flag hides the drag and makes Enter, Exit and Up ignore events until
			// the next Click.
			p_move_flg = false;
			
			// 大きくしていた、クリック画像を元の大きさに戻す
			if (scale_flg == true) {
				// Returns the click image to its base cell size so the next Click doubles it from
				// the same size.
				p_click_image.rectTransform.sizeDelta /= 2;
				scale_flg = false;
			}
		}
	}
	
	/// <summary>
	/// Shows the frame and the clear image, plays sound effect 4, waits 3 seconds, then fades to
	/// next_scene_name.
	/// </summary>
	private IEnumerator GameEnd()
	{

		waku.enabled = true;
		game_clear_image.enabled = true;
		
		sounds.OnSE(4);
		
		yield return new WaitForSeconds (3.0f);
		
		StopCoroutine ("GameEnd");
		
		FadeScene(next_scene_name);
	}
	
	/// <summary>
	/// Plays sound effect 3 and reloads through the fade using retry_name.
	/// </summary>
	public void RetryButton()
	{
		sounds.OnSE(3);
		FadeScene(retry_name);
	}
	
	/// <summary>
	/// Plays sound effect 3 and returns through the fade to back_scene_name.
	/// </summary>
	public void SceneBackButton()
	{
		sounds.OnSE(3);
		FadeScene(back_scene_name);
	}

	/// <summary>
	/// Each run waits one second, adds a second unless the clear image is shown, and redraws the
	/// text. For example, 75 seconds shows as 1分15秒.
	/// </summary>
	private IEnumerator TimerCount(){
		//コルーチンで1秒たったら処理
		yield return new WaitForSeconds (1.0f);
		StopCoroutine ("TimerCount");

		//ゲームクリアしていなかったら。
		if(game_clear_image.enabled == false){
			//カウントを１秒間隔で足す
			timer_count ++;
		}

		//timer_countをm（分）とｓ（秒）で表示する
		int timer_m = timer_count / 60;
		int timer_s = timer_count % 60;
		timer.text = "経過時間\n" + timer_m.ToString () + "分" + timer_s.ToString () + "秒";

		//ゲームクリアしていなかったら。
		if(game_clear_image.enabled == false){
			// Starts the next one-second run, so only one chain is active at a time and it ends
			// once the stage is cleared.
			StartCoroutine ("TimerCount");	
		}

	}
}
