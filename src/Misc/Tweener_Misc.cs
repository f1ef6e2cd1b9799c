/*
 * Builds sequences from a node's tweens and from settings markers. Name and Loops return empty
 * sequences whose id holds an Option. Add spots these markers, applies their setting to the
 * sequence it is building and kills the marker, so they can go anywhere among the items.
 */
using System;
using DG.Tweening;

namespace Dorletra.Application.Misc
{
    /// <summary>
    /// Sequences of a node's tweens. Name and Loops give items that set up the sequence they are
    /// passed to instead of playing in it.
    /// </summary>
    public static class Tweener_Misc
    {
        private class Option
        {
            public Action<Sequence> apply;
        }

        public static Sequence Sequence(Node node, Tween[] items)
        {
            return Add(node, items, false);
        }

        public static Sequence Spawn(Node node, Tween[] items)
        {
            return Add(node, items, true);
        }

        public static Tween Finish(Node node, TweenCallback callback)
        {
            // Runs the callback when its turn comes in a sequence, for example after a Delay.
            return DOTween.Sequence().AppendCallback(callback).SetTarget(node);
        }

        public static Tween Name(Node node, string name)
        {
            return Setting(node, sequence => sequence.SetId(name));
        }

        public static Tween Loops(Node node)
        {
            // A loop count of -1 repeats the sequence without end.
            return Setting(node, sequence => sequence.SetLoops(-1));
        }

        private static Tween Setting(Node node, Action<Sequence> apply)
        {
            return DOTween.Sequence().SetId(new Option { apply = apply }).SetTarget(node);
        }

        private static Sequence Add(Node node, Tween[] items, bool join)
        {
            Sequence sequence = DOTween.Sequence().SetTarget(node);
            foreach (Tween item in items)
            {
                Option option = item.id as Option;
                if (option != null)
                {
                    option.apply(sequence);
                    // The marker has no steps, so it is killed rather than added.
                    item.Kill();
                }
                else if (join)
                {
                    sequence.Join(item);
                }
                else
                {
                    sequence.Append(item);
                }
            }
            return sequence;
        }
    }
}
