using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The images are listed in solution order, and index i becomes base cell i and tray piece i.
/// </summary>
public class Pictures : MonoBehaviour {

	//問題盤面で利用する配列画像を入れる変数
	public Image[] pictures;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
