/*
 * Covers material libraries and linked documents. Standard materials are loaded from .ini files,
 * with one [section] per material and Name=value lines for its properties.
 * SynchronizeMaterialsWithVm pushes materials into the Scene's Materials dictionary, and each
 * material is found there under its ExternalId3d. UpdateLinks runs in steps 0, 1 and 2: steps 0
 * and 1 fill a shared restore list while rewriting URL attributes and object links for a save, and
 * step 2 uses that list to put the old values back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using FSUtilsNS;
using VdcCommon;
using VdcCommon.Library;
using VdcModuleVm;
using VidLibManaged;
using Xunit;

namespace Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// The names are returned in library order, so the array comparisons below check both which
        /// materials were loaded and their order.
        /// </summary>
        private static string[] Names(LibraryCollection lib)
        {
            return lib.Materials.ChildItems.Select(m => m.SettingsName).ToArray();
        }

        [Fact]
        public void StandardMaterialsComeFromTheUserLibraryOnce()
        {
            Host.Start();
            // The user library path is pointed at the test folder, where the .ini file is written.
            // Color has no fourth value, so alpha 255 is expected, which is what
            // Color.FromArgb(128, 64, 32) gives.
            VdcProject.UserTextureLibraryPath = Host.Dir;
            Host.File("vdc-materials.ini", "[Concrete]", "Color=128,64,32", "Shininess=0.5", "Texture=concrete.png");
            LibraryCollection lib = new LibraryCollection();

            // Both loads report success, but the library is expected to hold a single material, so
            // a repeated load adds no duplicate.
            Assert.True(lib.LoadStandardMaterials());
            Assert.True(lib.LoadStandardMaterials());
            LibraryMaterial concrete = (LibraryMaterial)lib.Materials.ChildItems.Single();
            Assert.Equal("Concrete", concrete.SettingsName);
            Assert.Equal(Color.FromArgb(128, 64, 32), concrete.Color);
            Assert.Equal(0.5f, concrete.Shininess);
            // Texture is checked in the Scene rather than on the library material, so loading is
            // expected to send the material to the Scene under ExternalId3d as well.
            Assert.Equal("concrete.png", Scene.Materials[concrete.ExternalId3d].texture);
        }

        [Fact]
        public void ZippedProjectMaterialsComeFromItsImportsFolder()
        {
            Host.Start();
            // When the zip's imports folder holds both vm-modeler.ini and vdc-materials.ini, only
            // the vm-modeler.ini materials are expected. The second zip shows that
            // vdc-materials.ini is used when it is the only one.
            Host.ZippedProject("both.zip", "imports/vdc-materials.ini", "[Project]", "imports/vm-modeler.ini", "[Modeler]");
            LibraryCollection lib = new LibraryCollection();
            Assert.True(lib.LoadStandardMaterials());
            Assert.Equal(new[] { "Modeler" }, Names(lib));

            Host.ZippedProject("one.zip", "imports/vdc-materials.ini", "[Project]");
            lib = new LibraryCollection();
            Assert.True(lib.LoadStandardMaterials());
            Assert.Equal(new[] { "Project" }, Names(lib));
        }

        [Fact]
        public void SynchronizeSendsEachMaterialOnceToEachViewer()
        {
            Host.Start();
            LibraryCollection lib = new LibraryCollection();
            LibraryMaterial grey = new LibraryMaterial() { SettingsName = "Grey", Color = Color.FromArgb(128, 128, 128) };
            lib.Materials.ChildItems.Add(grey);

            // Syncing twice must leave exactly one Scene entry. The channel 128 becomes 128/255 ≈
            // 0.50196, checked to three places as 0.502, and alpha 255 becomes 1.
            lib.SynchronizeMaterialsWithVm();
            lib.SynchronizeMaterialsWithVm();
            VMFileLib_Material sent = Scene.Materials[grey.ExternalId3d];
            Assert.Single(Scene.Materials);
            Assert.Equal(0.502f, sent.color.g, 3);
            Assert.Equal(1f, sent.color.a);
            Assert.Equal("Grey", sent.name);

            // A second render control counts as another viewer. Syncing again is expected to leave
            // exactly one entry, named Grey, under the same ExternalId3d.
            new VmRenderControl();
            lib.SynchronizeMaterialsWithVm();
            Assert.Single(Scene.Materials);
            Assert.Equal("Grey", Scene.Materials[grey.ExternalId3d].name);
        }

        /// <summary>
        /// The attribute is added to the set and also returned, so the test can read its Value
        /// after each UpdateLinks step.
        /// </summary>
        private static VmAttribute UrlAttribute(VmAttributeSet set, VmAttributeType type, string value)
        {
            VmAttribute attribute = new VmAttribute() { AttributeTypeId = type.Id, Value = value };
            set.Attributes.Add(attribute);
            return attribute;
        }

        /// <summary>
        /// The type is put in the Store and the set goes into the main view model's Overlay under
        /// object guid "g1", the same guid as the object imported from models/m.txt.
        /// </summary>
        private static VmAttributeSet UrlAttributes(VmAttributeType type)
        {
            VdcProject.Instance.Store.Add(type);
            VmAttributeSet set = new VmAttributeSet() { VmObjectGuid = "g1" };
            VmMainViewModel.Instance.Overlay.Add(set);
            return set;
        }

        [Fact]
        public void UpdateLinksCopiesRelinksAndRestoresLinkedDocuments()
        {
            Host.Start();
            // The project file sits in proj, so "docs/plan.pdf" resolves relative to it.
            // other/plan.pdf has the same file name but different contents, which forces a name
            // clash.
            string project = Host.File("proj/project.vdc");
            string plan = Host.File("proj/docs/plan.pdf", "plan");
            string other = Host.File("other/plan.pdf", "another plan");
            VmAttributeType url = new VmAttributeType() { AttributeType = VmAttributeType.TypesEnum.TypeURL };
            VmAttributeSet set = UrlAttributes(url);
            VmAttribute relative = UrlAttribute(set, url, "docs/plan.pdf");
            VmAttribute sameName = UrlAttribute(set, url, other);
            UrlAttribute(set, url, "gone.pdf");
            UrlAttribute(set, url, "http://[");
            UrlAttribute(set, new VmAttributeType(), "not/an/url.pdf");
            // The third field of the model line gives object g1 a linked document, which
            // FindAttributes then returns as the object's link.
            Host.Import(Host.File("models/m.txt", "A;g1;" + plan));
            VMAttributeM link = VMAttributeM.FindAttributes(ObjectInfoAttribute.AttributeType.ATTRIBUTE_LINK, null, false).Single().Item2;

            List<Tuple<object, string>> restore = new List<Tuple<object, string>>();
            AnyFolder old = VdcProject.projectfs;
            // Step 0 has no target folder and is expected to succeed. Steps 0 and 1 share the
            // restore list that step 2 uses.
            Assert.True(VdcProject.Instance.UpdateLinks(project, old, null, 0, restore).Item1);
            string saved = Path.Combine(Host.Dir, "saved");
            // Step 1 copies linked documents into saved/LinkedDocuments and rewrites each value to
            // the copied file's bare name.
            Tuple<bool, string> result = VdcProject.Instance.UpdateLinks(project, old, new AnyFolder() { fs = new DiskFolder(saved) }, 1, restore);

            Assert.True(result.Item1);
            // The report is expected to have two line breaks, and one of its lines must name
            // gone.pdf.
            Assert.Equal(2, VdcCommon.VdcProjectExt.CountStringOccurrences(result.Item2, "\n"));
            Assert.Contains("gone.pdf", result.Item2);
            // The relative path and the object link point to the same file and are expected to
            // share plan.pdf. The other file with the same name is copied as plan_2.pdf instead of
            // overwriting it, as its contents "another plan" confirm.
            Assert.Equal(new[] { "plan.pdf", "plan_2.pdf" }, Directory.GetFiles(Path.Combine(saved, "LinkedDocuments")).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal("another plan", File.ReadAllText(Path.Combine(saved, "LinkedDocuments", "plan_2.pdf")).Trim());
            Assert.Equal(new[] { "plan.pdf", "plan_2.pdf", "plan.pdf" }, new[] { relative.Value, sameName.Value, link.Value });

            // Step 2 is expected to put back every original value, whether relative, absolute or
            // object link, from the restore list filled by the earlier steps.
            VdcProject.Instance.UpdateLinks(project, old, null, 2, restore);
            Assert.Equal(new[] { "docs/plan.pdf", other, plan }, new[] { relative.Value, sameName.Value, link.Value });
        }

        [Fact]
        public void UpdateLinksStopsAfterTenErrorLines()
        {
            Host.Start();
            VmAttributeType url = new VmAttributeType() { AttributeType = VmAttributeType.TypesEnum.TypeURL };
            VmAttributeSet set = UrlAttributes(url);
            // Twelve missing documents produce twelve errors, more than the report lists.
            for (int i = 0; i < 12; i++)
            {
                UrlAttribute(set, url, "gone" + i + ".pdf");
            }

            // The report is expected to end with "..." after 11 line breaks, so the listing stops
            // after ten error lines instead of naming all twelve.
            Tuple<bool, string> result = VdcProject.Instance.UpdateLinks(Host.File("project.vdc"), VdcProject.projectfs, null, 0, new List<Tuple<object, string>>());
            Assert.True(result.Item1);
            Assert.EndsWith("...", result.Item2);
            Assert.Equal(11, VdcCommon.VdcProjectExt.CountStringOccurrences(result.Item2, "\n"));
        }
    }
}
