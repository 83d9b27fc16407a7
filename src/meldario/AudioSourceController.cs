/*
 * Plays sound clips through pooled audio-source objects. Each request takes an object from the
 * shared pool, plays the clip, and hands the object back to the pool once the clip's length plus
 * 0.2 seconds has passed. A static instance set in Awake gives other code access.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace meldario
{
    public class AudioSourceController : MonoBehaviour
    {
        private ObjectPool objectPool;
        public static AudioSourceController instance;
        private void Awake()
        {
            instance = this;
        }
        // Start is called before the first frame update
        void Start()
        {
            objectPool = ObjectPool.GetInstance();
        }

        public void playAudio(AudioClip clip)
        {
            // Fetches the pool here when playAudio runs before Start has cached it.
            if(objectPool == null)
            {
                objectPool = ObjectPool.GetInstance();
            }
            GameObject audio = objectPool.GetObj("AudioSourcePrefab");
            AudioSource source = audio.GetComponent<AudioSource>();
            source.clip = clip;
            //播放时间比音频资源的时长多0.2秒
            float audioTime = clip.length + 0.2f;
            source.Play();
            StartCoroutine(playSource(audio, audioTime));
        }
        IEnumerator playSource(GameObject audio, float audioTime)
        {
            yield return new WaitForSeconds(audioTime);
            objectPool.RecycleObj(audio);
        }
    }
}
