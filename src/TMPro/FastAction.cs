/*
 * Ordered sets of parameterless and one- to three-argument callbacks: Add appends a delegate
 * unless an equal one is already held, Remove unlinks it through a dictionary that maps each
 * delegate to its list node, and Call invokes the rest in the order they were added. The list and
 * the dictionary must hold the same delegates, which is why Add and Remove always change both
 * together.
 */
using System.Collections.Generic;

namespace TMPro
{
    public class FastAction
    {
        /// <summary>
        /// The linked list keeps call order and lets a node be removed without a search; lookup
        /// finds that node directly and doubles as the duplicate check.
        /// </summary>
        private LinkedList<System.Action> delegates = new LinkedList<System.Action>();
        private Dictionary<System.Action, LinkedListNode<System.Action>> lookup = new Dictionary<System.Action, LinkedListNode<System.Action>>();

        public void Add(System.Action rhs)
        {
            // Delegates compare by target and method, so adding the same method on the same object
            // twice registers it once; a null argument throws from the dictionary.
            if (lookup.ContainsKey(rhs))
            {
                return;
            }

            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(System.Action rhs)
        {
            LinkedListNode<System.Action> node;
            // Removing a delegate that was never added does nothing.
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call()
        {
            // A callback that removes its own entry while being called ends the loop there,
            // because a removed node's Next is null; a delegate added during the pass is linked at
            // the end and so is called in the same pass.
            for (var current = delegates.First; current != null; current = current.Next)
            {
                current.Value();
            }
        }
    }

    /// <summary>
    /// Same scheme as the parameterless version, with the argument handed unchanged to each
    /// callback in turn.
    /// </summary>
    public class FastAction<A>
    {
        private LinkedList<System.Action<A>> delegates = new LinkedList<System.Action<A>>();
        private Dictionary<System.Action<A>, LinkedListNode<System.Action<A>>> lookup = new Dictionary<System.Action<A>, LinkedListNode<System.Action<A>>>();

        public void Add(System.Action<A> rhs)
        {
            if (lookup.ContainsKey(rhs))
            {
                return;
            }

            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(System.Action<A> rhs)
        {
            LinkedListNode<System.Action<A>> node;
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call(A a)
        {
            for (var current = delegates.First; current != null; current = current.Next)
            {
                current.Value(a);
            }
        }
    }

    public class FastAction<A, B>
    {
        private LinkedList<System.Action<A, B>> delegates = new LinkedList<System.Action<A, B>>();
        private Dictionary<System.Action<A,B>, LinkedListNode<System.Action<A,B>>> lookup = new Dictionary<System.Action<A,B>, LinkedListNode<System.Action<A,B>>>();

        public void Add(System.Action<A, B> rhs)
        {
            if (lookup.ContainsKey(rhs))
            {
                return;
            }

            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(System.Action<A, B> rhs)
        {
            LinkedListNode<System.Action<A,B>> node;
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call(A a, B b)
        {
            for (var current = delegates.First; current != null; current = current.Next)
            {
                current.Value(a, b);
            }
        }
    }

    public class FastAction<A, B, C>
    {
        private LinkedList<System.Action<A, B, C>> delegates = new LinkedList<System.Action<A, B, C>>();
        private Dictionary<System.Action<A,B,C>, LinkedListNode<System.Action<A,B,C>>> lookup = new Dictionary<System.Action<A,B,C>, LinkedListNode<System.Action<A,B,C>>>();

        public void Add(System.Action<A, B, C> rhs)
        {
            if (lookup.ContainsKey(rhs))
            {
                return;
            }

            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(System.Action<A, B, C> rhs)
        {
            LinkedListNode<System.Action<A,B,C>> node;
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call(A a, B b, C c)
        {
            for (var current = delegates.First; current != null; current = current.Next)
            {
                current.Value(a, b, c);
            }
        }
    }
}
