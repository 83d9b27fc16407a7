/*
 * Plain data shapes for LitJson. LevelJson is one level, holding its grid counts and transform
 * values as strings along with its points, connections and colors. LevelPointData describes one
 * point.
 */
using System.Collections.Generic;

namespace meldario
{
    public class LevelJson
    {
        public string id;
        public string xCount;
        public string yCount;
        public string pos;
        public string scale;
        public string rotation;
        public List<LevelPointData> pointDatas;
        public List<LevelConnetPoint> connets;
        public List<string> colors;
    }

    public class LevelPointData
    {
        public string id;
        public string pos;
        public string scale;
        public string type;
        public string colors;
    }
}
