/*
 * Builds DOTween tweens on a node's colour through Node_Color, each targeted at the node so that
 * the node's stop and pause helpers reach it.
 */
using DG.Tweening;
using UnityEngine;

namespace Dorletra.Application.Misc
{
    public static class Tweener_Color
    {
        public static Tween Color(Node node, double duration, UnityEngine.Color color)
        {
            return DOTween.To(() => Node_Color.GetColor(node), value => Node_Color.SetColor(node, value), color, (float)duration).SetTarget(node);
        }

        public static Tween Color(Node node, double duration, double r, double g, double b, double a)
        {
            return Color(node, duration, new UnityEngine.Color((float)r, (float)g, (float)b, (float)a));
        }

        public static Tween Fade(Node node, double duration, double alpha)
        {
            // Tweens alpha alone; every step reads the colour again, so a colour changed in the
            // meantime keeps its r, g and b.
            return DOTween.To(() => Node_Color.GetColor(node).a, value => Node_Color.SetFade(node, value), (float)alpha, (float)duration).SetTarget(node);
        }
    }
}
