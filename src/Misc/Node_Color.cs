/*
 * Reads and writes a node's colour through the first of camera, renderer and UI text that the node
 * has. GetColor and SetColor follow the same order, so a colour that is read and written back
 * lands on the same component.
 */
using UnityEngine;

namespace Dorletra.Application.Misc
{
    /// <summary>
    /// Colour of a node: a camera's background colour, else its renderer's or UI text's colour.
    /// </summary>
    public static class Node_Color
    {
        public static Color GetColor(Node node)
        {
            Camera camera = node.GetComponent<Camera>();
            if (camera != null)
            {
                return camera.backgroundColor;
            }
            Renderer renderer = node.GetComponent<Renderer>();
            if (renderer != null)
            {
                return renderer.material.color;
            }
            UnityEngine.UI.Text text = node.GetComponent<UnityEngine.UI.Text>();
            if (text != null)
            {
                return text.color;
            }
            // White when the node has none of the three; SetColor then changes nothing, so SetFade
            // leaves such a node as it is.
            return Color.white;
        }

        public static void SetColor(Node node, Color color)
        {
            Camera camera = node.GetComponent<Camera>();
            Renderer renderer = node.GetComponent<Renderer>();
            UnityEngine.UI.Text text = node.GetComponent<UnityEngine.UI.Text>();
            if (camera != null)
            {
                camera.backgroundColor = color;
            }
            else if (renderer != null)
            {
                renderer.material.color = color;
            }
            else if (text != null)
            {
                text.color = color;
            }
        }

        public static void SetFade(Node node, double alpha)
        {
            // Only alpha changes; r, g and b are written back as they were read.
            Color color = GetColor(node);
            color.a = (float)alpha;
            SetColor(node, color);
        }
    }
}
