/*
 * Punches or shakes the camera's transform with DOTween and then snaps it back. The rest position
 * is taken once in Awake, and every effect ends by restoring it, so repeated effects return to the
 * same spot.
 */
using DG.Tweening;
using Gokit;
using UnityEngine;

public class PlayCameraCtrl : Singleton<PlayCameraCtrl>
{
    Vector3 savePos = Vector3.zero;

    public void Awake()
    {
        savePos = transform.position;
    }

    public void Init(Color color)
    {
        Camera.main.backgroundColor = color;
    }

    public void DoPunchCamera(float duration, float power, float delay = 0)
    {
        // Kills any running tween on the transform without completing it, so a new effect replaces
        // the old one instead of adding to its offset.
        transform.DOKill(false);
        transform.DOPunchPosition(new Vector3(0, power, 0), duration, 10, 1, false).SetDelay(delay).OnComplete(CompleteShakeCamera);
    }

    public void DoShakeCamera(float duration, float power, float delay = 0)
    {
        transform.DOKill(false);
        transform.DOShakePosition(duration, power).SetDelay(delay).OnComplete(CompleteShakeCamera);
    }

    void CompleteShakeCamera()
    {
        transform.position = savePos;
    }
}
