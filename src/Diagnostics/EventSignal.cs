using System;
using System.Collections.Generic;
using Nirvana;

namespace Diagnostics
{
    /// <summary>
    /// A list of listeners that a dispatch calls in the order they registered. A listener may
    /// dispose its own handle, or another's, while it is being called.
    /// </summary>
    internal sealed class EventSignal
    {
        private LinkedList<Action<object[]>> listeners = new LinkedList<Action<object[]>>();

        internal SignalHandle Register(Action<object[]> listener)
        {
            LinkedListNode<Action<object[]>> node = this.listeners.AddLast(listener);
            return new SignalHandle(() =>
            {
                if (node.List != null)
                    this.listeners.Remove(node);
            });
        }

        internal void Dispatch(object[] args)
        {
            LinkedListNode<Action<object[]>>[] nodes = new LinkedListNode<Action<object[]>>[this.listeners.Count];
            int count = 0;
            for (LinkedListNode<Action<object[]>> node = this.listeners.First; node != null; node = node.Next)
                nodes[count++] = node;

            foreach (LinkedListNode<Action<object[]>> node in nodes)
            {
                // A listener disposed during this dispatch is skipped.
                if (node.List != null)
                    node.Value(args);
            }
        }
    }
}
