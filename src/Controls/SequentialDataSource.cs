/*
 * Supplies items to a looping selector from a fixed sequence and treats that sequence as a ring,
 * so moving past either end wraps to the other. Neighbours are found by a linear search for the
 * first stored value that equals the given item, so duplicates resolve to their first occurrence.
 * The selected item is tracked as a list node, and setting it raises SelectionChanged with the old
 * and new values.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Microsoft.Phone.Controls.Primitives;

namespace UIFramework.Controls
{
    public class SequentialDataSource : ILoopingSelectorDataSource
    {
        private readonly LinkedList<object> _list;
        private LinkedListNode<object> _current;

        public SequentialDataSource(IEnumerable<object> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items", "Invalid parameter.");
            }

            _list = new LinkedList<object>(items);
            _current = _list.First;
        }

        public object GetNext(object relativeTo)
        {
            object response = null;
            var node = FindNode(relativeTo);
            // Moving past the last node wraps to the first: with items 1, 2, 3, GetNext(3) returns
            // 1, and a single item is its own neighbour.
            var next = node.Next;
            if (next != null)
            {
                response = next.Value;
            }
            else
            {
                response = _list.First.Value;
            }

            return response;
        }

        public object GetPrevious(object relativeTo)
        {
            object response = null;
            var node = FindNode(relativeTo);
            // Moving before the first node wraps to the last, so GetPrevious(1) returns 3 for the
            // same items.
            var previous = node.Previous;
            if (previous != null)
            {
                response = previous.Value;
            }
            else
            {
                response = _list.Last.Value;
            }

            return response;
        }

        public object SelectedItem
        {
            get
            {
                return _current.Value;
            }
            set
            {
                // A null assignment is ignored and raises no event.
                if (value != null)
                {
                    var current = FindNode(value);
                    var prev = _current == null ? null : _current.Value;
                    _current = current;
                    var handler = SelectionChanged;
                    if (handler != null)
                    {
                        handler(this, new SelectionChangedEventArgs(new object[] { prev }, new object[] { _current.Value }));
                    }
                }
            }
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        /// <summary>
        /// Returns the first node whose stored value's Equals accepts obj, or null when no node
        /// matches.
        /// </summary>
        private LinkedListNode<object> FindNode(object obj)
        {
            var current = _list.First;
            while (current != null && !current.Value.Equals(obj))
            {
                current = current.Next;
            }
            return current;
        }
    }
}
