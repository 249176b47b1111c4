/*
 * Turns horizontal drags on a tk2dUIItem into a Y-axis rotation of the carousel object, clamped to
 * 0–110 degrees, with inertia after release. Each rotation is written to a
 * RetroLobbyMachineCaraouselData object found or created by name, and a carousel reads it back in
 * Awake. Once a drag passes 50 pixels, presses on child UI items are cleared, so swiping across a
 * machine button does not click it.
 */
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(tk2dUIItem))]
    public class RetroMachineCarousel : MonoBehaviour
    {
        tk2dUIItem m_Ui;

        #pragma warning disable 0649
        [SerializeField] GameObject m_CarouselObject;
        #pragma warning restore 0649

        bool m_Pressed;
        float m_LastXPos;
        float m_FreeRotationVelocity;
        float m_Rotation;
        float m_LastRotation;

        const float MAX_ROTATION = 110f;

        bool m_ShouldDisableChildrenUiEvents;
        float m_PendingSwipeDistance;
        Coroutine m_UserInputWaitRoutine;

        RetroLobbyMachineCaraouselData m_PersistentData;

        void Awake()
        {
            m_Ui = GetComponent<tk2dUIItem>();
            m_Ui.OnUp += () => 
            { 
                m_Pressed = false;
            };
            // A new press resets swipe tracking and stops any inertia left over from the previous
            // release.
            m_Ui.OnDown += () => 
            {
                m_PendingSwipeDistance = 0f;
                m_ShouldDisableChildrenUiEvents = false;
                m_Pressed = true; 
                m_LastXPos = m_Ui.Touch.position.x; 
                m_FreeRotationVelocity = 0f; 
                if (m_UserInputWaitRoutine != null)
                    StopCoroutine(m_UserInputWaitRoutine);
            };

            GameObject go;
            // GameObject.Find only sees active objects. When the holder is found, its stored angle
            // is applied as an absolute rotation; a newly created holder starts at zero.
            go = GameObject.Find("RetroLobbyMachineCaraouselData");

            if (go == null)
            {
                go = new GameObject("RetroLobbyMachineCaraouselData");
                m_PersistentData = go.AddComponent<RetroLobbyMachineCaraouselData>();
            }
            else
            {
                m_PersistentData = go.GetComponent<RetroLobbyMachineCaraouselData>();
                rotateCarousel(m_PersistentData.rotation, false);
            }
        }

        void Start() 
        {
            
        }

        void Update()
        {
            if (m_Pressed)
            {
                // Finger movement is scaled by the target width: with a width of 1024, moving 256
                // pixels right gives 256 / 1024 * -40 = -10 degrees.
                rotateCarousel((m_Ui.Touch.position.x - m_LastXPos) / tk2dCamera.Instance.TargetResolution.x * -40f);
                // Positive when the rotation decreased: a -10 degree step over 0.02 s gives 10 /
                // 0.02 * 0.5 = 250.
                m_FreeRotationVelocity = ((m_LastRotation - m_Rotation) / Time.deltaTime) * 0.5f;
                if (!m_ShouldDisableChildrenUiEvents)
                {
                    // Adds absolute pixel travel, so back-and-forth jitter also counts toward the
                    // 50 pixel threshold.
                    m_PendingSwipeDistance += Mathf.Abs((m_Ui.Touch.position.x - m_LastXPos));
                    if (m_PendingSwipeDistance > 50f)
                    {
                        m_ShouldDisableChildrenUiEvents = true;
                        // Runs at most once per press, because the flag stays set until the next
                        // OnDown.
                        tk2dUIManager.Instance.OverrideClearAllChildrenPresses(m_Ui);
                    }
                }
                m_LastXPos = m_Ui.Touch.position.x;
            }
            else if (Mathf.Abs(m_FreeRotationVelocity) > 1f)
            {
                // Negating the velocity continues in the drag's direction, so 250 at 0.02 s turns
                // a further -5 degrees. The 0.95 factor per frame lets the spin stop once the
                // speed is 1 or below.
                rotateCarousel(-m_FreeRotationVelocity * Time.deltaTime);
                m_FreeRotationVelocity *= 0.95f;
            }
        }

        void OnDestroy()
        {
            if (m_UserInputWaitRoutine != null)
                StopCoroutine(m_UserInputWaitRoutine);
        }

        void rotateCarousel(float rotation, bool relative = true)
        {
            // Update derives the release velocity from this previous value.
            m_LastRotation = m_Rotation;
            if (relative)
            {
                m_Rotation += rotation;
            }
            else
            {
                m_Rotation = rotation;
            }

            // Clamped before storing, so 105 + 10 becomes 110; a step that hits the limit yields a
            // smaller velocity.
            m_Rotation = Mathf.Clamp(m_Rotation, 0f, MAX_ROTATION);
            m_PersistentData.rotation = m_Rotation;
            m_CarouselObject.transform.localRotation = Quaternion.AngleAxis(m_Rotation, Vector3.up);
        }
    }
}
