/*
 * Animates a line sprite between its unlit and lit look. Lighting fades noLigth out and lightImage
 * in over about one second, but only when lineColor1 equals lineColor2 or either is "999";
 * NoLighting shifts the alphas back only when they differ. Both clear canLight while running and
 * set it at the end, and islighting records which of the two ran last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace meldario
{
    public class LineController : MonoBehaviour
    {
        public string lineId;
        public string lineColor1;
        public string lineColor2;
        public string pointId1;
        public string pointId2;
        public SpriteRenderer noLigth;
        public SpriteRenderer lightImage;

        bool islighting = false;

        bool canLight = true;

        Color changeColor = new Color(0, 0, 0, 1);
        float changeSpeed = 0.3f;

        public IEnumerator Lighting()
        {
            canLight = false;

            Color changeColor = new Color(0, 0, 0, Time.fixedDeltaTime);
            // The lit colour is lineColor1, except that "999" falls through to lineColor2 when
            // that is non-empty.
            string lightColor = lineColor1;
            if (lineColor1 == "999")
            {
                if (!(lineColor2 == null || lineColor2 == ""))
                {
                    lightColor = lineColor2;
                    
                }
            }
            // lightImage starts fully transparent in the chosen colour, and the fade endpoints
            // below come from that and from noLigth's current colour.
            lightImage.color = new Color(ColorDirectory.GetLineColor(lightColor).r, ColorDirectory.GetLineColor(lightColor).g, ColorDirectory.GetLineColor(lightColor).b, 0);
            float timeFlg = 0f;
            Color noLightStart = new Color(noLigth.color.r, noLigth.color.g, noLigth.color.b, 1);
            Color noLightEnd = new Color(noLigth.color.r, noLigth.color.g, noLigth.color.b, 0);
            Color lightStart = new Color(lightImage.color.r, lightImage.color.g, lightImage.color.b, 0);
            Color lightEnd = new Color(lightImage.color.r, lightImage.color.g, lightImage.color.b,1);
            while (timeFlg < 1f)
            {
                timeFlg += Time.fixedDeltaTime;
                // When the colours do not qualify, the loop still waits the full second without
                // changing anything, and islighting still ends true.
                if (lineColor1 == lineColor2 || lineColor1 == "999" || lineColor2 == "999")
                {
                    noLigth.color = Color.Lerp(noLightStart, noLightEnd, timeFlg);
                    lightImage.color = Color.Lerp(lightStart, lightEnd, timeFlg);
                }
                
                yield return new WaitForFixedUpdate();

            }

            canLight = true;
            islighting = true;
        }

        public IEnumerator NoLighting()
        {
            canLight = false;
            Color changeColor = new Color(0, 0, 0, Time.fixedDeltaTime);
            float timeFlg = 1f;
            while (timeFlg > 0f)
            {
                // changeColor has zero RGB, so each fixed step moves only alpha by fixedDeltaTime;
                // with 0.02 s steps that is 50 steps of 0.02, about one full swing.
                timeFlg -= Time.fixedDeltaTime;
                if (lineColor1 != lineColor2 || lineColor1 == null)
                {
                    noLigth.color += changeColor;
                    lightImage.color -= changeColor;
                }
                yield return new WaitForFixedUpdate();

            }

            canLight = true;
            islighting = false;

        }


    }
}
