/*
 * Maps string keys to Unity colors through two static dictionaries, each built the first time its
 * getter is called. GetColor fills and reads `colors`, and GetLineColor fills and reads
 * `pointColors`. Both tables use the same eleven keys: "0" through "9", plus "999", which maps to
 * opaque black. The fields are public and static, so every caller shares them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldario
{
    public class ColorDirectory
    {
        /// <summary>
        /// Null until the first GetColor call. Code that assigns this field before then replaces
        /// the built-in table, because the null check below is then skipped.
        /// </summary>
        public static Dictionary<string, Color> colors;
        public static Dictionary<string, Color> pointColors;
        public static Color GetColor(string colorName)
        {
            // The table is built only once, when the field is still null.
            if (colors == null)
            {
                colors = new Dictionary<string, Color>();
                colors.Add("0", new Color(0.27058825f, 0.36862746f, 0.78431374f, 1f));
                colors.Add("1", new Color(0.33333334f, 0.8784314f, 0.654902f, 1f));
                colors.Add("2", new Color(0.8784314f, 0.33333334f, 0.5647059f, 1f));
                colors.Add("3", new Color(1f, 0.50980395f, 0.019607844f, 1f));
                colors.Add("4", new Color(0.8392157f, 0.19607843f, 0.03529412f, 1f));
                colors.Add("5", new Color(0.59607846f, 0.2901961f, 0.7372549f, 1f));
                colors.Add("6", new Color(0.19215687f, 0.6627451f, 0.88235295f, 1f));
                colors.Add("7", new Color(0.53333336f, 0.92156863f, 0.10980392f, 1f));
                colors.Add("8", new Color(0.043137256f, 0.5568628f, 0.46666667f, 1f));
                colors.Add("9", new Color(1f, 0.8f, 0f, 1f));
                colors.Add("999", new Color(0f, 0f, 0f, 1f));
            }
            // The dictionary indexer throws KeyNotFoundException for any key outside "0"–"9" and
            // "999", and ArgumentNullException for a null key.
            return colors[colorName];
        }

        /// <summary>
        /// Works like GetColor, but fills and reads the separate pointColors table.
        /// </summary>
        public static Color GetLineColor(string colorName)
        {
            // Built on first use, like the colors table above.
            if (pointColors == null)
            {
                pointColors = new Dictionary<string, Color>();
                pointColors.Add("0", new Color(0.3254902f, 0.43529412f, 0.9098039f, 1f));
                pointColors.Add("1", new Color(0.3882353f, 0.9372549f, 0.65882355f, 1f));
                pointColors.Add("2", new Color(0.94509804f, 0.43137255f, 0.64705884f, 1f));
                pointColors.Add("3", new Color(1f, 0.6039216f, 0.21176471f, 1f));
                pointColors.Add("4", new Color(0.9411765f, 0.21960784f, 0.039215688f, 1f));
                pointColors.Add("5", new Color(0.7921569f, 0.3882353f, 0.98039216f, 1f));
                pointColors.Add("6", new Color(0.3019608f, 0.7764706f, 1f, 1f));
                pointColors.Add("7", new Color(0.68235296f, 0.9607843f, 0.38039216f, 1f));
                pointColors.Add("8", new Color(0.078431375f, 0.7294118f, 0.52156866f, 1f));
                pointColors.Add("9", new Color(1f, 0.8509804f, 0.25882354f, 1f));
                pointColors.Add("999", new Color(0f, 0f, 0f, 1f));
            }
            // Missing keys throw here in the same way as in GetColor.
            return pointColors[colorName];
        }

    }
}
