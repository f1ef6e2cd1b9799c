/*
 * Makes an empty sequence that only waits, to be placed between the steps of a Sequence.
 */
using DG.Tweening;

namespace Dorletra.Application.Misc
{
    public static class Tweener_Delay
    {
        public static Tween Delay(Node node, double duration)
        {
            return DOTween.Sequence().AppendInterval((float)duration).SetTarget(node);
        }
    }
}
