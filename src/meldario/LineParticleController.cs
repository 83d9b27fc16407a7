/*
 * Moves the object along positions one segment at a time, 0.2 s per segment since t * 5 reaches 1
 * at t = 0.2, so five points take 0.8 s. It then stops the particle system on child 0 from looping
 * so emitted particles can play out during the 0.5 s wait, and destroys the object; with fewer
 * than two positions it goes straight to that ending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace meldario
{
    public class LineParticleController : MonoBehaviour
    {
        public List<Vector3> positions;
        public IEnumerator Lighting()
        {
            int count = positions.Count - 1;
            float timeFlg = 1f / count;
            for(int i =0;i < count; i++)
            {
                float t = 0;
                
                Vector3 startPos = positions[i];
                Vector3 endPos = positions[i + 1];
                while (t < 0.2f)
                {
                    transform.position = Vector3.Lerp(startPos,endPos, t*5);
                    t += Time.fixedDeltaTime;
                    yield return new WaitForFixedUpdate();
                }

                
            }
            transform.GetChild(0).GetComponent<ParticleSystem>().loop = false;
            yield return new WaitForSeconds(0.5f);
            Destroy(gameObject);

        }

    }
}
