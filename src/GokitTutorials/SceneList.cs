using UnityEngine;
using Gokit;
using GoKit;

namespace GokitTutorials
{
    /// <summary>
    /// Scene names must match the scene names in the build, because GoScene loads them by name.
    /// </summary>
    public sealed class SceneList : SceneListBase
    {
        //[시나리오-01-1] 다음스테이지이동버튼클릭 -> 다음스테이지 씬이동 -> 메뉴열기 카운트표시
        public static readonly SceneList TestScene01 = new SceneList("TestScene01");

        //[시나리오-01-2] 다음스테이지 씬열리면 안내문표시 -> 메뉴열기버튼클릭 -> 메뉴씬 추가 -> 메뉴닫기버튼클릭 -> 메뉴씬 찾기 -> 메뉴닫기
        public static readonly SceneList TestScene02 = new SceneList("TestScene02");

        //[시나리오-01-3] 메뉴열렸을때 안내문표시 -> 메뉴닫기버튼클릭
        public static readonly SceneList TestScene03 = new SceneList("TestScene03");

        /// <summary>
        /// Private so the static fields above are the only instances.
        /// </summary>
        private SceneList(string value) : base(value) { }
    }
}
