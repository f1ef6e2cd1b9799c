/*
 * Tweens a node's local position and scale, targeting the node so that its stop and pause helpers
 * reach the tween.
 */
using DG.Tweening;
using UnityEngine;

namespace Dorletra.Application.Misc
{
    public static class Tweener_Move
    {
        public static Tween Move(Node node, double duration, double x, double y, double z)
        {
            return DOTween.To(() => node.transform.localPosition, value => node.transform.localPosition = value, new Vector3((float)x, (float)y, (float)z), (float)duration).SetTarget(node);
        }

        public static Tween MoveBy(Node node, double duration, double x, double y, double z)
        {
            // SetRelative makes x, y and z an offset from the start: MoveBy(1, 0, 2, 0) raises the
            // node by 2 over one second.
            return Move(node, duration, x, y, z).SetRelative();
        }

        public static Tween Scale(Node node, double duration, double scale)
        {
            return DOTween.To(() => node.transform.localScale, value => node.transform.localScale = value, Vector3.one * (float)scale, (float)duration).SetTarget(node);
        }
    }
}
