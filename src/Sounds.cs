/*
 * Plays background music and sound effects through the AudioSource on the same GameObject, fetched
 * on the first call to OnBGM or OnSE. The music starts at volume 0.1 and rises by 0.1 every 0.2
 * seconds. OffBGM lowers it by 0.1 every 0.1 seconds and stops playback at zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Sounds : MonoBehaviour
{
    AudioSource a_source;
    public AudioClip bgm;
    public AudioClip[] se;

    bool sound_flg;

    void Start()
    {
    }

    void Update()
    {
        
    }

    public void OnBGM()
    {
        if (!sound_flg)
        {
            a_source = GetComponent<AudioSource>();
            sound_flg = true;
        }
        a_source.clip = bgm;
        a_source.Play();
        a_source.volume = 0.1f;
        StartCoroutine("VolumeUp");
    }

    public void OffBGM()
    {
        StartCoroutine("VolumeDown");
    }

    IEnumerator VolumeUp()//0.2秒毎に音量を上げる
    {
        yield return new WaitForSeconds(0.2f);
        // Each step restarts the coroutine by name instead of looping; going from 0.1 to 1 takes
        // nine steps, about 1.8 seconds.
        StopCoroutine("VolumeUp");
        //音量を1割増しにする。
        a_source.volume += 0.1f;
        if (a_source.volume < 1f)
        {
            StartCoroutine("VolumeUp");
        }
    }
    IEnumerator VolumeDown()
    {
        yield return new WaitForSeconds(0.1f);
        StopCoroutine("VolumeDown");
        a_source.volume -= 0.1f;
        if (a_source.volume > 0f)
        {
            StartCoroutine("VolumeDown");
        }
        else
        {
            a_source.Stop();
        }
    }

    public void OnSE(int n)
    {
        if (!sound_flg)
        {
            a_source = GetComponent<AudioSource>();
           sound_flg = true;
        }
        a_source.PlayOneShot(se[n]);
    }

}
