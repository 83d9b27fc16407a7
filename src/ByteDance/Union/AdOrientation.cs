/*
 * Lists the two ad orientations, vertical and horizontal, as plain enum values.
 */
using UnityEngine;
namespace ByteDance.Union {
    public enum AdOrientation
    {
        Vertical,
        Horizontal
    }
}
