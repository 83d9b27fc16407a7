using UnityEngine;

namespace meldario
{
    /// <summary>
    /// Adds no behaviour; attaching it only places this component on the object.
    /// </summary>
    public class TipPointController : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
