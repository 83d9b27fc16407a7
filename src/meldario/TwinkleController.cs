/*
 * Makes a sprite twinkle by ramping its alpha up and down at 0.5 per second, starting from a
 * random alpha between 0.5 and 0.9.
 */
using UnityEngine;

namespace meldario { 
    public class TwinkleController : MonoBehaviour
    {
        float startColorA;
        float speed;
        SpriteRenderer image;
        bool status;
        Color changeColor;
        // Start is called before the first frame update
        void Start()
        {
            image = transform.GetComponent<SpriteRenderer>();
            status = false;
            startColorA = Random.Range(0.5f, 0.9f);
            speed = 0.5f;
            image.color = new Color(image.color.r, image.color.g, image.color.b , startColorA);
            changeColor = new Color(0, 0, 0, 1);
        }

        // Update is called once per frame
        void Update()
        {
            // The direction flips on any frame where alpha is at or beyond 0.5 or 0.89. Alpha is
            // not clamped, so the step in the same frame carries it back inside. A starting alpha
            // of 0.5 or more than 0.89 flips on the first frame.
            if (image.color.a <= 0.5f|| image.color.a >= 0.89f)
            {
                if (status)
                {
                    status = false;
                }
                else
                {
                    status = true;
                }
            }

            if (status)
            {
                // changeColor has only alpha set, so these steps change alpha and keep the tint.
                image.color -= changeColor * Time.deltaTime * speed;
            }
            else
            {
                image.color += changeColor * Time.deltaTime * speed;
            }
        }
    }

}
