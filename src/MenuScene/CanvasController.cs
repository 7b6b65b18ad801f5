/*
 * Points a screen-space-camera canvas at the scene's main camera.
 */
using UnityEngine;

namespace MenuScene {
    /// <summary>カメラ情報をCanvasに適用する。</summary>
    [RequireComponent(typeof(Canvas))]
    [DisallowMultipleComponent]
    public class CanvasController : MonoBehaviour {
        [SerializeField]
        private Canvas m_canvas = default;

        [SerializeField]
        private bool m_useUICamera = true;

        void Awake() {
            // Acts only on ScreenSpaceCamera canvases with m_useUICamera set. A different camera
            // already assigned has its whole GameObject destroyed before Camera.main takes its
            // place.
            if (m_canvas.renderMode == RenderMode.ScreenSpaceCamera && m_useUICamera) {
                var mainCamera = Camera.main;

                // canvasに自作Cameraが割り当てられていたら破棄。
                if (m_canvas.worldCamera != null && mainCamera != m_canvas.worldCamera) {
                    Destroy(m_canvas.worldCamera.gameObject);
                }
                m_canvas.worldCamera = mainCamera;
            }
        }

        void Reset() {
            m_canvas = GetComponent<Canvas>();
            // In the editor, Reset fills the canvas reference and the first camera found.
            m_canvas.worldCamera = FindObjectOfType<Camera>();
        }
    }
}
