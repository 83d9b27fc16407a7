/*
 * Spins the object about its Z axis at a random speed between 8 and 13 degrees per second, chosen
 * once at start.
 */
using UnityEngine;

namespace meldario
{
    public class RotateZ : MonoBehaviour
    {
        Vector3 rotated;
        float speed;
        public Transform backGround;
        void Start()
        {
            rotated = Vector3.forward;
            speed = Random.Range(8f, 13f);

        }

        // Update is called once per frame
        void Update()
        {
            transform.Rotate(rotated * Time.deltaTime * speed);
        }
    }
}
