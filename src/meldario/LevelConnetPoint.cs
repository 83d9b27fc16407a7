/*
 * Data holder that pairs an ids string with a color string.
 */
namespace meldario
{
    public class LevelConnetPoint
    {
        public string ids;
        public string color;
    }
}
