using UnityEngine;

// 박스가 기본 단위이다. 릴에 고정된 5개의 박스를 사용하여 다른 심볼이 올라가고 내려가게 만든다.
public class Box : MonoBehaviour {

	// 이펙트가 화면 전환 될 때 처리 하기 위한 현재 위치를 실시간 으로 스크린 위치로 변환
	public Vector3 toPosition;

	public void ConvertPosition ( Vector3 pos ) {
		// Maps a point seen by the NGUI camera to the same viewport spot in the main camera's
		// world space.
		toPosition = ToScreenPos ( pos );
		// Only the vertical position is kept.
		toPosition.x = 0f;
		toPosition.z = 0f;
	}

	public static Vector3 ToScreenPos ( Vector3 pos ) {

		var screenPosition = UICamera.mainCamera.WorldToViewportPoint( pos ); // UI 카메라의 뷰포트 좌표로 변환
		screenPosition = Camera.main.ViewportToWorldPoint ( screenPosition );
		return screenPosition;
	}
}
