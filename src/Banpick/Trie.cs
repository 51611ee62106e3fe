using System.Collections.Generic;

namespace Banpick
{
    /// <summary>
    /// Prefix tree of sampled draft completions: each path is a sequence of champion indexes, and
    /// paths that share a prefix share nodes. Node 0 is the root.
    /// </summary>
    public class Trie
    {
        // Children of each node, keyed by the champion index on the edge; insertion order is kept.
        private readonly List<Dictionary<int, int>> Children = new List<Dictionary<int, int>>();

        public Trie()
        {
            Children.Add(new Dictionary<int, int>());
        }

        public void Add(List<int> path)
        {
            var node = 0;
            foreach (var value in path)
            {
                if (!Children[node].TryGetValue(value, out var next))
                {
                    next = Children.Count;
                    Children.Add(new Dictionary<int, int>());
                    Children[node].Add(value, next);
                }

                node = next;
            }
        }

        /// <summary>
        /// The root's child for a first move, or -1 when no sampled path starts with it.
        /// </summary>
        public int GetNode(int value)
        {
            return Children[0].TryGetValue(value, out var node) ? node : -1;
        }

        public IEnumerable<(int, int)> GetNext(int node)
        {
            foreach (var child in Children[node])
            {
                yield return (child.Value, child.Key);
            }
        }
    }
}
