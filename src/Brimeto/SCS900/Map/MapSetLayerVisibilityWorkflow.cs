/*
 * Changes map layer visibility through a workflow whose one panel task is both its initial and
 * final task, so the real work is done by the final command. SetLayerVisibilityCommand.OnExecute
 * groups layers by name into LayerEntry objects. It takes the DXF layers of the selected map
 * first, when that map is a GCAlignmentBasedMap, then the layers of points and polylines in the
 * shape database, counting entities per name. It then applies each entry's ShowLayers flag to the
 * matching DXF layers and shapes, forcing the quick-align layers' flags first, and cancels drawing
 * on the map view.
 */
using System.Collections.Generic;
using Brimeto.SCS900.Framework.Workflow;
using Brimeto.SCS900.Map;


namespace Brimeto.SCS900.Map
{
	public class MapSetLayerVisibilityWorkflow : MapBasePanelWorkflow
	{
		public override Brimeto.Notelib.NLSmartString WorkflowName
		{
			get { return null; }
		}

		protected override WorkflowCommand OnCreateFinalCommand(WorkflowPanelTask task)
		{
			return new SetLayerVisibilityCommand(task); 
		}

		public MapSetLayerVisibilityWorkflow(IWorkflowArgs args) : base(args)
		{
			LayerVisibilityPanelTask task = new LayerVisibilityPanelTask(this.Args);
			AddInitialTask(task);
			SetFinalTask(task);
		}

	}

	/// <summary>
	/// Has no panel content or checks: panel creation, validation (with a null message) and the
	/// action all report success.
	/// </summary>
	class LayerVisibilityPanelTask : WorkflowPanelTask
	{
		public override Brimeto.Notelib.NLSmartString TaskName
		{
			get { return null; }
		}
		public LayerVisibilityPanelTask(IWorkflowArgs args) : base(args)
		{
		}

		protected override bool OnCreatePanel(Brimeto.SCS900.UI.IGCExpandablePanel panel, Brimeto.SCS900.UI.IGCUIFactory UIFactory)
		{
			return true;
		}

		protected override bool OnValidateData(out Brimeto.Notelib.NLSmartString errorMsg)
		{
			errorMsg = null;
			return true;
		}

		protected override bool OnAction()
		{
			return true;
		}
	}

	// The actual work of changing the layer visibility parameters is done in the command
	class SetLayerVisibilityCommand : SynchronousCommand
	{
		public override bool IsCancelEnabled
		{
			get { return false; }
		}

		/// <summary>
		/// Collects every DXF layer that shares one name; EntityCount sums their entity counts
		/// through AddLayer, and OnExecute also adds one for each point or polyline on that name.
		/// </summary>
		internal class LayerEntry
		{
			public int EntityCount;
			public string LayerName;
			List<SCS900DxfUnmanaged.NativeDxfLayer> m_dxfLayers = new List<SCS900DxfUnmanaged.NativeDxfLayer>();

			public LayerEntry()
			{
			}

			public void AddLayer(SCS900DxfUnmanaged.NativeDxfLayer layer)
			{
				m_dxfLayers.Add(layer);
				EntityCount += layer.GetEntityCount();
			}

			public override string ToString()
			{
				return LayerName + ": " + EntityCount + " features";
			}

			public void SetLayerVisible(bool visible)
			{
				// Frozen is the inverse of visible, so showing a layer unfreezes each DXF layer
				// grouped under its name.
				foreach (SCS900DxfUnmanaged.NativeDxfLayer dxfLayer in m_dxfLayers)
					dxfLayer.m_bFrozen = !visible;

				// Loop through all shapes in the database and see whether they are on this layer
				foreach (Framework.Data.IGCPoint point in MainMapClass.theShapeObjectDB.GetAllPoints(new Notelib.NLExtents()))
				{
					// Shapes with no layer belong to no entry and are left unchanged.
					if (point.GetLayer() == null)
						continue;
					if (LayerName == point.GetLayer().LayerName())
						point.GetLayer().Visible = visible;
				}

				// Loop through all shapes in the database and see whether they are on this layer
				foreach (Framework.Data.IGCPolyline polyline in MainMapClass.theShapeObjectDB.GetPolylines(new Notelib.NLExtents()))
				{
					if (polyline.GetLayer() == null)
						continue;
					if (LayerName == polyline.GetLayer().LayerName())
						polyline.GetLayer().Visible = visible;
				}
			}
		}
		
		List<LayerEntry> m_layerList = new List<LayerEntry>();

		public SetLayerVisibilityCommand(WorkflowPanelTask task) : base(task)
		{
		}

