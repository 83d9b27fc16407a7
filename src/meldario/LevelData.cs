/*
 * Reads the level lists from JSON text assets under Resources with LitJson, and writes a list back
 * as JSON to the level data file.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LitJson;

namespace meldario
{
    public class LevelData
    {
        public List<LevelJson> ReadJson()
        {
            // Resources paths leave out the extension; this loads the same LevelDatas.json that
            // CreateFile writes.
            var jsonReader = Resources.Load<TextAsset>("Datas/LevelDatas");
            var list = JsonMapper.ToObject<List<LevelJson>>(jsonReader.text);
            return list;
        }

        public List<LevelJson> ReadSuperJson()
        {
            var jsonReader = Resources.Load<TextAsset>("Datas/SuperDatas");
            var list = JsonMapper.ToObject<List<LevelJson>>(jsonReader.text);
            return list;
        }

        public void CreateFile(List<LevelJson> data)
        {
            string jsonData = JsonMapper.ToJson(data);

            // FileMode.Create replaces any existing file. The path is built from
            // Application.dataPath, so it points into the project's Resources folder.
            FileStream fs = new FileStream(Application.dataPath + "/Resources/Datas/LevelDatas.json",FileMode.Create,
                FileAccess.Write,FileShare.Write);

            StreamWriter sw= new StreamWriter(fs);
            sw.WriteLine(jsonData);
            // Closing the writer flushes the JSON before the stream is closed.
            sw.Close();
            fs.Close();
            fs.Dispose();
        }
    }
}
