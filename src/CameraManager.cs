/*
 * Keeps one of two Unity cameras active: the overview camera at start and between turns, the
 * follow camera while the player walks. Other scripts reach it through the static Instance set in
 * Awake.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public static CameraManager Instance;

    [Header("Обычные Unity Камеры")]
    public Camera overviewCamera;
    public Camera followCamera;

    void Awake() => Instance = this;

    void Start()
    {
        SwitchToOverview();
    }

    public void SwitchToOverview()
    {
        // Both cameras must be assigned; if either is missing, neither switch changes anything.
        if (overviewCamera != null && followCamera != null)
        {
            overviewCamera.gameObject.SetActive(true);
            followCamera.gameObject.SetActive(false);
        }
    }

    public void SwitchToFollow()
    {
        if (overviewCamera != null && followCamera != null)
        {
            overviewCamera.gameObject.SetActive(false);
            followCamera.gameObject.SetActive(true);
        }
    }
}