		protected override bool OnExecute()
		{
			string scs300_quickalign_layer_name = "SCS300_QUICKALIGN_LAYER";
			bool force_new_alignment_visible;
			object forceVisibleArg;
			Framework.Map.IGCAlignmentBasedMap mapView = Args.GetData(WorkflowData.MAP_SELECTED) as Framework.Map.IGCAlignmentBasedMap;
			string scs300_quickalign_layer = Args.GetData(WorkflowData.QUICKALIGN_LAYER) as string;
			// A missing argument means the quick-align layer is forced visible; a present one is
			// unboxed as a bool.
			forceVisibleArg = Args.GetData(WorkflowData.MAP_FORCE_NEW_ALIGNMENT_LAYER_VISIBLE);
			if (forceVisibleArg != null)
				force_new_alignment_visible = (bool)forceVisibleArg;
			else
				force_new_alignment_visible = true;

			// For any other map view the DXF layers are skipped, but shape layers are still
			// collected below.
			Map.GCAlignmentBasedMap theMap = mapView as Map.GCAlignmentBasedMap;
			if (theMap != null)
			{
				// First, setup a list of the available DXF layers
				foreach (SCS900DxfUnmanaged.NativeDxfLayer dxfLayer in theMap.GetDxfLayers())
				{
					LayerEntry layer;
					// Entries are matched by name, so DXF layers with the same name share one
					// entry: two layers named Roads with 5 and 3 entities give one entry with
					// EntityCount 0 + 5 + 3 = 8.
					if (!m_layerList.Exists(delegate(LayerEntry lc)
																{
																	return lc.LayerName == dxfLayer.LayerName(); })
															)
					{
						layer = new LayerEntry();
						m_layerList.Add(layer);
						layer.LayerName = dxfLayer.LayerName();
						layer.EntityCount = 0;
					}
					else
						layer = m_layerList.Find(delegate(LayerEntry lc)
																{
																	return lc.LayerName == dxfLayer.LayerName(); }
																); 

					layer.AddLayer(dxfLayer);
				}
			}

			// Add First, a list of the layers from the points (shapes)
			foreach (Framework.Data.IGCPoint point in MainMapClass.theShapeObjectDB.GetAllPoints(new Notelib.NLExtents()))
			{
				if (point.GetLayer() == null)
					continue;

				LayerEntry layer;
				if (!m_layerList.Exists(delegate(LayerEntry lc)
															{
																return lc.LayerName == point.GetLayer().LayerName();})
														)
				{
					layer = new LayerEntry();
					m_layerList.Add(layer);
					layer.LayerName = point.GetLayer().LayerName();
					layer.EntityCount = 0;
				}
				else
					layer = m_layerList.Find(delegate(LayerEntry lc)
															{
																return lc.LayerName == point.GetLayer().LayerName(); }
															); 

				// Each point adds one, so that Roads entry with two points on it reads "Roads: 10
				// features".
				layer.EntityCount++;
			}

			// Add First, a list of the layers from the polylines (shapes)
			foreach (Framework.Data.IGCPolyline polyline in MainMapClass.theShapeObjectDB.GetPolylines(new Notelib.NLExtents()))
			{
				if (polyline.GetLayer() == null)
					continue;

				LayerEntry layer;
				if (!m_layerList.Exists(delegate(LayerEntry lc){
															return lc.LayerName == polyline.GetLayer().LayerName();})
														)
				{
					layer = new LayerEntry();
					m_layerList.Add(layer);
					layer.LayerName = polyline.GetLayer().LayerName();
					layer.EntityCount = 0;
				}
				else
					layer = m_layerList.Find(delegate(LayerEntry lc){
															return lc.LayerName == polyline.GetLayer().LayerName();})
														; 

				layer.EntityCount++;
			}

			// Set the visibility of the layers to the map
			foreach(LayerEntry layer in m_layerList)
			{
				// This test is not chained to the one below, so a match here also runs the else
				// branch, which re-applies the flag just set. If the QUICKALIGN_LAYER data names
				// this same layer, the flag is first set to the forced value and then overwritten
				// with true.
				if (layer.LayerName == scs300_quickalign_layer_name)
				{
					// The option is looked up by layer name and cast to BoolParam; its BoolValue
					// is read after SetBoolParamValue, so the forced value is the one applied.
					Framework.Workflow.BoolParam param = (Framework.Workflow.BoolParam)Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowLayers[layer.LayerName];
					SetBoolParamValue( param, force_new_alignment_visible);
					layer.SetLayerVisible(param.BoolValue);
				}

				if (layer.LayerName == scs300_quickalign_layer)
				{
					Framework.Workflow.BoolParam param = (Framework.Workflow.BoolParam)Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowLayers[layer.LayerName];
					SetBoolParamValue( param, true);
					layer.SetLayerVisible( param.BoolValue);
				}
				else
				{
					// All other layers take their stored ShowLayers value unchanged.
					Framework.Workflow.BoolParam param = (Framework.Workflow.BoolParam)Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowLayers[layer.LayerName];
					layer.SetLayerVisible(param.BoolValue);
				}
			}
			mapView.CancelDrawing(); // redraw everything
			return true;
		}

		protected override bool OnFinish()
		{
			return true;
		}
	}
}
