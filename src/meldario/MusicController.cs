/*
 * Controls background music on the attached AudioSource: a mute toggle saved in PlayerPrefs
 * "musicFlg" (0 on, 1 off) and shown by swapping the button sprite, half-second volume fades when
 * toggling, and switching between two clips. Only one fade runs at a time, because each toggle
 * stops the previous one before starting the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace meldario
{
    public class MusicController : MonoBehaviour
    {
        public Sprite musicOn;
        public Sprite musicOff;
        public Image musicButton;

        private AudioSource music;

        private int musicFlg = 0;

        Coroutine coroutine;
        public List<AudioClip> clips;
        int audioIndex = 0;
        private void Start()
        {
            audioIndex = 0;
            coroutine = null;
            music = GetComponent<AudioSource>();
            // Applies the saved state without a fade; off means muted, with the volume left as it
            // was.
            musicFlg = PlayerPrefs.GetInt("musicFlg", 0);
            if (musicFlg == 0)
            {
                musicButton.sprite = musicOn;
            }
            else
            {
                musicButton.sprite = musicOff;
                music.mute = true;
            }
        }

        /// <summary>
        /// 改变音乐状态
        /// </summary>
        public void ChangeMusicStatus()
        {
            if (musicFlg == 0)
            {
                PlayerPrefs.SetInt("musicFlg", 1);
                musicButton.sprite = musicOff;
                musicFlg = 1;
                // Stopping the running fade first keeps two coroutines from writing volume at
                // once, e.g. when the button is pressed twice within half a second.
                if(coroutine != null)
                {
                    StopCoroutine(coroutine);
                }
                coroutine = StartCoroutine(StopMusic());
            }
            else
            {
                PlayerPrefs.SetInt("musicFlg", 0);
                musicButton.sprite = musicOn;
                musicFlg = 0;
                if (coroutine != null)
                {
                    StopCoroutine(coroutine);
                }
                coroutine = StartCoroutine(StartMusic());
            }

        }

        /// <summary>
        /// Unmutes first so the rise from 0 to 1 is heard; t * 2 maps the 0.5 s window onto the
        /// full lerp range, and the last line sets exactly 1 because the loop stops short of it.
        /// </summary>
        IEnumerator StartMusic()
        {

            music.mute = false;
            float t = 0f;
            while (t < 0.5f)
            {
                music.volume = Mathf.Lerp(0f, 1f, t * 2f);
                t += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
            music.volume = 1;
        }

        /// <summary>
        /// Mirror of StartMusic, muting only after volume has reached 0.
        /// </summary>
        IEnumerator StopMusic()
        {
            float t = 0f;
            while(t <0.5f)
            {
                music.volume = Mathf.Lerp(1f, 0f,t * 2f);
                t += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
            music.volume = 0;
            music.mute = true;
        }

        /// <summary>
        /// Alternates between clips[0] and clips[1] and restarts playback, so clips needs at least
        /// two entries; later entries are never played.
        /// </summary>
        public void nextMusic()
        {
            if (audioIndex == 0)
            {
                audioIndex = 1;
                music.clip = clips[audioIndex];
                music.Play();
            }
            else
            {
                audioIndex = 0;
                music.clip = clips[audioIndex];
                music.Play();
            }
            
        }

    }
}
