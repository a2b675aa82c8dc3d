/*
 * Keeps recorded actions in insertion order. Each Update polls every action and completes and
 * removes the ones whose wait has ended.
 */
using System.Collections.Generic;

namespace Nirvana
{
    public class CustomYieldActionHandler
    {
        private LinkedList<CustomYieldAction> customYieldList;
        public CustomYieldActionHandler()
        {
            customYieldList = new LinkedList<CustomYieldAction>();
        }
        public void Record(CustomYieldAction action)
        {
            customYieldList.AddLast(action);
        }

        public void Update()
        {
            LinkedListNode<CustomYieldAction> it = customYieldList.First;
            while (it != null)
            {
                // Next is read before Remove because a removed node's Next becomes null, which
                // would end the walk early.
                LinkedListNode<CustomYieldAction> next = it.Next;
                CustomYieldAction action = it.Value;
                if (!action.Update())
                {
                    action.Complete();
                    customYieldList.Remove(it);
                }

                it = next;
            }
        }

        /// <summary>
        /// Drops pending actions without running their completion callbacks.
        /// </summary>
        public void Clear()
        {
            customYieldList.Clear();
        }

    }
}
