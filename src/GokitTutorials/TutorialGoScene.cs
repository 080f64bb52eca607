using UnityEngine;
using Gokit;

namespace GokitTutorials
{
    public class TutorialGoScene : GoScene
    {
        /// <summary>
        /// Each scene's OK button starts the next step: TestScene01 goes to TestScene02, and
        /// TestScene02 adds TestScene03 on top without unloading it, and TestScene03 cuts itself again.
        /// </summary>
        public override void OnAddLevelWasLoaded(string sceneName) {
            if (sceneName == SceneList.TestScene01.Value) {
                GoMessageBox.Show(GoMessageBox.ButtonType.OK, "다음스테이지로 이동", (_) => {
                    gotoScene(SceneList.TestScene02);
                });
            }
            else if (sceneName == SceneList.TestScene02.Value) {
                GoMessageBox.Show(GoMessageBox.ButtonType.OK, "메뉴열기", (_) => {
                    StartCoroutine(AddScene(SceneList.TestScene03));
                });
            }
            else if (sceneName == SceneList.TestScene03.Value) {
                GoMessageBox.Show(GoMessageBox.ButtonType.OK, "메뉴닫기", (_) => {
                    // Closes the menu scene that was added on top.
                    CutScene(SceneList.TestScene03);
                });
            }
        }

        void Start()
        {
            // Starts the flow; the GoScene base sets up the scene hooks in Awake, before this
            // runs.
            gotoScene(SceneList.TestScene01);
        }

        void Update()
        {
            if (Input.GetKeyUp(KeyCode.Escape)) {
                // On Escape, returns to the previous scene if there is one.
                backtoScene();
            }
        }
    }
}
