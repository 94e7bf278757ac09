/*
 * Tests that every topic gets the viewpoint-request listener exactly once and loses it on removal,
 * and that ActivateViewpoint and group-state requests move the camera and set group states as
 * expected. Tests start the host, raise requests on a Topic and check the static Scene and
 * view-model state afterwards. The Listeners helper works on the shared Scene.NavigationSteps
 * list, so each count must start from an empty list.
 */
using System;
using System.Linq;
using VdcCommon;
using VdcCommon.Topics;
using VdcModuleVm;
using VdcObjects;
using VidLibManaged;
using Xunit;

namespace Tests
{
    public class TopicTests
    {
        private static Viewpoint Request(Viewpoint.VmRequestType request)
        {
            // Camera X 7 differs from the X 3 set before activation, so a test can tell the
            // requested camera from the previous one.
            return new Viewpoint() { VmRequest = request, Camera = new KeyFrame() { X = 7 }, ClipPlanes = "planes" };
        }

        /// <summary>
        /// Sends an activation request and tells how many listeners saved a navigation step.
        /// </summary>
        private static int Listeners(Topic topic)
        {
            Scene.NavigationSteps.Clear();
            topic.RaiseOnRequestViewpointOperation(Request(Viewpoint.VmRequestType.ActivateViewpoint));
            return Scene.NavigationSteps.Count;
        }

        [Fact]
        public void TopicsGetTheListenerOnceAndLoseItWhenRemoved()
        {
            Topic early = new Topic();
            Host.Start(early);
            VdcStore store = VdcProject.Instance.Store;
            Topic added = new Topic();
            store.Add(added);
            Topic quiet = new Topic();
            // The topic is added while list-change events are off, so only the ResetBindings call
            // can give it the listener.
            store.RaiseListChangedEvents = false;
            store.Add(quiet);
            store.RaiseListChangedEvents = true;
            store.ResetBindings();

            // A count of 2 would mean a topic was subscribed twice.
            Assert.Equal(new[] { 1, 1, 1 }, new[] { early, added, quiet }.Select(Listeners));
            store.Remove(added);
            Assert.Equal(0, Listeners(added));
        }

        [Fact]
        public void ActivateViewpointMovesTheCameraAndClearsTheRequest()
        {
            Topic topic = new Topic();
            Host.Start(topic);
            VmMainViewModel.SetCameraPos(new KeyFrame() { X = 3 });
            Viewpoint vp = Request(Viewpoint.VmRequestType.ActivateViewpoint);
            topic.RaiseOnRequestViewpointOperation(vp);

            // The saved navigation step records the camera from before the move (X 3), while the
            // camera itself moves to the request's X 7.
            Assert.Equal(3, Scene.NavigationSteps.Single().x);
            Assert.Equal(7, VmMainViewModel.GetCameraPos().X);
            Assert.Equal("planes", Scene.ClipPlanes);
            Assert.Equal((Viewpoint.VmRequestType)0, vp.VmRequest);
            Assert.Equal(default(DateTime), topic.ModifiedLocal);
        }

        [Fact]
        public void GroupStatesAreSavedToAViewpointAndSetFromIt()
        {
            Topic topic = new Topic();
            VmMainViewModel vm = Host.Start(topic);
            Host.Import(Host.File("a.txt", "A;g1", "B;g2", "C;g3"));
            VdcVmGroup a = vm.Groups.Single(g => g.Name == "A");
            a.IsVisible = false;
            Viewpoint saved = Request(Viewpoint.VmRequestType.SaveGroupsStates);
            topic.RaiseOnRequestViewpointOperation(saved);
            // The viewpoint holds one visibility entry per imported group.
            Assert.Equal(3, saved.ObjectVisibilities.Count);
            Assert.NotEqual(default(DateTime), topic.ModifiedLocal);

            a.IsVisible = true;
            vm.Groups.Single(g => g.Name == "C").IsHighlighted = true;
            saved.VmRequest = Viewpoint.VmRequestType.SetGroupVisibilities;
            saved.ObjectVisibilities.Single(v => v.VmAttributeValue == "B").VmAttributeName = "Layer";
            saved.ObjectVisibilities.Single(v => v.VmAttributeValue == "A").Parameters.Highlight = true;
            topic.RaiseOnRequestViewpointOperation(saved);

            Assert.Equal(new[] { "A False True", "B True False", "C True False" },
                vm.Groups.Select(g => g.Name + " " + g.IsVisible + " " + g.IsHighlighted));
            // Hiding A must also reach the viewer's own group, not only the view model.
            Assert.False(Scene.FindGroup(a.obj).Visible);
        }
    }
}
