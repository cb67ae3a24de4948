/*
 * A plan-view map that adds a layer of contour polylines on top of the alignment-based map.
 * GenerateSurfaceInView first clears any earlier contours. It then picks a generator: the
 * user-defined one if set, otherwise the design surface when ShowDesignContours is on. It fills
 * m_MapContourDB with the generated polylines. When any polylines exist, it wraps that database in
 * a GCMapDrawContourTask, inserts the task into the main task relative to m_DrawTemporaryDBTask,
 * and restarts the main task if the map is active. ClearSurfaceInView undoes these steps.
 * CancelDrawing, ResetBuffer and Unintialize act on the contour task as well as on the base map.
 */
#region using

using System;

using Brimeto.Notelib;
using System.Collections.Generic;
using System.Linq;

using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Framework.Map;

using Brimeto.SCS900.Framework.WorkflowArgs;

#endregion
namespace Brimeto.SCS900.Map
{
    /// <summary>
    /// Plan View Map
    /// </summary>
    public class GCPlanMap : GCAlignmentBasedMap
    {
        #region properties
        public override eMapViewMode MapMode
        {
            get
            {
                return eMapViewMode.SCS900MAP_VM_PLANVIEW;
            }
        }
        #endregion

        #region restore in SetUserDefinedContours
        /// <summary>
        /// 用户自定义的等高线生成器
        /// </summary>
        private IContourGenerator m_UserDefinedContourGen;
        #endregion

        #region restore in construct
        /// <summary>
        /// 工程中等高线要素DB
        /// </summary>
        protected MapTemporaryDB m_MapContourDB = new MapTemporaryDB();

        /// <summary>
        /// 绘制控制任务
        /// </summary>
        protected GCMapDrawContourTask m_DrawContourDBTask;
        #endregion
        public GCPlanMap()
        {
            // A null generator means the design surface is used, and then only while
            // ShowDesignContours is on.
            m_UserDefinedContourGen = null;
        }

        #region cancel task
        public override void CancelDrawing()
        {
            // The contour task is cancelled before the base map cancels its own drawing.
            if (m_DrawContourDBTask != null)
            {
                m_DrawContourDBTask.Cancel();
            }

            base.CancelDrawing();
        }
        #endregion

        #region reset buffer
        public override void ResetBuffer()
        {
            base.ResetBuffer();

            if (m_DrawContourDBTask != null)
            {
                m_DrawContourDBTask.ResetBuffer();
            }
        }
        #endregion

        #region ExtentsService
        /// <summary>
        /// 获得Map最大范围,返回工程中的对象范围
        /// </summary>
        public override NLExtents GetMapExtents()
        {
            NLExtents extents = base.GetMapExtents();

            // The contour database adjusts the extents only while the ShowDesignContours option is
            // on. This holds even when the contours came from a user-defined generator.
            if (MapOptionArgs.ShowDesignContours.BoolValue)
            {
                m_MapContourDB.UpdateExtents(extents);
            }

            return extents;
        }
        #endregion

        #region contour generator

        /// <summary>
        /// The generator is only stored here. It takes effect on the next call to
        /// GenerateSurfaceInView.
        /// </summary>
        public override void SetUserDefinedContours(IContourGenerator contourGen)
        {
            m_UserDefinedContourGen = contourGen;
        }

        public override void GenerateSurfaceInView()
        {
            // Clearing first cancels, removes and forgets the previous contour task and empties
            // the database. As a result, at most one contour task is in the main task.
            ClearSurfaceInView();

            IContourGenerator contourGen = null;

            if (m_UserDefinedContourGen != null)
            {
                contourGen = m_UserDefinedContourGen;
            }
            else
            {
                if (MapOptionArgs.ShowDesignContours.BoolValue)
                {
                    contourGen = MainMapClass.theShapeObjectDB.GetDesignSurface();
                }
                else
                {
                    contourGen = null;
                }
            }

            if (contourGen != null)
            {
                List<IMapPolyLine> polyLineList = new List<IMapPolyLine>();

                contourGen.GenerateSurfaceInPlanView(polyLineList);

                for (int i = 0; i < polyLineList.Count; i++)
                {
                    m_MapContourDB.AddTempObject(polyLineList[i]);
                }
            }

            //等高线任务处理
            {
                // When the generator produced no polylines, or there was no generator,
                // m_DrawContourDBTask stays null after the clear above, so no contour task is
                // scheduled.
                if (m_MapContourDB.GetTempObjects().Count() > 0)
                {
                    // Passing true when a user-defined generator is set keeps the task enabled
                    // regardless of the ShowDesignContours option.
                    m_DrawContourDBTask = new GCMapDrawContourTask(m_UserDefinedContourGen != null);

                    m_DrawContourDBTask.SetDataBase(m_MapContourDB);

                    m_MapMainTask.InsertTask(m_DrawContourDBTask, m_DrawTemporaryDBTask);

                    // 如果在等高线生成的时候重新设置等高线绘制任务到 TaskMgr 中
                    if (Active)
                    {
                        // The main task is restarted only when the map is active and has a command
                        // task, so that the newly inserted task runs.
                        if (m_MapMainTask.GetCommandTask() != null)
                        {
                            m_MapMainTask.Start();
                        }
                    }
                }
            }
        }

        public override void ClearSurfaceInView()
        {
            if (m_DrawContourDBTask != null)
            {
                // The task is cancelled and waited on before it leaves the main task. The database
                // is then unbound from it, dropping its back-reference.
                m_DrawContourDBTask.Cancel();

                // 从TaskMgr当中移除 等高线绘制任务
                m_MapMainTask.RemoveTask(m_DrawContourDBTask);
                m_DrawContourDBTask = null;

                m_MapContourDB.SetDrawTask(null);
            }

            //清除所有对象
            m_MapContourDB.RemoveAllTempObjects();
        }

        /// <summary>
        /// The contour task is disposed before the base map is uninitialized. ClearSurfaceInView,
        /// by contrast, only drops its reference without disposing it.
        /// </summary>
        public override void Unintialize()
        {
            if (m_DrawContourDBTask != null)
            {
                m_DrawContourDBTask.Dispose();
                m_DrawContourDBTask = null;
            }

            base.Unintialize();
        }
        #endregion

    }
}
