/*
 * Keeps this object facing the same way as the main camera by copying its rotation every frame,
 * with the camera transform cached in Start.
 */
using UnityEngine;

namespace meldario
{
    public class LookAtCamera : MonoBehaviour
    {
        Transform main;

        
        void Start()
        {
            main = Camera.main.transform;
        }

        // Update is called once per frame
        void Update()
        {
            transform.rotation = main.rotation;
        }
    }
}
