/*
 * Keeps instances of one prefab as children of the pool and hands out hidden ones before it makes
 * new ones, so the list only grows. Clear, Pause and Resume pass the call to every instance made
 * so far, whether shown or not.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dorletra
{
    /// <summary>
    /// A prefab and its instances under the pool. Destroyed instances are reused by Create.
    /// </summary>
    public class Pool : MonoBehaviour
    {
        [Header("Pool references")]
        public Node prefab;

        protected List<Node> elements = new List<Node>();

        public virtual Node Create()
        {
            // The first hidden instance is reused; a new one is made only when all are shown.
            Node element = elements.Find(node => !node.states.create);
            if (element == null)
            {
                element = Instantiate(prefab, transform);
                elements.Add(element);
            }
            return element.Create();
        }

        public virtual List<Node> GetElements()
        {
            return elements;
        }

        public virtual void Clear()
        {
            foreach (Node element in elements)
            {
                element.Destroy(true);
            }
        }

        public virtual void Pause()
        {
            foreach (Node element in elements)
            {
                element.Pause();
            }
        }

        public virtual void Resume()
        {
            foreach (Node element in elements)
            {
                element.Resume();
            }
        }
    }
}
