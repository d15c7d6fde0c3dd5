using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hover tint for menu buttons, reset on exit and on release.
/// </summary>
public class PushButton : MonoBehaviour {
    
	// ボタンの色を変えるための画像
	private Image img;

    // Use this for initialization
    void Start () {
        img = GetComponent<Image>();
        // Start clears any tint left on the button.
        img.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
    
	// ボタンの上にポインタが入ったときに、暗転させる
	public void EnterButton(){
		// Darkened to 0.8, lighter than the 0.5 used for puzzle cells.
		img.color = new Color(0.8f, 0.8f, 0.8f, 1.0f);
	}
	
	// ボタンから離れたときに、元に戻す
	public void ExitButton(){
		img.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}
	
	// ボタンを押したときに、元に戻す
	public void UpButton(){
		img.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}
}
