using UnityEngine;
using System.Collections;

/// <summary>
/// フェード制御用MonoBehaviour
/// </summary>
public class FadeController : MonoBehaviour
{
	/// <summary>
	/// フェード用テクスチャ
	/// </summary>
	private Texture2D fadeTexture;
	
	/// <summary>
	/// 現在の塗りつぶし色
	/// </summary>
	private Color nowColor;
	
	/// <summary>
	/// フェード後の塗りつぶし色
	/// </summary>
	private Color toColor;
	
	/// <summary>
	/// フェード前の塗りつぶし色
	/// </summary>
	private Color fromColor;
	
	/// <summary>
	/// フェードにかかる時間
	/// </summary>
	public float FadeTime = 1.0f;
	
	/// <summary>
	/// 経過時間
	/// </summary>
	private float currentTime;
	
	/// <summary>
	/// 読み込むシーン名
	/// </summary>
	public string nextScene = string.Empty;
	
	/// <summary>
	/// 初期化処理
	/// </summary>
	void Start ()
	{
		//単色テクスチャを用意
		fadeTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		// A 1x1 white texture is enough because OnGUI stretches it over the whole screen and
		// GUI.color supplies the tint and alpha.
		fadeTexture.SetPixel(0, 0, Color.white);
		fadeTexture.Apply();
		
		//フェード色を設定
		nowColor = Color.white;
		
		//フェード開始
		StartCoroutine(FadeOut());
	}
	
	/// <summary>
	/// 更新処理
	/// </summary>
	void Update ()
	{
	}
	
	void OnGUI ()
	{
		// GUI.color tints every GUI draw that follows, so the white texture takes nowColor's alpha
		// here.
		GUI.color = nowColor;
		
		// This is drawn every GUI pass for the object's whole life, so the overlay covers the
		// screen in both fade directions.
		GUI.DrawTexture(Rect.MinMaxRect(0, 0, Screen.width, Screen.height), fadeTexture);
	}
	
	/// <summary>
	/// フェードアウト用コルーチン
	/// </summary>
	private IEnumerator FadeOut()
	{
		fromColor = Color.white;//開始色は透明の白
		// Only the alpha differs between the two colours, so the fade goes from transparent white
		// to opaque white.
		toColor = fromColor;//目標色は不透明の白
		fromColor.a = 0f;
		
		//初期化
		currentTime = 0;
		
		//FadeTimeの間、フェード色から目標色に少しずつ変化させる
		while(currentTime <= FadeTime)
		{
			currentTime += Time.deltaTime;
			// Color.Lerp clamps t to 0..1, so a last frame that overshoots FadeTime still ends
			// fully opaque.
			nowColor = Color.Lerp(fromColor, toColor, currentTime / FadeTime);
			yield return null;
		}
		
		//フェード終了後は、このゲームオブジェクトを破棄しないように設定してから、シーンを遷移し、フェードイン開始
		DontDestroyOnLoad(this.gameObject);//シーン遷移してもゲームオブジェクトを破棄しないように指定
		
		// DontDestroyOnLoad must come before the load, or the overlay is destroyed with the old
		// scene and the fade-in never runs.
		Application.LoadLevel(nextScene);
		
		StartCoroutine(FadeIn());
	}
	
	private IEnumerator FadeIn()
	{
		fromColor = Color.white;//開始色は不透明の白
		toColor = fromColor;//目標色は透明の白
		toColor.a = 0f;
		
		//初期化
		currentTime = FadeTime;
		
		//FadeTimeの間、フェード色から目標色に少しずつ変化させる
		while(currentTime >= 0.0f)
		{
			currentTime -= Time.deltaTime;
			// The arguments are reversed because time counts down, so t=1 is opaque and t=0 is
			// transparent.
			nowColor = Color.Lerp(toColor, fromColor, currentTime / FadeTime);
			yield return null;
		}
		
		//フェード終了後は、テクスチャとこのゲームオブジェクトを破棄する
		Destroy(fadeTexture);
		Destroy(this.gameObject);
	}
}
