/*
 * Holds items with extents in a tree whose root node is created only on the first Insert, using
 * the extents, minimum node area and bucket size stored by the constructor. Count, Query and
 * ForEach forward to that root, and while it is absent they give zero, nothing or no calls. Clear
 * drops the root, so the next Insert starts a fresh root with the same parameters.
 */
using System;
using System.Collections.Generic;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Map
{
    public class GCQuadTree<T> where T : IGCExtents
    {
        protected GCQuadTreeNode<T> m_root;
        protected NLExtents m_extents;
        protected double m_dMinNodeAreaSize;
        protected int m_iMaxBucketSize;

        public GCQuadTree(NLExtents extents, double dMinNodeAreaSize, int iMaxBucketSize)
        {
            m_extents = extents;
            m_dMinNodeAreaSize = dMinNodeAreaSize;
            m_iMaxBucketSize = iMaxBucketSize;
        }

        public NLExtents Extent
        {
            get { return m_extents; }
        }

        public int Count
        {
            get { return m_root == null ? 0 : m_root.Count; }
        }

        public void Insert(T item)
        {
            if (m_root == null)
            {
                // Construct the node on first use.
                m_root = new GCQuadTreeNode<T>(m_extents, m_dMinNodeAreaSize, m_iMaxBucketSize);
            }

            m_root.Insert(item);
        }

        public void Clear()
        {
            if (m_root == null)
                return;

            m_root = null;
        }

        /// <summary>
        /// Because this is an iterator, the root check runs when enumeration starts, not when Query
        /// is called.
        /// </summary>
        public IEnumerable<T> Query(NLExtents area, Predicate<T> match)
        {
            if (m_root == null)
                yield break;

            foreach (T obj in m_root.Query(area, match))
                yield return obj;
        }

        public void ForEach(QTAction action)
        {
            if (m_root == null)
                return;

            m_root.ForEach(action);
        }

        public delegate void QTAction(GCQuadTreeNode<T> node);
    }
}
