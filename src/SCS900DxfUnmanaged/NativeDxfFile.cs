using System;
using System.Collections.Generic;
using Brimeto.Notelib;
using SCS900MapUnmanaged;

namespace SCS900DxfUnmanaged
{
    /// <summary>
    /// The layers and entities of a DXF file, filled by NativeDxfReader.ReadDXF. The file owns the
    /// handles of its entities and frees them when disposed.
    /// </summary>
    public class NativeDxfFile : IDisposable
    {
        private readonly List<NativeDxfLayer> m_layers = new List<NativeDxfLayer>();
        private readonly List<DxfEntityData> m_entities = new List<DxfEntityData>();
        /// <summary>The extents GetExtents computed, of all entities [0] and of the visible ones [1].</summary>
        private readonly NativeDxfExtents[] m_extents = new NativeDxfExtents[2];
        /// <summary>The entities are another file's, which frees their handles.</summary>
        private readonly bool m_bEntitiesOfAnotherFile;

        public NativeDxfFile()
        {
        }

        /// <summary>A file of entities handed in from another file, such as the zones of a work order.</summary>
        public NativeDxfFile(List<NativeDxfEntity> entities)
        {
            foreach (NativeDxfEntity entity in entities)
                m_entities.Add(entity.m_data);
            m_bEntitiesOfAnotherFile = true;
        }

        ~NativeDxfFile()
        {
            Dispose();
        }

        public virtual void Dispose()
        {
            if (!m_bEntitiesOfAnotherFile)
            {
                foreach (DxfEntityData entity in m_entities)
                    NativeBridge.DeleteObject(entity.Handle);
            }
            m_entities.Clear();
            SetEmptyExtents();
            GC.SuppressFinalize(this);
        }

        internal List<DxfEntityData> Entities
        {
            get { return m_entities; }
        }

        /// <summary>
        /// The extent of the entities: with bVisibleOnly those on layers that are not frozen, else
        /// all. It is kept until SetEmptyExtents (called when layers are frozen or thawed).
        /// </summary>
        public NativeDxfExtents GetExtents(bool bVisibleOnly)
        {
            int index = bVisibleOnly ? 1 : 0;
            if (m_extents[index] == null)
            {
                NLExtents extents = new NLExtents();
                foreach (DxfEntityData entity in m_entities)
                {
                    if (!bVisibleOnly || !entity.Layer.m_bFrozen)
                        extents.UnionExtents(entity.Extents);
                }
                m_extents[index] = new NativeDxfExtents(extents);
            }
            return m_extents[index];
        }

        /// <summary>Forgets the extents, so the next GetExtents computes them again.</summary>
        public void SetEmptyExtents()
        {
            m_extents[0] = m_extents[1] = null;
        }

        public NativeDxfLayer GetLayer(int index)
        {
            return m_layers[index];
        }

        public int GetLayerCount()
        {
            return m_layers.Count;
        }

        internal NativeDxfLayer GetOrAddLayer(string name)
        {
            NativeDxfLayer layer = m_layers.Find(e => e.LayerName() == name);
            if (layer == null)
            {
                layer = new NativeDxfLayer(name);
                m_layers.Add(layer);
            }
            return layer;
        }

        internal void AddEntity(DxfEntityData entity)
        {
            foreach (NLLocation point in entity.Outline())
                entity.Extents.AddPoint(point);
            entity.Handle = NativeBridge.NewObject(entity);
            entity.Layer.m_iEntityCount++;
            m_entities.Add(entity);
        }

        /// <summary>
        /// The next entity from index on that is visible (when asked) and matches, or null at the
        /// end; index moves past it.
        /// </summary>
        internal NativeDxfEntity Next(ref int index, bool bVisibleOnly, Predicate<DxfEntityData> match)
        {
            while (index < m_entities.Count)
            {
                DxfEntityData entity = m_entities[index++];
                if ((!bVisibleOnly || !entity.Layer.m_bFrozen) && (match == null || match(entity)))
                    return new NativeDxfEntity(entity.Handle, false);
            }
            return null;
        }
    }
}
