/*
 * Draws the fade overlay after this camera renders: while CameraController's drawFade is set, it
 * fills the whole screen in pixel coordinates with fadeColor, using an alpha-blended material
 * built in Awake.
 */
using UnityEngine;

public class CameraModifier : MonoBehaviour
{
    public Material black;

    void Awake ()
    {
        black = new Material("Shader \"\" { SubShader { Pass { Blend SrcAlpha OneMinusSrcAlpha Fog { Mode Off } Color (0,0,0,0) } } }");
    }

    void OnPostRender()
    {
        if (CameraController.@get.drawFade)
        {
            GL.PushMatrix();

            GL.LoadIdentity();
            GL.LoadPixelMatrix();

            black.SetPass(0);

            GL.Color(CameraController.@get.fadeColor);
            float w = Screen.width;
            float h = Screen.height;
            GL.Begin(GL.QUADS);
            // The quad's corners run from (0,0) to the screen size in the pixel matrix loaded
            // above.
            GL.Vertex3(0, h, 1);
            GL.Vertex3(w, h, 1);
            GL.Vertex3(w, 0, 1);
            GL.Vertex3(0, 0, 1);
            GL.End();

            GL.PopMatrix();
        }
    }
}
