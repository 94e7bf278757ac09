/*
 * Extension methods that load a material preset file into a LibraryCollection and push its
 * materials into the 3D viewer model. LoadStandardMaterials picks the preset path: a file in a
 * zipped project's imports folder if one exists, otherwise vdc-materials.ini in the user texture
 * library. It loads that path once, appends it, records it in LoadedFiles and then calls
 * SynchronizeMaterialsWithVm. Synchronization inserts each material that has no viewer id yet, or
 * every material when the stored operation ids are invalid. It closes the update operation only if
 * something was inserted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VidLibManaged;
using FlexibleMessageBoxNS;

namespace VdcCommon.Library
{
    public static class LibraryCollection2
    {
        public static bool LoadStandardMaterials(this LibraryCollection thislib)
        {
            string presetFile = "";

            if (VdcProject.projectfs.IsZip())
            {
                // If is ZIP, the materials are imported from a materials file found in the project
                if (VdcProject.projectfs.FileExists(@"imports\vdc-materials.ini"))
                    presetFile = VdcProject.projectfs.ExtractAsTemporary(ref VdcProject._tempPath, @"imports\vdc-materials.ini");
                // When both files exist, vm-modeler.ini wins because it is checked second and
                // overwrites presetFile.
                if (VdcProject.projectfs.FileExists(@"imports\vm-modeler.ini"))
                    presetFile = VdcProject.projectfs.ExtractAsTemporary(ref VdcProject._tempPath, @"imports\vm-modeler.ini");
            }

            // Load the standard library presets
            if (presetFile == "")
                presetFile = VdcProject.UserTextureLibraryPath + @"\vdc-materials.ini";

            // Check if the presets are already loaded
            if (thislib.LoadedFiles.Contains(presetFile))
            {
                // An already loaded preset is not appended again, but the sync still runs so
                // materials that have no viewer id yet still get inserted.
                thislib.SynchronizeMaterialsWithVm();
                return true;
            }

            // Load the standard preset file and add it to the library
            LibraryCollection tmplib;
            // On a load failure the warning is shown and false is returned before Append, so
            // thislib is unchanged and the path stays unrecorded; a later call tries again.
            try
            {
                tmplib = VMConfig.Load(presetFile);
            }
            catch (Exception ex)
            {
                FlexibleMessageBox.Show("Could not load standard library materials: " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return false;
            }
            thislib.Append(tmplib);
            // Recording the path only after a successful Append is what lets the LoadedFiles check
            // above stop the same presets from being appended twice.
            thislib.LoadedFiles.Add(presetFile);
            thislib.SynchronizeMaterialsWithVm();
            return true;
        }

        /// <summary>
        /// Turns each 0–255 byte channel into a 0.0–1.0 float; for example R = 128 gives 128 / 255
        /// ≈ 0.502, and A = 255 gives 1.0.
        /// </summary>
        private static void SetVmColor(ref VMFileLib_Color to, System.Drawing.Color from)
        {
            to.r = from.R / 255.0f;
            to.g = from.G / 255.0f;
            to.b = from.B / 255.0f;
            to.a = from.A / 255.0f;
        }

        /// <summary>
        /// Inserts library materials into the viewer and stores the returned id on each one, so
        /// repeated calls only send materials that are new since the last call.
        /// </summary>
        public static void SynchronizeMaterialsWithVm(this LibraryCollection thislib)
        {
            LibrarySettingsBase materials = thislib.Materials;

            List<LibrarySettingsBase> materialsInGUI = materials.ChildItems;

            bool updateAll = false;
            // If the operation ids stored for the materials are no longer valid, those operations
            // are reverted and updateAll forces every material to be reinserted, not just the ones
            // still marked -1.
            if (!VmViewerRemoteUpdateModel.AreValidOperationIds(materials.ExternalIds3d))
            {
                VmViewerRemoteUpdateModel.RevertUpdateOperations(materials.ExternalIds3d);
                updateAll = true;
            }

            bool rev = false;
            // Check if the ElementDbase update id needs updating
            foreach (LibraryMaterial material in materialsInGUI)
            {
                // An ExternalId3d of -1 marks a material that has not yet been inserted into the
                // viewer.
                if (material.ExternalId3d == -1 || updateAll)
                {
                    //Insert ElementDbase to Vismockup
                    VMFileLib_Material vmmat = new VMFileLib_Material();
                    vmmat.ambient = new VMFileLib_Color();

                    SetVmColor(ref vmmat.ambient, material.Ambient);
                    SetVmColor(ref vmmat.color, material.Color);
                    SetVmColor(ref vmmat.diffuse, material.Diffuse);
                    SetVmColor(ref vmmat.emission, material.Emission);
                    SetVmColor(ref vmmat.specular, material.Specular);
                    
                    vmmat.name = material.SettingsName;
                    vmmat.physics_friction = material.PhysicsFriction;
                    vmmat.physics_restitution = material.PhysicsRestitution;
                    vmmat.reflective = material.Reflective;
                    vmmat.shininess = material.Shininess;
                    vmmat.texture = material.Texture;
                    vmmat.transparency = material.Transparency;
                    vmmat.defaultWidth = material.defaultWidth;
                    vmmat.defaultHeight = material.defaultHeight;

                    // Storing the returned id here is what makes later sync passes skip this
                    // material.
                    material.ExternalId3d = VmViewerRemoteUpdateModelInsertion.InsertVMMaterial(vmmat, -1);
                    rev = true;
                }
            }

            // Guarantee that we are in the section making update operations to an update
            if (rev)
            {
                // The update operation is finished against materials.ExternalIds3d and ended only
                // when at least one insertion happened, so a pass with nothing new leaves the
                // viewer's update state alone.
                VmViewerRemoteUpdateModel.FinishUpdateOperation(7, materials.ExternalIds3d);
                VmViewerRemoteUpdateModel.EndUpdateOperation();
            }
        }
    }
}
