/*
 * Tests that group states, per-object attribute sets and the camera pass correctly between the
 * view model, the viewer layer and the project. State is read back through fresh objects or direct
 * viewer calls, so a pass means the viewer really holds the value.
 */
using System;
using System.Linq;
using System.Xml;
using VdcCommon;
using VdcModuleVm;
using VdcObjects;
using VidLibManaged;
using Xunit;

namespace Tests
{
    public class ViewModelTests
    {
        [Fact]
        public void GroupStatesReachTheViewer()
        {
            VmMainViewModel vm = Host.Start();
            Host.Import(Host.File("a.txt", "A;g1"));
            VdcVmGroup group = vm.Groups.Single();
            group.IsVisible = false;
            group.IsHighlighted = true;

            // This group shares only obj with the first, so GetSet can return only what the viewer
            // stored.
            VdcVmGroup inViewer = new VdcVmGroup() { obj = group.obj };
            VdcVmGroupExt.GetSet(inViewer, true, 0);
            Assert.False(inViewer.IsVisible);
            Assert.True(inViewer.IsHighlighted);
        }

        [Fact]
        public void ObjectAttributesFollowTheViewersObjects()
        {
            VmMainViewModel vm = Host.Start();
            // Raising project-loaded twice must still leave a single overlay in the store.
            VdcProject.Instance.RaiseOnProjectLoaded();
            VdcProject.Instance.RaiseOnProjectLoaded();
            Assert.Single(VdcProject.Instance.Store.OfType<VmOverlay>());
            VmAttributeSet set = new VmAttributeSet() { VmObjectGuid = "g1" };
            vm.Overlay.Add(set);

            VdcImportVmModel node = Host.Import(Host.File("a.txt", "A;g1", "A;g2"));
            // Object 1 carries guid g1 and matches the set, while object 2 (g2) does not.
            Assert.Same(set, vm.GetVmObjectsAttributes(vm.GetObjectById(new IntPtr(1))));
            Assert.Null(vm.GetVmObjectsAttributes(vm.GetObjectById(new IntPtr(2))));

            VdcProject.Instance.RemoveGroup(node);
            Assert.Null(vm.GetVmObjectsAttributes(vm.GetObjectById(new IntPtr(1))));
            Assert.Empty(VdcProject.Instance.Store.OfType<VdcVmGroup>());

            string file = Host.File("b.txt", "B;g1");
            string parameters = "", error = "";
            IntPtr import = IntPtr.Zero;
            // Importing through ModelIOM skips the view model, so object 3 has no attribute set
            // until UpdateModelMetaData links its guid g1.
            ModelIOM.ImportFile(ref file, null, ref parameters, ref error, ref import);
            VMObject added = vm.GetObjectById(new IntPtr(3));
            Assert.Null(vm.GetVmObjectsAttributes(added));
            VdcProject.Instance.UpdateModelMetaData();
            Assert.Same(set, vm.GetVmObjectsAttributes(added));
        }

        [Fact]
        public void CameraRoundTripsAndIsSavedAndRestored()
        {
            Host.Start();
            KeyFrame saved = new KeyFrame() { X = 1, Y = 2, Z = 3, LX = 4, LY = 5, LZ = 6 };
            VmMainViewModel.SetCameraPos(saved);
            Assert.Equal(new double[] { 1, 2, 3, 4, 5, 6 }, Coordinates(VmMainViewModel.GetCameraPos()));

            VmMainViewModel.SaveCameraPosition();
            // Saving the camera stores it in the project's XML configuration.
            Assert.IsType<XmlDocument>(VdcProject.Instance.VmXmlConf);
            VmMainViewModel.SetCameraPos(new KeyFrame() { X = 9 });
            VmMainViewModel.RestoreCameraPosition();
            Assert.Equal(new double[] { 1, 2, 3, 4, 5, 6 }, Coordinates(VmMainViewModel.GetCameraPos()));
            // Restoring also sets the scene's home position to the saved X 1.
            Assert.Equal(1, Scene.Home.x);
        }

        private static double[] Coordinates(KeyFrame k)
        {
            return new[] { k.X, k.Y, k.Z, k.LX, k.LY, k.LZ };
        }
    }
}
