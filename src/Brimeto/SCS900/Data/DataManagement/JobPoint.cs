using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Data;

namespace Brimeto.SCS900.Data.DataManagement
{
    /// <summary>
    /// A point of the job database: its name, code, location, data group and record type, and the
    /// layer that shows or hides it.
    /// </summary>
    public class JobPoint : IGCPoint
    {
        private readonly string m_sName;
        private readonly string m_sCode;
        private readonly NLLocation m_location;
        private readonly jobDataGroup m_dataGroup;
        private readonly JOB_POINT_RECORD_TYPE m_recordType;
        private readonly JobLayer m_layer;
        private readonly object m_document;

        public JobPoint(string name, string code, NLLocation location, jobPointRecType recordType, jobDataGroup dataGroup, JobLayer layer, object document)
        {
            m_sName = name;
            m_sCode = code;
            m_location = location;
            m_dataGroup = dataGroup;
            m_recordType = new JOB_POINT_RECORD_TYPE { ePointRecType = recordType };
            m_layer = layer;
            m_document = document;
        }

        public NLLocation Location
        {
            get { return m_location; }
        }

        public object OwnerDocument
        {
            get { return m_document; }
        }

        /// <summary>
        /// Name, Description (the code), DataGroup (a jobDataGroup) and RecordType (a
        /// JOB_POINT_RECORD_TYPE); a job point is never a curve point, so Curve is null.
        /// </summary>
        public object this[PointAttributes attribute]
        {
            get
            {
                switch (attribute)
                {
                    case PointAttributes.Name:
                        return m_sName;
                    case PointAttributes.Description:
                        return m_sCode;
                    case PointAttributes.DataGroup:
                        return m_dataGroup;
                    case PointAttributes.RecordType:
                        return m_recordType;
                    default:
                        return null;
                }
            }
        }

        public bool IsControlPoint()
        {
            return m_recordType.ePointRecType == jobPointRecType.Control;
        }

        public bool IsStakeoutPoint()
        {
            return m_recordType.ePointRecType == jobPointRecType.JD_PT_STAKE_IO;
        }

        public IGCLayer GetLayer()
        {
            return m_layer;
        }

        public bool IsVisible()
        {
            return m_layer == null || m_layer.Visible;
        }
    }
}
