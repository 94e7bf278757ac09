/*
 * Connects the project's object store to the native VM viewer model. It keeps typed views of
 * groups, topics and attribute types over the store, pushes group state to the viewer, and serves
 * viewpoint requests raised by topics. It also maps viewer objects to overlay attribute sets
 * through their GUIDs. The constructor that takes a render control wires the store and project
 * events, including the ImportHandlerVm that loads imports. The native model is reached only
 * through RenderControl, and the static camera methods work through the static Instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VdcCommon;
using VdcCommon.Topics;
using VdcModuleCommon;
using VdcObjects;
using System.Xml;
using System.Linq.Expressions;

namespace VdcModuleVm
{
    /// <summary>
    /// View model of the VM viewer window
    /// </summary>
    [IsSerializedClass(false)]
    public class VmMainViewModel : VdcBaseObject
    {
        /// <summary>
        /// Set from outside; the static camera methods and SyncGroupToState go through it, and
        /// RestoreCameraPosition does nothing while it is null.
        /// </summary>
        private static VmMainViewModel _Instance;
        public static VmMainViewModel Instance
        {
            get { return _Instance; }
            set { _Instance = value; }
        }
        /// <summary>
        /// Returns null when no render control is attached; ModelFile and ViewerWindow check for
        /// this and return null or IntPtr.Zero.
        /// </summary>
        public VidLibManaged.VidVMModel GetModel()
        {
            if (RenderControl != null)
                return RenderControl.GetModel();
            return null;
        }

        /// <summary>
        /// Typed view of the store's topics, used to attach the viewpoint handler to topics and
        /// detach it from them.
        /// </summary>
        private SynchronizedPartialList<IVdcObject, Topic> _topics;

        public VmRenderControl RenderControl { get; set; }

        private NotifyObject<bool> _isModelLoaded;
        public bool IsModelLoaded
        {
            get { return _isModelLoaded.Value; }
            set { _isModelLoaded.Value = value; }
        }
        private SynchronizedPartialList<IVdcObject, VdcVmGroup> _groups;
        public SynchronizedPartialList<IVdcObject, VdcVmGroup> Groups { get { return _groups; } }

        public static bool AssemblyLoaded { get; set; }

        public string ModelFile
        {
            get
            {
                if (GetModel() != null)
                    return GetModel().m_ModelFile;
                return null;
            }
        }

        public IntPtr ViewerWindow
        {
            get
            {
                if (GetModel() != null)
                    return GetModel().m_hWnd;
                return IntPtr.Zero;
            }
        }

        public void UpdateWindow(bool show)
        {
            GetModel().UpdateWindow(show);
        }


        /// <summary>
        /// Map from native object to GUID, replaced as a whole by UpdateModelAttributes and read by
        /// GetVmObjectsAttributes; it stays null until the first refresh.
        /// </summary>
        private Dictionary<VidLibManaged.VMObject, VidLibManaged.ObjectGUID> _modelObjectGuidsMap;
        public Dictionary<VidLibManaged.VMObject, VidLibManaged.ObjectGUID> ModelObjectGuidsMap { get { return _modelObjectGuidsMap; } }

        private SynchronizedPartialList<IVdcObject, VmAttributeType> _overlayAttributeTypes;
        public SynchronizedPartialList<IVdcObject, VmAttributeType> OverlayAttributeTypes { get { return _overlayAttributeTypes; } }
        private VmOverlay _overlay;

        public VmOverlay Overlay
        {
            // The first read finds the overlay in the store, or creates and stores one, so the
            // getter returns an overlay even before a project has loaded.
            get
            {
                if (_overlay == null)
                    FindOrAddVmOverlay();
                return _overlay;
            }
            set
            {
                _overlay = value;
            }
        }

        public delegate void OnModelLoadedEventHandler(string model);
        public event OnModelLoadedEventHandler OnModelLoaded;

        private ImportHandlerVm _importHandlerVm;
        public VmMainViewModel()
        {
            // The parameterless constructor only creates the IsModelLoaded notifier; the store
            // views, event wiring and import handler exist only when the render control overload
            // is used.
            _isModelLoaded = new NotifyObject<bool>(false, () => IsModelLoaded, this, RaisePropertyChanged);
        }

        public VmMainViewModel(VmRenderControl RenderControl)
            : this()
        {
            this.RenderControl = RenderControl;
            _groups = new SynchronizedPartialList<IVdcObject, VdcVmGroup>(VdcProject.Instance.Store as ObservableBindingList<IVdcObject>);
            _groups.ListChanged += new ListChangedEventHandler(Groups_ListChanged);
            _importHandlerVm = new ImportHandlerVm(this);
            // Import objects added to or removed from the store go to the import handler, which
            // runs the native import and refreshes the GUID map.
            VdcProject.Instance.Store.ListChanged += new ListChangedEventHandler(_importHandlerVm.Store_ListChanged);
            VdcProject.Instance.Store.OnRemovingItem += new ObservableBindingList<IVdcObject>.RemoveItemEventHandler(_importHandlerVm.Store_OnRemovingItem);

            VdcProject.Instance.OnProjectLoaded += OnProjectLoaded;
            VdcProject.Instance.BeforeAskImport += Instance_BeforeAskImport;
            _topics = new SynchronizedPartialList<IVdcObject, Topic>(VdcProject.Instance.Store as ObservableBindingList<IVdcObject>);
            _topics.ListChanged += new ListChangedEventHandler(AttachListenerToTopic);
            _topics.OnRemovingItem += new ObservableBindingList<Topic>.RemoveItemEventHandler(DetachListenerFromTopic);
            // Topics already in the store get the viewpoint handler here, because the ListChanged
            // handler covers only later additions and resets.
            InitTopicScreenshotListeners();

            _overlayAttributeTypes = new SynchronizedPartialList<IVdcObject, VmAttributeType>(VdcProject.Instance.Store as ObservableBindingList<IVdcObject>);
        }

        private void OnProjectLoaded(object sender, VdcProject.ProjectLoadedEventArgs e)
        {
            FindOrAddVmOverlay();
        }

        public static void RestoreCameraPosition()
        {
            if (Instance == null)
                return;

            // Nothing is restored when the project holds no viewer configuration, which
            // SaveCameraPosition writes.
            XmlDocument vmxmlconf = (XmlDocument)VdcProject.Instance.VmXmlConf;
            if (vmxmlconf == null)
                return;

            VidLibManaged.CameraPosition campos = null;
            // A deserialization failure is shown to the user and leaves campos null, so the method
            // returns without touching the camera.
            try
            {
                campos = (VidLibManaged.CameraPosition)GenericsSerializer.LoadXmlFromXml(vmxmlconf, typeof(VidLibManaged.CameraPosition), null);
            }
            catch (Exception ex)
            {
		        MessageBox.Show("Failed to load project - internal error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            if (campos == null)
                return;
            
            // The restored position also becomes the home view before the view is redrawn.
            Instance.GetModel().camerapos = campos;
            Instance.GetModel().SetHome();
            Instance.GetModel().UpdateView(0, false); // don't show progress-
        }

        public static void SaveCameraPosition()
        {
            Image img = null;
            // The screenshot is taken through the clipboard; if the clipboard holds no image
            // afterwards, the project screenshot is set to null.
            VidLibManaged.VmViewerManagedAPI.HandleCopyScreenshotToClipboard();
            if (Clipboard.ContainsImage())
            {
                img = Clipboard.GetImage();
            }
            VdcProject.Instance.Screenshot = img;

            // Serializes the current camera to XML, the same form that RestoreCameraPosition reads
            // back.
            VdcProject.Instance.VmXmlConf = GenericsSerializer.SaveXml(null, Instance.GetModel().camerapos);
        }

        void Instance_BeforeAskImport(object sender, EventArgs e)
        {
            PluginLoader.LoadPlugins();
            // Unsubscribing here means plugins are registered only on the first BeforeAskImport,
            // right before the first import prompt.
            VdcProject.Instance.BeforeAskImport -= Instance_BeforeAskImport;
        }
        public static void SetVmViewerCamera(KeyFrame keyframe, bool updateview)
        {
            VidLibManaged.View3dExt.SetCameraPosition(keyframe, updateview, false);
        }
        public void RaiseOnModelLoaded(string file)
        {
            if (OnModelLoaded != null)
                OnModelLoaded(file);
        }

        #region Event handlers

        private void Groups_ListChanged(object sender, ListChangedEventArgs e)
        {
            // A reset pushes every group to the viewer, and a change pushes only the changed
            // group; additions and removals are not synced here.
            switch (e.ListChangedType)
            {
                case ListChangedType.Reset:
                    _groups.ToList().ForEach(g => SyncGroupToState(g));
                    break;
                case ListChangedType.ItemChanged:
                    SyncGroupToState(Groups[e.NewIndex]);
                    break;
                default:
                    break;
            }
        }

        #endregion

        private static void SyncGroupToState(VdcVmGroup group)
        {
            // Groups without a native object are skipped, since there is nothing to write their
            // state to.
            if (group.obj == IntPtr.Zero)
                return;
            VidLibManaged.VdcVmGroupExt.GetSet(group, false, 0);
            // Each synced group triggers its own refresh of model attributes and states, so a
            // reset redraws once per group.
            Instance.GetModel().UpdateView(VidLibManaged.UpdateViewFlags.RefreshModelAttributesAndStates, false);
        }

        #region Topics
        private void InitTopicScreenshotListeners()
        {
            _topics.ToList().ForEach(t => t.OnRequestViewpointOperation += new Comment.OnRequestViewpointOperationEventHandler(HandleViewpointOperationRequest));
        }

        /// <summary>
        /// Everytime something is changed in the collection of comments, if its a added item, take it and attach to its view model changed event handler.
        /// </summary>
        /// <param name="sender">The comments vdcstore</param>
        /// <param name="e">Event arguments</param>
        private void AttachListenerToTopic(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                // Only topics that lack the handler are subscribed, so a reset never gives an
                // already attached topic a second subscription.
                case ListChangedType.Reset:
                    FileLogger.TraceLine("eventing", "AttachListenerToTopic, reset");
                    // find reset topics
                    _topics.ToList().Where(t => !t.IsOnRequestViewpointDataEventHandlerRegistered(HandleViewpointOperationRequest)).ToList()
                        .ForEach(t => t.OnRequestViewpointOperation += new Comment.OnRequestViewpointOperationEventHandler(HandleViewpointOperationRequest));
                    break;
                case ListChangedType.ItemAdded:
                    FileLogger.TraceLine("eventing", "AttachListenerToTopic, to:", _topics[e.NewIndex]);
                    _topics[e.NewIndex].OnRequestViewpointOperation += new Comment.OnRequestViewpointOperationEventHandler(HandleViewpointOperationRequest);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Everytime something is removed from the collection of comments, remove the attached event handler.
        /// </summary>
        /// <param name="sender">The comments vdcstore</param>
        /// <param name="e">Event arguments</param>
        private void DetachListenerFromTopic(object sender, ObservableBindingList<Topic>.RemoveItemEventArgs<Topic> e)
        {
            var topic = e.RemovedItem;
            FileLogger.TraceLine("eventing", "DetachListenerFromTopic, from: ", topic);
            if (topic.IsOnRequestViewpointDataEventHandlerRegistered(HandleViewpointOperationRequest))
            {
                topic.OnRequestViewpointOperation -= new Comment.OnRequestViewpointOperationEventHandler(HandleViewpointOperationRequest);
            }
        }

        /// <summary>
        /// Request flags are checked independently, in a fixed order: activate the camera, apply
        /// group visibilities, then save group states. For example, ActivateViewpoint together with
        /// SaveGroupsStates moves the camera, records each group's visibility and highlight in the
        /// viewpoint, and stamps the topic as modified.
        /// </summary>
        private void HandleViewpointOperationRequest(object sender, Comment.OnRequestViewpointOperationEventArgs e)
        {
            var vp = e.RequestingViewpoint;
            Topic topic = null;
            bool setdirty = false;
            if (sender is Topic)
                topic = (Topic)sender;

            if ((vp.VmRequest & Viewpoint.VmRequestType.ActivateViewpoint) == Viewpoint.VmRequestType.ActivateViewpoint)
            {
                // Passes false, so group visibilities are applied only when the
                // SetGroupVisibilities flag is also set.
                ActivateViewpoint(vp, false);
            }

            if ((vp.VmRequest & Viewpoint.VmRequestType.SetGroupVisibilities) == Viewpoint.VmRequestType.SetGroupVisibilities)
            {
                SetGroupVisibilities(vp);
            }

            if ((vp.VmRequest & Viewpoint.VmRequestType.SaveGroupsStates) == Viewpoint.VmRequestType.SaveGroupsStates)
            {
                SaveGroupsStatestoTopic(vp);
                setdirty = true;
            }


            VidLibManaged.VmViewerManagedAPI.HandleUpdateView();

            // Only a save marks the topic as modified, and only when the sender is a Topic.
            if (setdirty && topic != null)
            {
                topic.ModifiedLocal = DateTime.Now.ToLocalTime();
            }

            // Clearing the flags keeps a later request from repeating these operations.
            vp.VmRequest = 0; // clear ucm request flag
        }

        public static KeyFrame GetCameraPos()
        {
            var pos = VidLibManaged.VmViewerManagedAPI.HandleGetViewerPos();
            // The viewer's position and look-at point are copied into the KeyFrame's coordinates.
            return new KeyFrame() { X = pos.x, Y = pos.y, Z = pos.z, LX = pos.lookatx, LY = pos.lookaty, LZ = pos.lookatz };
        }

        public static void SetCameraPos(KeyFrame camera)
        {
            SetVmViewerCamera(camera, true);
            VidLibManaged.VmViewerManagedAPI.HandleUpdateView();
        }

        private void SaveGroupsStatestoTopic(Viewpoint viewpoint)
        {
            // Old entries are dropped, so the viewpoint ends up with exactly one entry per current
            // group, holding the group's name as its value.
            viewpoint.ObjectVisibilities.Clear();
            foreach (var group in Groups)
            {
                var oV = new ObjectVisibility();
                oV.VmAttributeValue = group.Name;
                oV.Parameters.Visible = group.IsVisible;
                oV.Parameters.Highlight = group.IsHighlighted;
                viewpoint.ObjectVisibilities.Add(oV);
            }            
        }

        private void ActivateViewpoint(Viewpoint viewpoint, bool setgroupvisibilities)
        {
            GetModel().SaveCurrentNavigationStep();
            SetVmViewerCamera(viewpoint.Camera, true);
            if (setgroupvisibilities)
                SetGroupVisibilities(viewpoint);
            // Clip planes from the viewpoint are applied whether or not visibilities were set.
            SetClipPlanes(viewpoint);
        }

        #endregion

        private void FindOrAddVmOverlay()
        {
            var overlays = from x in VdcProject.Instance.Store where x is VmOverlay select x;
            // With no overlay in the store a new one is added and used; otherwise the first
            // overlay found is used and any others are ignored.
            if (overlays.Count() == 0)
            {
                VmOverlay overlay = new VmOverlay();
                VdcProject.Instance.Store.Add(overlay);
                _overlay = overlay;
                return;
            }
            _overlay = overlays.First() as VmOverlay;
        }

        public void SetGroupVisibilities(Viewpoint vp) { SetGroupVisibilities(vp.ObjectVisibilities); }

        public void SetClipPlanes(Viewpoint vp)
        {
            GetModel().ApplyClipPlanesString(vp.ClipPlanes);
        }

        public void UpdateModelAttributes()
        {
            // Fetches a fresh map from the native viewer each time; it runs after each handled
            // import, on store resets and when an import is removed.
            _modelObjectGuidsMap = VidLibManaged.VmViewerManagedAPI.HandleGetAllObjectGUIDs();
        }

        public VidLibManaged.VMObject GetObjectById(IntPtr o)
        {
            return VidLibManaged.VmViewerManagedAPI.HandleGetObjectByID(o);
        }

        /// <summary>
        /// Returns null for a null object, for an object missing from the GUID map, or for a GUID
        /// with no overlay entry; the overlay is keyed by the GUID's string form.
        /// </summary>
        public VmAttributeSet GetVmObjectsAttributes(VidLibManaged.VMObject obj)
		{
            if (obj == null)
                return null;

            VidLibManaged.ObjectGUID guid;
			if (!ModelObjectGuidsMap.TryGetValue(obj, out guid))
                return null;

            if (Overlay.Contains(guid.ToString()))
                return Overlay[guid.ToString()];

            return null;
		}

        public void SetGroupVisibilities(ICollection<ObjectVisibility> lst)
        {
            // Every group is set: a group without a matching entry becomes visible and
            // unhighlighted. Only entries named "Group" count, and the first match wins; for
            // example, one entry hiding "A", with groups A and B, hides A and shows B
            // unhighlighted.
            foreach (var item in Groups)
            {
                bool visible = true;
                bool highlighted = false;
                string group = item.Name;
                foreach (var v in lst)
                {
                    if (v.VmAttributeName == "Group" && group == v.VmAttributeValue)
                    {
                        visible = v.Parameters.Visible;
                        highlighted = v.Parameters.Highlight;
                        break;
                    }
                }
                item.IsVisible = visible;
                item.IsHighlighted = highlighted;
            }
        }


    }

    /// <summary>
    /// Holds per-object attribute sets keyed by the object's GUID string;
    /// VmMainViewModel.GetVmObjectsAttributes looks them up here.
    /// </summary>
    public class VmOverlay : VdcBaseObject
    {
        private Dictionary<string, VmAttributeSet> _overlayAttributes;
        public VmOverlay()
        {
            _overlayAttributes = new Dictionary<string, VmAttributeSet>();
        }
        public Dictionary<string, VmAttributeSet> OverlayAttributes
        {
            get { return _overlayAttributes; }
            set { _overlayAttributes = value; }
        }
        /// <summary>
        /// Dictionary.Add throws ArgumentException when a set with the same GUID is already
        /// present.
        /// </summary>
        public void Add(VmAttributeSet vas) { OverlayAttributes.Add(vas.VmObjectGuid, vas); }
        /// <summary>
        /// Returns null instead of throwing when the GUID is unknown.
        /// </summary>
        public VmAttributeSet this[string VmObjectGuid]
        {
            get
            {
                if (OverlayAttributes.ContainsKey(VmObjectGuid))
                    return OverlayAttributes[VmObjectGuid];
                return null;
            }
        }
        public bool Contains(string VmObjectGuid) { return OverlayAttributes.ContainsKey(VmObjectGuid); }
    }
}
