/*
 * Builds a per-instance copy of a shared base mesh and remaps its UVs so the mesh shows one sprite
 * from a tk2d sprite collection, tinted with a single vertex color. OnEnable rebuilds the copy and
 * assigns it to the MeshFilter, and OnDisable destroys it. ExecuteInEditMode makes this also run
 * in the editor, and setting color rewrites every vertex color.
 */
using UnityEngine;

[ExecuteInEditMode()]
[RequireComponent(typeof(MeshRenderer))]
public class PandaLobbyButtonMeshAdjuster : MonoBehaviour
{
    /// <summary>
    /// Sprite collection containing the button art to be displayed.
    /// </summary>
    [SerializeField]
    private tk2dSpriteCollectionData collection = null;

    /// <summary>
    /// Sprite name displayed on the button visual.
    /// </summary>
    [SerializeField]
    private string spriteName = null;


    [SerializeField]
    private Mesh m_SharedBaseMesh=null;
    /// <summary>
    /// Created with DontSave so edit-mode copies are not written into the scene, then refilled from
    /// m_SharedBaseMesh on each build.
    /// </summary>
    private Mesh m_Mesh;
    private Color32[] m_MeshColors;   
    private Color m_Color = Color.white;


    void OnEnable()
    {
        BuildMesh ();
    }

    void BuildMesh()
    {
        if (m_Mesh == null)
        {
            m_Mesh = new Mesh ();
            m_Mesh.hideFlags = HideFlags.DontSave;
        }

        // duplicateMesh copies the base arrays into the existing mesh instead of allocating a new
        // one.
        m_Mesh = duplicateMesh (m_Mesh, m_SharedBaseMesh);

        // One color per vertex, filled by setColors after the UVs are computed.
        m_MeshColors = new Color32[m_Mesh.vertices.Length];

        tk2dSpriteDefinition spriteDef = collection.GetSpriteDefinition (spriteName);

        // Sprite corners are read by index: 0 bottom-left, 1 bottom-right, 2 top-left, 3
        // top-right, for both positions and uvs.
        Vector2 vertTopLeft = new Vector2 (spriteDef.positions [2].x, spriteDef.positions [2].y);
        Vector2 vertTopRight = new Vector2 (spriteDef.positions [3].x, spriteDef.positions [3].y);
        Vector2 vertBotLeft = new Vector2 (spriteDef.positions [0].x, spriteDef.positions [0].y);
        Vector2 vertBotRight = new Vector2 (spriteDef.positions [1].x, spriteDef.positions [1].y);

        Vector2 uvTopLeft = spriteDef.uvs [2];
        Vector2 uvTopRight = spriteDef.uvs [3];
        Vector2 uvBotLeft = spriteDef.uvs [0];
        Vector2 uvBotRight = spriteDef.uvs [1];



        // Half the sprite's UV span, so uvBotLeft + border is the sprite's UV center.
        Vector2 border = (uvTopRight - uvBotLeft ) * 0.5f;
        float vertExtents_X = m_SharedBaseMesh.bounds.extents.x;
        float vertExtents_Y = m_SharedBaseMesh.bounds.extents.y;

        // Each ratio compares the base mesh's half-size with the sprite's corner position; extents
        // of 2 and a corner at 1 give 2, which doubles that corner's UV offset from the center.
        Vector2 basePositionTopLeft = divide (new Vector2 (-vertExtents_X, vertExtents_Y), vertTopLeft);
        Vector2 basePositionTopRight = divide (new Vector2 (vertExtents_X, vertExtents_Y), vertTopRight);
        Vector2 basePositionBotLeft = divide (new Vector2 (-vertExtents_X,-vertExtents_Y), vertBotLeft);
        Vector2 basePositionBotRight = divide (new Vector2 (vertExtents_X, -vertExtents_Y), vertBotRight);

        // Each corner becomes its UV offset from the sprite's UV center, scaled by the ratio and
        // moved back to the center.
        Vector2 newVertTopLeft = Vector2.Scale(uvTopLeft - uvBotLeft - border, basePositionTopLeft) + uvBotLeft + border;
        Vector2 newVertTopRight = Vector2.Scale(uvTopRight - uvBotLeft - border, basePositionTopRight ) + uvBotLeft + border;
        Vector2 newVertBotLeft = Vector2.Scale(uvBotLeft - uvBotLeft-border, basePositionBotLeft ) + uvBotLeft + border;
        Vector2 newVertBotRight = Vector2.Scale(uvBotRight - uvBotLeft - border, basePositionBotRight) + uvBotLeft + border;

        Vector2[] uvs = new Vector2[m_SharedBaseMesh.uv.Length];
        for (int i = 0; i < uvs.Length; i++) {
            // Only two corners are used: x goes from the top-right corner at base u = 0 to the
            // bottom-left at u = 1, and y from the bottom-left at v = 0 to the top-right at v = 1.
            uvs[i].x = Mathf.Lerp(newVertTopRight.x, newVertBotLeft.x, m_SharedBaseMesh.uv[i].x);
            uvs[i].y = Mathf.Lerp(newVertBotLeft.y, newVertTopRight.y, m_SharedBaseMesh.uv[i].y);
        }
       

        // Colors and UVs both go onto m_Mesh before it is handed to the MeshFilter.
        setColors ();
        m_Mesh.uv = uvs;

        GetComponent<MeshFilter> ().sharedMesh = m_Mesh;
    }

    Vector2 divide(Vector2 v1, Vector2 v2){

        return new Vector2(v1.x/v2.x, v1.y/v2.y);
    }

    Mesh duplicateMesh(Mesh mesh, Mesh baseMesh){
        // The base arrays are assigned into the mesh passed in, and that same object is returned.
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

    void OnDisable ()
    {
        if (m_Mesh)
        {
            // Once destroyed, Unity's null check in BuildMesh makes the next enable allocate a
            // fresh mesh.
            Destroy (m_Mesh);
        }
    }

    void setColors ()
    {
        // Returns early before BuildMesh has run, so setting color earlier only stores it for the
        // next build.
        if (m_Mesh == null || m_MeshColors == null)
        {
            return;
        }

        for (int i = 0; i < m_MeshColors.Length; i++)
        {
            m_MeshColors[i] = m_Color;
        }

        // The whole array is reassigned so the mesh picks up the new colors.
        m_Mesh.colors32 = m_MeshColors;
    }  

    public Color color
    {
        get { return m_Color; }

        set 
        { 
            m_Color = value;
            setColors ();
        }
    }  
}
