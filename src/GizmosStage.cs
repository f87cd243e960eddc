/*
 * Draws a rectangular grid spanning dx by dy from the corner (ox, oy), with lines gap apart. When
 * isDraw is true, OnRenderObject draws it with GL lines through this transform's full matrix.
 * ExecuteInEditMode lets that path also render in edit mode. When isDraw is false, OnDrawGizmos
 * draws the same grid as editor gizmos instead, offset by position only. The line material is
 * created lazily and reused.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GizmosStage : MonoBehaviour
{
    private Material lineMaterial;

    public float dx = 10f;
    public float dy = 12f;
    public float oy = 6;
    public float ox = -5;

    public float gap = 1;

    public bool isDraw = true;

    void OnDrawGizmos()
    {
        if (!isDraw)
        {
            Gizmos.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            // With dx = 10 and gap = 1, c is 10, so vertical lines fall at ox through ox + 9; no
            // line is drawn at ox + dx itself.
            int c = Mathf.CeilToInt(dx / gap);
            for (int i = 0; i < c; i++)
            {
                // Only transform.position is added, so rotation and scale are ignored here, unlike
                // the GL path.
                Vector3 pos = new Vector3(ox + i*gap, oy, 0) + transform.position;
                Vector3 pos2 = new Vector3(ox + i * gap, oy + dy, 0) + transform.position;

                Gizmos.DrawLine(pos, pos2);
            }
            c = Mathf.CeilToInt(dy / gap);
            for (int i = 0; i < c; i++)
            {
                Vector3 pos = new Vector3(ox, oy + i * gap, 0) + transform.position;
                Vector3 pos2 = new Vector3(ox + dx, oy + i * gap, 0) + transform.position;

                Gizmos.DrawLine(pos, pos2);
            }

        }
    }


    void CreateLineMaterial()
    {
        // Built once and kept across renders. HideAndDontSave keeps it out of the hierarchy and
        // out of saved scenes.
        if (!lineMaterial)
        {
            // Unity has a built-in shader that is useful for drawing
            // simple colored things.
            Shader shader = Shader.Find("Hidden/Internal-Colored");
            lineMaterial = new Material(shader);
            lineMaterial.hideFlags = HideFlags.HideAndDontSave;
            // Turn on alpha blending
            lineMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            lineMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            // Turn backface culling off
            lineMaterial.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
            // Turn off depth writes
            lineMaterial.SetInt("_ZWrite", 0);
        }
    }



    public void OnRenderObject()
    {

        if (isDraw)
        {
            CreateLineMaterial();
            // set the current material
            lineMaterial.SetPass(0);

            // Push and Pop bracket MultMatrix so the matrix change does not leak into later GL
            // drawing.
            GL.PushMatrix();
            // Set transformation matrix for drawing to
            // match our transform
            GL.MultMatrix(transform.localToWorldMatrix);
            // Draw lines
            GL.Begin(GL.LINES);
            // The alpha of 0.1 relies on the blending set in CreateLineMaterial, which makes these
            // lines faint.
            GL.Color(new Color(0.5f, 0.1f, 0.1f, 0.1f));
            int c = Mathf.CeilToInt(dx / gap);
            for (int i = 0; i < c; i++)
            {
                Vector3 pos = new Vector3(ox + i * gap, oy, 0);
                Vector3 pos2 = new Vector3(ox + i * gap, oy + dy, 0);

                GL.Vertex(pos);
                GL.Vertex(pos2);
            }
            // Horizontal lines use the same count rule, so none is drawn at oy + dy.
            c = Mathf.CeilToInt(dy / gap);
            for (int i = 0; i < c; i++)
            {
                Vector3 pos = new Vector3(ox , oy + i * gap, 0);
                Vector3 pos2 = new Vector3(ox + dx, oy + i * gap, 0);
                GL.Vertex(pos);
                GL.Vertex(pos2);
            }

            GL.End();
            GL.PopMatrix();

        }


    }
}
