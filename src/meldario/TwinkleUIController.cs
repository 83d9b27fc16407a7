using UnityEngine;
using UnityEngine.UI;

namespace meldario {
    /// <summary>
    /// Makes the image's alpha rise and fall between 0.2 and 0.99 at 1 per second. A sweep of 0.79
    /// takes about 0.79 s.
    /// </summary>
    public class TwinkleUIController : MonoBehaviour
    {
        float startColorA;
        float speed;
        Image image;
        bool status;
        Color changeColor;
        // Start is called before the first frame update
        void Start()
        {
            image = transform.GetComponent<Image>();
            status = false;
            startColorA = Random.Range(0.5f, 1f);
            speed = 1f;
            image.color = new Color(image.color.r, image.color.g, image.color.b, startColorA);
            changeColor = new Color(0, 0, 0, 1);
        }

        // Update is called once per frame
        void Update()
        {
            // At a bound alpha is pinned to that bound, keeping the tint. The step in the same
            // frame then moves alpha back inside, so it does not flip again next frame.
            if (image.color.a <= 0.2f || image.color.a >= 0.99f)
            {
                if (status)
                {
                    status = false;
                    image.color = new Color(image.color.r, image.color.g, image.color.b, 0.2f);
                }
                else
                {
                    status = true;
                    image.color = new Color(image.color.r, image.color.g, image.color.b, 0.99f);
                }
            }

            if (status)
            {
                image.color -= changeColor * Time.deltaTime * speed;
            }
            else
            {
                image.color += changeColor * Time.deltaTime * speed;
            }
        }
    }
}
