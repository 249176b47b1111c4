/*
 * Drives one lobby machine button. It builds a panel mesh for this instance whose UVs point at the
 * atlas sprite named by machineName, forwards clicks to a callback, and shows lock and
 * stage-download state. Create must supply the click callback and stage requirements before Start
 * reads the required level and before any click arrives. While a download runs or the machine is
 * locked, clicks never reach the callback, and a locked click shows the lock message for five
 * seconds and then fades it. The download methods drive the progress layer and clear the busy flag
 * when the download completes.
 */
using System;
using UnityEngine;
using TMPro;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
    [ExecuteInEditMode]
    public class RetroLobbyMachineButton : MonoBehaviour
    {
        /// <summary>
        /// buildMesh also uses this as the sprite name to look up in m_AtlasCollection, and it is
        /// the argument passed to the click callback.
        /// </summary>
        public string machineName; // this is set via the manual level editor, it's used to determine gameid and therefore load/display correct machines.

        /// <summary>
        /// Set only by Create, and invoked with machineName when a click passes the download and
        /// lock checks.
        /// </summary>
        Action<string> m_OnClickCallback;
        [SerializeField] tk2dSpriteCollectionData m_AtlasCollection;
        [SerializeField] MeshFilter m_Panel;
        [SerializeField] Mesh m_BasePanelMesh;
        [SerializeField] PandaSlotsLobbyStageDownloadLayer m_StageDownloadLayer;
        [SerializeField] GameObject m_LevelLockedStateObject;
        [SerializeField] GameObject m_LeveLockTextObject;
        /// <summary>
        /// Resolved in Awake from m_LeveLockTextObject, and Start writes the required-level text
        /// into it when it is present.
        /// </summary>
        ITextComponent m_LeveLockText;

        //stuff to handle the button disabled texture thing
        StageRequirements m_StageRequirements;
        AssetBundleConfiguration stageConfiguration;
        /// <summary>
        /// True between onStageDownloadStarted and onStageDownloadCompleted, and while true, clicks
        /// do not reach the callback.
        /// </summary>
        bool m_IsDownloading;
        /// <summary>
        /// Holds the last updateLockState argument; when true, a click shows the lock message
        /// instead of opening the machine.
        /// </summary>
        bool m_IsLocked;

        /// <summary>
        /// Per-instance copy of m_BasePanelMesh with remapped UVs. It is marked DontSave so the
        /// copy made in edit mode is not written into the scene, and OnDisable destroys it.
        /// </summary>
        Mesh m_PanelMesh;

        /// <summary>
        /// Kept so that a repeated locked click can stop the previous wait before starting a new
        /// one.
        /// </summary>
        Coroutine m_PendingLevelLockShowRoutine;

        void Awake()
        {
            // Subscribed once in Awake, and the handler applies the download and lock gates.
            GetComponent<tk2dUIItem>().OnClick += onClick;
            m_LeveLockText = m_LeveLockTextObject.GetComponent<ITextComponent>();
        }

        /// <summary>
        /// Copies each geometry channel of baseMesh onto mesh in place and returns that same mesh;
        /// buildMesh performs the same copy inline.
        /// </summary>
        Mesh duplicateMesh(Mesh mesh, Mesh baseMesh)
        {
            mesh.vertices = baseMesh.vertices;
            mesh.name = baseMesh.name;
            mesh.uv = baseMesh.uv;
            mesh.uv2 = baseMesh.uv2;
            mesh.tangents = baseMesh.tangents;
            mesh.normals = baseMesh.normals;
            mesh.triangles = baseMesh.triangles;
            mesh.colors32 = baseMesh.colors32;
            return mesh;
        }

        void OnEnable()
        {
            // Because of ExecuteInEditMode this also runs in the editor, so the panel preview
            // reflects machineName there.
            buildMesh();
        }

        void buildMesh()
        {
            // Reuses the existing instance, so rebuilding overwrites one mesh instead of
            // allocating another.
            if (m_PanelMesh == null)
            {
                m_PanelMesh = new Mesh();
                m_PanelMesh.hideFlags = HideFlags.DontSave;
            }

            // Only uvs[0] (bottom-left) and uvs[3] (top-right) feed the remap below, so the
            // sprite's UV area is treated as an axis-aligned rectangle.
            tk2dSpriteDefinition sprite_ = m_AtlasCollection.GetSpriteDefinition(machineName);
            var uvBottomRight = sprite_.uvs[2];
            var uvTopRight = sprite_.uvs[3];
            var uvBottomLeft = sprite_.uvs[0];
            var uvTopLeft = sprite_.uvs[1];

            m_PanelMesh.name = sprite_.name + "_panel_instance";
            m_PanelMesh.vertices = m_BasePanelMesh.vertices;
            // This overwrites the name set just above, so the instance ends up with the base
            // mesh's name.
            m_PanelMesh.name = m_BasePanelMesh.name;
            m_PanelMesh.uv = m_BasePanelMesh.uv;
            m_PanelMesh.uv2 = m_BasePanelMesh.uv2;
            m_PanelMesh.tangents = m_BasePanelMesh.tangents;
            m_PanelMesh.normals = m_BasePanelMesh.normals;
            m_PanelMesh.triangles = m_BasePanelMesh.triangles;
            m_PanelMesh.colors32 = m_BasePanelMesh.colors32;
            // Each base UV in the 0..1 range is mapped into the sprite's rectangle. With
            // bottom-left (0.25, 0.5) and top-right (0.5, 0.75), base UV (0.5, 0.5) becomes
            // (0.375, 0.625).
            var basePanelUvs = new Vector2[m_BasePanelMesh.uv.Length];
            for (int i = 0; i < basePanelUvs.Length; i++)
            {
                basePanelUvs[i].x = Mathf.Lerp(uvBottomLeft.x, uvTopRight.x, m_BasePanelMesh.uv[i].x);
                basePanelUvs[i].y = Mathf.Lerp(uvBottomLeft.y, uvTopRight.y, m_BasePanelMesh.uv[i].y);
            }
            // Replaces the copied base UVs, while the vertices and triangles stay those of the
            // base panel.
            m_PanelMesh.uv = basePanelUvs;
            // Assigned through sharedMesh so the filter renders this instance directly rather than
            // making its own copy.
            m_Panel.sharedMesh = m_PanelMesh;
        }

        void onButtonPress()
        {
            if (!m_IsDownloading && !m_IsLocked)
            {
                m_OnClickCallback(machineName);
            }
        }

        /// <summary>
        /// machinesettings is not stored; only the callback and the requirements are kept. This
        /// must run before Start so that m_StageRequirements is set when the lock text is written.
        /// </summary>
        public void Create(MachineSettings machinesettings, Action<string> onOpen, StageRequirements req)
        {
            m_OnClickCallback = onOpen;
            m_StageRequirements = req; //this is the object that holds the info that the asset might be locked


        }

        void Start()
        {
            // Writes only when the text component exists; for example, a required level of 12
            // gives "UNLOCKS AT LEVEL 12".
            if (m_LeveLockText != null)
                m_LeveLockText.text = "UNLOCKS AT LEVEL " + m_StageRequirements.requiredLevel;
        }

        public void updateLockState(bool isLocked)
        {
            m_IsLocked = isLocked;

            // Passing false only clears the flag, and the lock object keeps whatever active state
            // it already had.
            if (isLocked)
            {
                m_LevelLockedStateObject.SetActive(isLocked);
                // Hides the first text child, inactive ones included, so the lock visual appears
                // without its message until a click shows it.
                m_LevelLockedStateObject.GetComponentsInChildren<ITextComponent>(true)[0].gameObject.SetActive(false);
            }
        }

        public void setButtonStatus(bool enabled)
        {

        }

        void OnDisable()
        {
            // Unity's overloaded bool check skips the destroy when no instance was built or it is
            // already destroyed.
            if (m_PanelMesh)
            {
                Destroy(m_PanelMesh);
            }
        }

        void ShowMachineLockedPopup()
        {
        }

        void OnMachineLockedPopupClose()
        {
        }

        /// <summary>
        /// There are three outcomes: open the machine when idle and unlocked, show the lock message
        /// when locked (even during a download), and do nothing when only downloading.
        /// </summary>
        void onClick()
        {
            if (!m_IsDownloading && !m_IsLocked)
            {
                m_OnClickCallback(machineName);
            }
            else if (m_IsLocked)
            {
                // Stopping the earlier routine restarts the wait, so the message stays for five
                // seconds after the latest click.
                if (m_PendingLevelLockShowRoutine != null)
                    StopCoroutine(m_PendingLevelLockShowRoutine);
                m_PendingLevelLockShowRoutine = StartCoroutine(ShowLevelLockRoutine());
            }
        }

        IEnumerator ShowLevelLockRoutine()
        {
            m_LevelLockedStateObject.SetActive(true);
            // Takes the first TextMeshPro under the lock object, including inactive ones, which is
            // why the child can be activated afterwards.
            var text = m_LevelLockedStateObject.GetComponentsInChildren<TextMeshPro>(true)[0];
            // Kills any fade left over from an earlier click; StopCoroutine alone cannot stop it,
            // because the tween runs outside the coroutine.
            Go.killAllTweensWithTarget(text); //just to make sure
            text.color = Color.white;
            text.gameObject.SetActive(true);
            yield return new WaitForSeconds(5f);

            // Tweens the text color to fully transparent over one second; the text object itself
            // stays active.
            GoTween fadeTween = Go.to(text, 1f, new GoTweenConfig().colorProp("color", Color.clear, false));
        }

        //START - methods to handle the new stage download progress bar

        public void setStageDownloadProgress(float progress)
        {
            m_StageDownloadLayer.SetProgress(progress);
        }

        public void onStageDownloadCompleted(bool downloadSucceeded, string resultString)
        {
            m_StageDownloadLayer.FinishDownloadSequence();
            // Cleared whether or not the download succeeded, and neither result argument is read
            // here.
            m_IsDownloading = false;
        }

        public void onStageDownloadStarted()
        {
            m_IsDownloading = true;
            // Activated before StartDownloadSequence so that the layer is visible when its
            // sequence begins.
            m_StageDownloadLayer.gameObject.SetActive(true);
            m_StageDownloadLayer.StartDownloadSequence();
        }

        public void setStageDownloadStatus(bool isDownloading)
        {
            // Only true acts here. False leaves the download state untouched, because completion
            // is handled by onStageDownloadCompleted.
            if (isDownloading)
            {
                onStageDownloadStarted();
            }
        }

        //END - methods to handle the new stage download progress bar
    }
}
