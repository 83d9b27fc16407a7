/*
 * Level list button: SetData labels it and stores the id and its LevelEditor, and LoadData later
 * passes that id to the editor, so SetData must come first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldario
{
    public class EditorLevelButton : MonoBehaviour
    {
        public string levelId;

        public Text levelText;

        public LevelEditor controller;

        public void SetData(string id,LevelEditor value){
            levelText.text = id;
            levelId = id;
            controller = value;
        }

        public void LoadData(){
            controller.LoadData(levelId);
        }
    }
}
