/*
 * Static helpers for immediate-mode GUI work in a fixed 720x1280 virtual space. Mouse input is
 * mapped into that space and the GUI matrix is scaled from it, so layout code can use virtual
 * pixels.
 */
using System;
using UnityEngine;
using System.Text;

/*
	GokitUtil.cs
	Gokit을 사용하는 모든 코드가 공통으로 사용가능한 모듈
*/

namespace GokitUtil {
	/*
	 	GUIScreen
	 */
	public static class GUIScreen {
		public static Vector2 MAX_SCREENSIZE = new Vector2(720, 1280);
		public static Vector2 SCREENRATE = Vector2.zero;
		public static int CurScreen_width = 0;
		public static int CurScreen_height = 0;
		public static Vector2 m_vMousePos = Vector2.zero;

		public static Vector2 GetMousePosition() {
			return m_vMousePos;
		}

		public static void UpdateMousePosition () {
			Vector2 mousescale= new Vector2(MAX_SCREENSIZE.x/Screen.width, MAX_SCREENSIZE.y/Screen.height);
			// Flips y because Input.mousePosition starts at the bottom-left; on a 1440x2560
			// screen, a mouse at (720, 640) maps to (360, 960).
			m_vMousePos = new Vector2(Input.mousePosition.x*mousescale.x, (Screen.height-Input.mousePosition.y)*mousescale.y);
		}
		
		public static Rect GetCenterScreen(float w , float h) {
			return new Rect(MAX_SCREENSIZE.x*0.5f - (w*0.5f), MAX_SCREENSIZE.y*0.5f - (h*0.5f), w, h);
		}

		/*
		 * 화면 해상도가 변경시 스케일 조정
		 */
		public static void SetChangeGUIScreen(){
			// 화면이 바뀌었는지 찾는다
			int w = Screen.width;
			int h = Screen.height;

			if(w != CurScreen_width || h != CurScreen_height){
				// 다르면 처리 (처리하고 나서 변경된 값 바인딩)
				CurScreen_width = w;
				CurScreen_height = h;
				// The rate is recomputed only when the screen size changes; 1080x1920 gives a rate
				// of 1.5 on both axes.
				SCREENRATE = new Vector2(w/MAX_SCREENSIZE.x, h/MAX_SCREENSIZE.y);
			}

			if(SCREENRATE.x!=1.0f || SCREENRATE.y!=1.0f){
				GUIUtility.ScaleAroundPivot(SCREENRATE, Vector2.zero );
			}
		}
	}

	/*
	 	String
	 */
    class String {
        public static string Format(params object[] data) {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.Length; ++i) {
                sb.Append(data[i].ToString());
            }
            return sb.ToString();
        }
    }
}
