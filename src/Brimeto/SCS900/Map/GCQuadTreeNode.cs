/*
 * Stores items that have rectangular extents in a quadtree node that splits into four equal child
 * quadrants once its bucket is full, so area queries can skip whole branches. Insert pushes each
 * item down to the deepest child whose bounds fully contain it, and items that straddle a quadrant
 * border stay in the parent. Query, Count, SubTreeContents and ForEach all recurse over the same
 * child list, which holds either zero or four nodes. Splitting stops once a node's area falls to
 * the minimum area size, and from then on a leaf keeps taking items beyond its bucket limit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Map
{
    public partial class GCQuadTreeNode<T> where T : IGCExtents
    {
        /// <summary>
        /// Area threshold: a node whose width times height is at or below this value never splits.
        /// </summary>
        protected double m_dMinNodeAreaSize;
        /// <summary>
        /// Number of items a leaf holds before Insert tries to split it.
        /// </summary>
        protected int m_iMaxBucketSize;
        /// <summary>
        /// Depth below the root. It stays 0 for a node built by the constructor alone, and
        /// CreateSubNodes sets each child to the parent's level plus one. Insert uses 0 to let the
        /// root accept items that lie outside its bounds.
        /// </summary>
        protected int m_iLevel;
        private NLExtents m_nodeExtents;
        private List<T> m_listItems;
        /// <summary>
        /// Either empty or exactly four children, since CreateSubNodes runs only while this list is
        /// empty and adds all four or none.
        /// </summary>
        private List<GCQuadTreeNode<T>> m_listNodes;

        public GCQuadTreeNode(NLExtents extents, double dMinNodeAreaSize, int iMaxBucketSize)
        {
            m_nodeExtents = extents;
            m_dMinNodeAreaSize = dMinNodeAreaSize;
            m_iMaxBucketSize = iMaxBucketSize;
            m_listItems = new List<T>();
            m_listNodes = new List<GCQuadTreeNode<T>>();
        }

        /// <summary>
        /// Checks only this node's own lists, so a node with four empty children and no items of
        /// its own reports false.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (m_nodeExtents.IsEmpty())
                {
                    return true;
                }

                if (m_listNodes.Count == 0 && m_listItems.Count == 0)
                {
                    return true;
                }

                return false;
            }
        }

        public NLExtents Bounds
        {
            get
            {
                return m_nodeExtents;
            }
        }

        /// <summary>
        /// Recurses over the whole subtree on every call, so the cost grows with the number of
        /// nodes.
        /// </summary>
        public int Count
        {
            get
            {
                int count = 0;

                foreach (GCQuadTreeNode<T> node in m_listNodes)
                {
                    count += node.Count;
                }

                count += Contents.Count;

                return count;
            }
        }

        /// <summary>
        /// Yields depth-first: each child's subtree comes before this node's own items.
        /// </summary>
        public IEnumerable<T> SubTreeContents
        {
            get
            {
                foreach (GCQuadTreeNode<T> node in m_listNodes)
                {
                    foreach (T item in node.SubTreeContents)
                    {
                        yield return item;
                    }
                }

                foreach (T item in Contents)
                {
                    yield return item;
                }
            }
        }

        public List<T> Contents
        {
            get
            {
                return m_listItems;
            }
        }

        /// <summary>
        /// A null match or a null query area turns that filter off; with both null, every item in
        /// the subtree is returned.
        /// </summary>
        public IEnumerable<T> Query(NLExtents queryArea, Predicate<T> match)
        {
            foreach (T item in Contents)
            {
                if (match != null && !match(item))
                {
                    continue;
                }

                if (queryArea != null && !queryArea.IsIntersectWith(item.Extent))
                {
                    continue;
                }

                yield return item;
            }

            // Items in a child lie wholly inside that child's bounds, because Insert below the
            // root stores only contained items. That lets each branch be chosen by comparing
            // bounds alone.
            foreach (GCQuadTreeNode<T> node in m_listNodes)
            {
                if (node.IsEmpty)
                {
                    continue;
                }

                if (queryArea != null)
                {
                    if (node.Bounds.Contains(queryArea))
                    {
                        foreach (T item in node.Query(queryArea, match))
                        {
                            yield return item;
                        }
                    }
                    else if (queryArea.Contains(node.Bounds))
                    {
                        // A child that lies wholly inside the query area cannot hold an item that
                        // misses it, so its subtree is returned with the match filter only and no
                        // per-item intersection test.
                        foreach (T item in node.SubTreeContents)
                        {
                            if (match != null && !match(item))
                            {
                                continue;
                            }

                            yield return item;
                        }
                    }
                    else if (node.Bounds.IsIntersectWith(queryArea))
                    {
                        // Partial overlap recurses so the child's own per-item tests apply. A
                        // child fully apart from the query area fits none of these branches and is
                        // skipped.
                        foreach (T item in node.Query(queryArea, match))
                        {
                            yield return item;
                        }
                    }
                }
                else
                {
                    foreach (T item in node.Query(queryArea, match))
                    {
                        yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// Example with a bucket size of 2: a third item splits the leaf, the two held items move
        /// into the first quadrant that fully contains each, then the new item is placed the same
        /// way. Anything that crosses a quadrant border stays here.
        /// </summary>
        public void Insert(T item)
        {
            // Below the root, an item outside the bounds is dropped silently. Parents call Insert
            // only on children whose bounds contain the item.
            if (m_iLevel != 0 && !m_nodeExtents.Contains(item.Extent))
            {
                return;
            }

            if (m_listNodes.Count == 0)
            {
                if (Contents.Count < m_iMaxBucketSize)
                {
                    Contents.Add(item);
                    return;
                }

                CreateSubNodes();

                // CreateSubNodes adds nothing once the area is at or below the minimum, so the
                // item is kept here even though the bucket is full.
                if (m_listNodes.Count == 0)
                {
                    Contents.Add(item);
                    return;
                }

                // Items are copied out and the list cleared before they are spread out, so items
                // that fit no quadrant can be added back to this same list.
                List<T> listTemp = new List<T>();
                listTemp.AddRange(Contents);
                Contents.Clear();

                foreach (T temp in listTemp)
                {
                    bool bInserted = false;
                    foreach (GCQuadTreeNode<T> node in m_listNodes)
                    {
                        if (node.Bounds.Contains(temp.Extent))
                        {
                            node.Insert(temp);
                            bInserted = true;
                            break;
                        }
                    }

                    if (!bInserted)
                    {
                        Contents.Add(temp);
                    }
                }          
            }

            // Reached both after a split and for a node that already had children. The first child
            // in list order that contains the item wins, which matters only for extents on a
            // shared border.
            foreach (GCQuadTreeNode<T> node in m_listNodes)
            {
                if (node.Bounds.Contains(item.Extent))
                {
                    node.Insert(item);
                    return;
                }
            }

            Contents.Add(item);
        }

        /// <summary>
        /// Pre-order walk: the action sees each node before its children.
        /// </summary>
        public void ForEach(GCQuadTree<T>.QTAction action)
        {
            action(this);

            foreach (GCQuadTreeNode<T> node in m_listNodes)
            {
                node.ForEach(action);
            }
        }

        /// <summary>
        /// Quarters the node in list order: at the location, y plus half the height, x plus half
        /// the width, and both. Example: extents at (0,0) sized 10 by 8 give 5 by 4 children at
        /// (0,0), (0,4), (5,0) and (5,4); with a minimum area of 80 or more, none are made.
        /// </summary>
        protected void CreateSubNodes()
        {
            double halfWidth = m_nodeExtents.Width / 2.0;
            double halfHeight = m_nodeExtents.Height / 2.0;

            if (m_nodeExtents.Height * m_nodeExtents.Width <= m_dMinNodeAreaSize)
            {
                return;
            }

            // Level is set through object initializers because the constructor leaves it at 0.
            int level = m_iLevel + 1;

            m_listNodes.Add(new GCQuadTreeNode<T>(new NLExtents(m_nodeExtents.Location(), halfWidth, halfHeight), m_dMinNodeAreaSize, m_iMaxBucketSize) { m_iLevel = level });
            m_listNodes.Add(new GCQuadTreeNode<T>(new NLExtents(new NLLocation(m_nodeExtents.Location().x, m_nodeExtents.Location().y + halfHeight), halfWidth, halfHeight), m_dMinNodeAreaSize, m_iMaxBucketSize) { m_iLevel = level });
            m_listNodes.Add(new GCQuadTreeNode<T>(new NLExtents(new NLLocation(m_nodeExtents.Location().x + halfWidth, m_nodeExtents.Location().y), halfWidth, halfHeight), m_dMinNodeAreaSize, m_iMaxBucketSize) { m_iLevel = level });
            m_listNodes.Add(new GCQuadTreeNode<T>(new NLExtents(new NLLocation(m_nodeExtents.Location().x + halfWidth, 
                                              m_nodeExtents.Location().y + halfHeight), halfWidth, halfHeight), m_dMinNodeAreaSize, m_iMaxBucketSize) { m_iLevel = level });
        }
    }
}
